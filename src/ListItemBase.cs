/*
 * A pooled list tile. SetPro stores the table row, area, style and index, then calls the
 * one-argument hook for subclasses. A press opens the dice or flop start pop-up by style.
 * RecycleSelf stops any bob before giving the object back to the pool. The bob is a coroutine that
 * lifts the tile 10 units and drops it back every 0.3 seconds, starting from the position saved
 * when it began.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// A tile of the list: keeps its table row, area, style and place, and runs its game when
    /// pressed.
    /// </summary>
    public class ListItemBase : MonoBehaviour
    {
        [SerializeField] protected Image m_ImgItemIcon;

        protected TDItemScratch m_Data;
        protected byte m_AreaType;
        protected byte m_ShowStyle;
        protected int m_Index;

        private Coroutine m_BobCoroutine;
        private Vector3 m_BobStartPos;

        /// <summary>
        /// sizeDelta.x equals the width only while the horizontal anchors coincide; with stretched
        /// anchors it is the difference from the anchored span.
        /// </summary>
        public float RectAnchorXSize
        {
            get { return GetComponent<RectTransform>().sizeDelta.x; }
        }

        protected virtual void Awake()
        {
            // Awake runs once per object, so a pooled tile keeps this single listener across every
            // reuse and SetPro must not add it again.
            GetComponent<Button>().onClick.AddListener(TriggerCurItemBtnEvent);
        }

        protected virtual void Start()
        {
        }

        public void SetPro(TDItemScratch tDItemScratch, byte itemAreaType, byte itemShowStyle, int index)
        {
            m_Data = tDItemScratch;
            m_AreaType = itemAreaType;
            m_ShowStyle = itemShowStyle;
            m_Index = index;
            // The fields are set before the hook runs, so an override can already read the area,
            // style and index.
            SetPro(tDItemScratch);
        }

        public virtual void SetPro(TDItemScratch tDItemScratch)
        {
        }

        public virtual void TriggerCurItemBtnEvent()
        {
            // The stored byte is cast back to ItemShowStyle; any style other than dice or flop
            // only logs a warning and opens nothing.
            switch ((ItemShowStyle)m_ShowStyle)
            {
                case ItemShowStyle.ItemDice:
                    UIMgr.S.OpenPanel(UIID.DiceStartPopPanel);
                    break;
                case ItemShowStyle.ItemFlopCard:
                    UIMgr.S.OpenPanel(UIID.FlopStartPopPanel);
                    break;
                default:
                    Log.w("the game of " + (ItemShowStyle)m_ShowStyle + " is not in this program");
                    break;
            }
        }

        public virtual void HandleEventEnd()
        {
        }

        public void RecycleSelf()
        {
            SetSelfStopBob();
            TMonoSingleton<GameObjectPoolMgr>.S.Recycle(gameObject);
        }

        public void SetSelfStartBob()
        {
            // Stopping first puts a running bob back at its start, so the new start position is
            // never captured mid-hop, which would raise the tile 10 units on each restart.
            SetSelfStopBob();
            m_BobStartPos = transform.localPosition;
            m_BobCoroutine = StartCoroutine(Bob());
        }

        public void SetSelfStopBob()
        {
            if (m_BobCoroutine != null)
            {
                StopCoroutine(m_BobCoroutine);
                m_BobCoroutine = null;
                // Without this, a stop during an up step would leave the tile 10 units high.
                transform.localPosition = m_BobStartPos;
            }
        }

        private IEnumerator Bob()
        {
            // The loop never ends by itself; only StopCoroutine, or the object going inactive,
            // ends it.
            for (int i = 0; ; i++)
            {
                // Even steps lift 10 units and odd steps return, so one up-and-down cycle takes
                // 0.6 s.
                transform.localPosition = m_BobStartPos + new Vector3(0, i % 2 == 0 ? 10 : 0, 0);
                yield return new WaitForSeconds(0.3f);
            }
        }
    }
}
