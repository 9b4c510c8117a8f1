/*
 * Runs the main lobby panel: it wires the top buttons and the bottom tab buttons, swaps the centre
 * list between Scratch, Lotto, Game and Spin items, and shows start-up popups after a delay.
 * OnUIInit binds each bottom button through reflection to a public OnClick method, and those
 * methods call ShowPage, which asks CenterContentMgr to rebuild its list for the chosen area.
 * Touch events from EasyTouch are subscribed in OnOpen and removed in OnClose. Between touches,
 * the panel waits and then makes one list item start bobbing, and the next touch stops it.
 */
using UnityEngine;
using Qarth;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using System.Reflection;

namespace SydaTia.Game
{
    public class GamingPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnMainMenu = null;
        [SerializeField] private Button m_BtnAccount = null;
        [SerializeField] private Transform m_TrsWinTableParent = null;
        /// <summary>
        /// Order must match GamingShowType (Scratch, Lotto, Game, Spin), because ShowPage selects a
        /// button by comparing its index with the enum value.
        /// </summary>
        [SerializeField] private GamingBottomBtn[] m_BtnBottoms = default;
        [SerializeField] private RectTransform m_Content1;
        [SerializeField] private RectTransform m_Content2;
        [SerializeField] private RectTransform m_RectConten2;
        private GamingShowType m_ShowType;
        Coroutine coroutine;

        ListItemBase m_ListItemBase;

        enum GamingShowType
        {
            Scratch = 0,
            Lotto,
            Game,
            Spin

        }

        protected override void OnUIInit()
        {
            base.OnUIInit();

            TMonoSingleton<CenterContentMgr>.S.Init();

            m_BtnMainMenu.onClick.AddListener(() =>
            {
                UIMgr.S.OpenPanel(UIID.LevelTable);
            }
            );
            m_BtnAccount.onClick.AddListener(() =>
            {
                UIMgr.S.OpenPanel(UIID.AccountPanel);
            }
            );

            for (int i = 0; i < m_BtnBottoms.Length; i++)
            {
                // A button named "Lotto" binds to OnClickLotto. GetMethod with no flags finds only
                // public methods, so a button whose name matches no public OnClick method gets no
                // listener.
                MethodInfo method = GetType().GetMethod(string.Format("OnClick{0}", m_BtnBottoms[i].name));
                if (method != null)
                {
                    m_BtnBottoms[i].Btn.onClick.AddListener(() => { method.Invoke(this, null); });
                }
            }

            // Slot 1 is the Lotto index by ShowPage's ordering, so organic players lose that tab.
            if (GameplayMgr.S.m_IsOrganic)
            {
                m_BtnBottoms[1].gameObject.SetActive(false);
            }
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            UIMgr.S.ClosePanelAsUIID(UIID.SigninPanel);
            AudioMgr.S.PlayBg("bg_main");

            StartCoroutine(OnOpenPanel());

            OnEasyTouchAdd();
            // Scratch is the enum's default 0, so the field is set to Spin first; otherwise the
            // equality guard in ShowPage would return early and the Scratch list would never be
            // built on open.
            m_ShowType = GamingShowType.Spin;
            ShowPage(GamingShowType.Scratch);
        }
        IEnumerator OnOpenPanel()
        {
            // Popups and the win table appear only after three seconds, once the panel has
            // settled.
            yield return new WaitForSeconds(3);
            OnOpenHandler();

            OpenDependPanel(UIID.GoPopUpPanel);
            if (!GameplayMgr.S.m_IsOrganic)
            {
                EntityControl.S.CreatWinTable(m_TrsWinTableParent);
            }

        }

        protected override void OnPanelShowComplete()
        {
            base.OnPanelShowComplete();

        }

        protected override void OnClose()
        {
            base.OnClose();
            OnEasyTouchRemove();

        }


        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();

            CloseSelfPanel();
        }

        protected override void OnSortingLayerUpdate()
        {
            base.OnSortingLayerUpdate();

        }

        /// <summary>
        /// The first call only sets isShowLogin and shows nothing. Later calls show the sign-in
        /// reward if it can be claimed. Otherwise they show the rate prompt if HasRate is still 0
        /// and more than seven scratches were done today, so 8 shows it and 7 does not.
        /// </summary>
        public void OnOpenHandler()
        {
            if (!GameplayMgr.S.isShowLogin)
            {
                GameplayMgr.S.isShowLogin = true;
                return;
            }


            if (SignSystem.S.weekSignState.isSignAble)
            {
                UIMgr.S.OpenPanel(UIID.TodaySignRewardPanel);
            }
            else if (PlayerPrefs.GetInt("HasRate", 0) == 0 && DataClassHandler<GameData>.data.m_RecordDate.m_ScratchToday > 7)
            {
                UIMgr.S.OpenPanel(UIID.GoRatePopUpPanel);
            }
        }

        /// <summary>
        /// EasyTouch events are static, so every add here needs the matching remove in OnClose, or
        /// a closed panel keeps receiving touches.
        /// </summary>
        private void OnEasyTouchAdd()
        {
            HedgehogTeam.EasyTouch.EasyTouch.On_TouchStart += On_TouchStart;
            HedgehogTeam.EasyTouch.EasyTouch.On_TouchUp += On_TouchUp;
        }
        private void OnEasyTouchRemove()
        {
            HedgehogTeam.EasyTouch.EasyTouch.On_TouchStart -= On_TouchStart;
            HedgehogTeam.EasyTouch.EasyTouch.On_TouchUp -= On_TouchUp;
        }
        /// <summary>
        /// A new touch cancels any pending delayed bob and stops the item currently bobbing, so
        /// only one item bobs, and only while the screen is idle.
        /// </summary>
        private void On_TouchStart(HedgehogTeam.EasyTouch.Gesture gesture)
        {
            if (coroutine != null)
                StopCoroutine(coroutine);
            if (m_ListItemBase != null)
            {
                m_ListItemBase.SetSelfStopBob();
                m_ListItemBase = null;
            }


        }
        private void On_TouchUp(HedgehogTeam.EasyTouch.Gesture gesture)
        {
            // The handle is kept so On_TouchStart can cancel the call if the user touches again
            // within the delay of 5.
            coroutine = this.CallWithDelay(() =>
            {
                m_ListItemBase = CenterContentMgr.S.GetSizeCanChangeItem();
                if (m_ListItemBase != null)
                {
                    m_ListItemBase.SetSelfStartBob();
                }
            }, 5);


        }

        /// <summary>
        /// Only Scratch shows the second content area. The other three tabs share the first one.
        /// </summary>
        public void OnClickScratch()
        {
            ShowPage(GamingShowType.Scratch);
            m_Content1.gameObject.SetActive(false);
            m_Content2.gameObject.SetActive(true);
            m_RectConten2.gameObject.SetActive(true);
        }
        public void OnClickGame()
        {
            ShowPage(GamingShowType.Game);
            m_Content1.gameObject.SetActive(true);
            m_Content2.gameObject.SetActive(false);
            m_RectConten2.gameObject.SetActive(false);
        }
        public void OnClickLotto()
        {
            ShowPage(GamingShowType.Lotto);
            m_Content1.gameObject.SetActive(true);
            m_Content2.gameObject.SetActive(false);
            m_RectConten2.gameObject.SetActive(false);
        }
        public void OnClickSpin()
        {
            ShowPage(GamingShowType.Spin);
            m_Content1.gameObject.SetActive(true);
            m_Content2.gameObject.SetActive(false);
            m_RectConten2.gameObject.SetActive(false);
        }

        /// <summary>
        /// Repeat taps on the active tab do nothing, which avoids rebuilding the same list.
        /// </summary>
        private void ShowPage(GamingShowType type)
        {
            if (m_ShowType == type)
                return;

            m_ShowType = type;

            for (int i = 0; i < m_BtnBottoms.Length; i++)
            {
                m_BtnBottoms[i].SetSelect(i == (int)m_ShowType);
            }

            switch (type)
            {
                case GamingShowType.Scratch:
                    CenterContentMgr.S.CreatItemToList(ItemAreaType.ScratchArea);
                    break;
                case GamingShowType.Game:
                    CenterContentMgr.S.CreatItemToList(ItemAreaType.SmallGameArea);
                    break;
                case GamingShowType.Lotto:
                    CenterContentMgr.S.CreatItemToList(ItemAreaType.LottoArea);
                    break;
                case GamingShowType.Spin:
                    CenterContentMgr.S.CreatItemToList(ItemAreaType.LuckySpinArea);
                    break;
            }


        }
    }
}
