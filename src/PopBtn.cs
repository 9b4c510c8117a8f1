using UnityEngine;
using UnityEngine.EventSystems;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>A press grows the button to 1.1 and back after 0.1 s.</summary>
    public class PopBtn : MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            transform.localScale = Vector3.one * 1.1f;
            this.CallWithDelay(() => { transform.localScale = Vector3.one; }, 0.1f);
        }
    }
}
