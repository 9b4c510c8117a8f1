using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>Moves the tile list's scroll so that the centre tile sits in the middle.</summary>
    public class ScrollRectCtrl : MonoBehaviour
    {
        private ScrollRect m_ScrollRect;

        public void OnInit()
        {
            m_ScrollRect = GetComponent<ScrollRect>();
        }

        public void CalTargetPrecent()
        {
            m_ScrollRect.horizontalNormalizedPosition = CenterContentMgr.S.GetCurPercent();
        }
    }
}
