/*
 * Gates entry to the dice game. A round starts either by watching a rewarded ad, which spends one
 * stored free play, or by paying a fixed token cost. Every frame the panel refreshes the free-play
 * count and, while a last-play timestamp is stored, a countdown to the next free play. Both paths
 * end in StartGame, which records the play for analytics and the daily tally, then opens the dice
 * game panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    public class DiceStartPopPanel : AbstractAnimPanel
    {
        [SerializeField] Button m_BtnAD;
        [SerializeField] Button m_BtnToken;
        [SerializeField] Button m_BtnClose;
        [SerializeField] Text m_TxtCount;
        [SerializeField] Text m_TxtCountDownTime;
        [SerializeField] Text m_TxtCost;

        private int m_Timer = 0;
        /// <summary>
        /// The token price of one game, also shown on the cost label.
        /// </summary>
        private int m_SpendTockenSum = Define.DICE_GAME_COST;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnAD.onClick.AddListener(OnClickAD);
            m_BtnToken.onClick.AddListener(OnClickToken);
            m_BtnClose.onClick.AddListener(OnClickClose);

            // The cost label is built once here, because the price comes from a constant.
            m_TxtCost.text = string.Format("{0} TOKENS TO PLAY", BigIntHelper.Convert2CurrencyFormat(m_SpendTockenSum.ToString(),3));
        }

        protected override void OnOpen()
        {
            base.OnOpen();
        }
        void Update()
        {
            UpdateUI();
        }

        /// <summary>
        /// Called from Update every frame the panel is active, and once more after each ad result.
        /// </summary>
        private void UpdateUI()
        {
            m_TxtCount.text = string.Format(TDLanguageTable.Get("Wheel_Free_Count"), DataClassHandler<GameData>.data.m_FreeDiceCount, Define.MAX_FREE_DICE_GAME);
            // The stored string "0" means no refill is pending, so the countdown and its parent
            // are hidden. Any other value is read as a timestamp and shown as remaining time. The
            // activeSelf check avoids calling SetActive again every frame.
            if (DataClassHandler<GameData>.data.lastDiceTime != "0")
            {
                if (!m_TxtCountDownTime.gameObject.activeSelf)
                {
                    m_TxtCountDownTime.gameObject.SetActive(true);
                    m_TxtCountDownTime.transform.parent.gameObject.SetActive(true);
                }
                m_TxtCountDownTime.text = string.Format(TDLanguageTable.Get("Wheel_Next_Time"), DateFormatHelper.FormatRemainTime(DataClassHandler<GameData>.data.lastDiceTime.GetLeftFromTimestamp()));
            }
            else
            {
                m_TxtCountDownTime.gameObject.SetActive(false);
                m_TxtCountDownTime.transform.parent.gameObject.SetActive(false);
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        /// <summary>
        /// Finishes the close once the hide animation has completed.
        /// </summary>
        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        private void OnClickClose()
        {
            CloseSelfPanel();
        }

        /// <summary>
        /// The free count is only checked here. It is decreased in OnAdFinishedEvent once the
        /// reward succeeds, so a skipped ad keeps the free play.
        /// </summary>
        private void OnClickAD()
        {
            if (DataClassHandler<GameData>.data.m_FreeDiceCount > 0)
            {
                if (AdsMgr.S.GetAdInterface("Reward0").isAdReady)
                {
                    AdDisplayer.Builder().SetOnAdShowResultCallback(OnAdFinishedEvent)
                  .SetForceShow(true).SetPlacementID("Reward").Show("DiceStart");
                }
                else
                {
                    FloatMessage.S.ShowMsg(TDLanguageTable.Get("Common_No_Ad"));
                }
            }
            else
            {
                FloatMessage.S.ShowMsg("No Chance");
            }

        }

        private void OnClickToken()
        {
            // A negative AddTokens call is the charge. The statement entry and the game start
            // happen only when it returns true.
            if (PlayerInfoMgr.AddTokens(-m_SpendTockenSum))
            {
                PlayerInfoMgr.AddStatement(FromType.Surprise, 0, -m_SpendTockenSum);
                StartGame();
            }
        }
        private void StartGame()
        {
            DataAnalysisMgr.S.CustomEvent("Game", "DiceGame");
            // Today's dice tally is incremented and the record marked dirty before the game panel
            // opens.
            DataClassHandler<GameData>.data.m_RecordDate.m_DiceToday++;
            DataClassHandler<GameData>.data.m_RecordDate.SetDataDirty();

            UIMgr.S.OpenPanel(UIID.DiceGame);
        }


        /// <summary>
        /// StartGame runs before the free count drops and the refill time is recorded. UpdateUI
        /// then refreshes the labels at once, whether the ad succeeded or not.
        /// </summary>
        private void OnAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            if (isShowSuccess && isRewardSuccess)
            {
                StartGame();
                DataClassHandler<GameData>.data.m_FreeDiceCount--;
                DataClassHandler<GameData>.data.RecordFreeDiceTime();

                
            }

            UpdateUI();
        }
    }
}
