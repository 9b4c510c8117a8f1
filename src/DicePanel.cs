/*
 * Runs a dice round against the computer. A start click launches a timer that flashes random
 * faces, then fixes the final rolls, and a second one-shot timer switches to the result view.
 * Before starting, the player may earn a second die through a rewarded ad, and its roll is added
 * to the player's total. A round is won when the player's total is at least the computer's roll. A
 * win pays 4000 tokens on continue, or 8000 through the double-reward ad, with 4000 as the
 * fallback when the ad is missing or fails. Every continue path opens the chance-chest panel and
 * closes this one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    public class DicePanel : AbstractAnimPanel
    {
        [SerializeField]
        GameObject m_PanelBegin;

        [SerializeField]
        GameObject m_PanelResult;

        [SerializeField]
        Button m_startButton;
        [SerializeField]
        Button m_doubleDiceButton;

        [SerializeField]
        Button m_continueButtonWin;
        [SerializeField]
        Button m_continueButtonLose;


        [SerializeField]
        Button m_DoubleGetButton;


        [SerializeField]
        private Image m_PanelBeginPlayerDiceImage2;
        [SerializeField]
        private Image m_PanelBeginPlayerDiceImage1;
        [SerializeField]
        private Image m_PanelBeginPCDiceImage;

        /// <summary>
        /// Indexed by die value, with 1 to 6 used for rolled faces. The second player image also
        /// takes 0 on open, 1 once the extra die is earned, and 7 whenever only one die is in play.
        /// </summary>
        [SerializeField]
        private Sprite[] m_DiceSpriteArray = new Sprite[8];


        [SerializeField]
        private Text m_ResultTextTitleWin;
        [SerializeField]
        private Text m_ResultTextTitleLose;
        [SerializeField]
        private Text m_ResultAmountText;

        [SerializeField]
        private GameObject m_ResultDisText1;
        [SerializeField]

        private GameObject m_ResultDisText2;

        [SerializeField]
        private Text m_TxtUsername;
        [SerializeField]
        private FBPhotoView m_PhotoView;
        /// <summary>
        /// Final rolls of the round. OnOpen zeroes them, and m_playerRollNumber2 stays 0 with one
        /// die, so the win sum is then just the first die.
        /// </summary>
        private int m_pcRollNumber;
        private int m_playerRollNumber1;
        private int m_playerRollNumber2;

        /// <summary>
        /// Either 1 or 2. It is raised only by the extra-die ad reward and reset to 1 on each open.
        /// </summary>
        private int m_playerDiceCount = 1;

        /// <summary>
        /// A value of -1 means no timer is pending. RollDice and ChangeRollDice check these ids to
        /// keep at most one roll timer and one result timer alive.
        /// </summary>
        private int m_rollDiceTimerId = -1;
        private int m_showResultTimerId = -1;

        /// <summary>
        /// Handlers are wired here rather than in OnOpen, where every open would add another
        /// listener to each button.
        /// </summary>
        protected override void OnUIInit()
        {

            m_startButton.onClick.AddListener(OnClickGameStart);
            m_doubleDiceButton.onClick.AddListener(OnClickAddDice);
            m_continueButtonWin.onClick.AddListener(OnClickContinue);
            m_continueButtonLose.onClick.AddListener(OnClickContinueLose);
            m_DoubleGetButton.onClick.AddListener(OnClickDoubleADGet);
        }

        /// <summary>
        /// Restores the begin view for a new round, with placeholder sprites on the dice and all
        /// rolls cleared.
        /// </summary>
        protected override void OnOpen()
        {
            m_PanelBegin.SetActive(true);
            m_PanelResult.SetActive(false);


            // Undoes a previous round's extra-die reward: the count, the disabled button and the
            // second-die sprite.
            m_playerDiceCount = 1;
            m_doubleDiceButton.enabled = true;
            m_PanelBeginPlayerDiceImage2.sprite = m_DiceSpriteArray[0];

            m_pcRollNumber = 0;
            m_playerRollNumber1 = 0;
            m_playerRollNumber2 = 0;
            m_PanelBeginPCDiceImage.sprite = m_DiceSpriteArray[6];
            m_PanelBeginPlayerDiceImage1.sprite = m_DiceSpriteArray[6];


            // With a Facebook login, the name label and photo come from the logged-in profile.
            // Otherwise only the name label is set, to "You".
            if (FacebookSocialAdapter.S.isLoggedIn)
            {
                m_PhotoView.userBase = FacebookSocialAdapter.S.selfUserInfo;
                m_TxtUsername.text = FacebookSocialAdapter.S.selfUserInfo.userName;
            }
            else
            {
                m_TxtUsername.text = "You";
            }
        }

        private void OnClickGameStart()
        {
            m_PanelBegin.SetActive(false);
            m_PanelResult.SetActive(false);

            // Both views stay hidden while the roll runs, until ShowResult brings up the result
            // view.
            RollDice(m_playerDiceCount);
        }

        void OnClickAddDice()
        {
            // The extra die is offered only while the token balance is at most 4,500,000. Above
            // that limit, and also when no ad is ready, the same no-ad message is shown.
            if(DataClassHandler<GameData>.data.GetTokens() <= 4500000)
            {
                if (AdsMgr.S.GetAdInterface("Reward0").isAdReady)
                {
                    AdDisplayer.Builder().SetOnAdShowResultCallback(OnDoubleDiceAdFinishedEvent)
                  .SetForceShow(true).SetPlacementID("Reward").Show("AddDice");
                }
                else
                {
                    FloatMessage.S.ShowMsg(TDLanguageTable.Get("Common_No_Ad"));
                }
            }
            else
            {
                FloatMessage.S.ShowMsg(TDLanguageTable.Get("Common_No_Ad"));
            }
        }

        void OnClickContinue()
        {
            // Repeats ShowResult's win test, so the 4000 tokens are paid only for a win. A tie
            // counts as a win.
            if ((m_playerRollNumber1 + m_playerRollNumber2) >= m_pcRollNumber)
            {
                NormalGet();
            }

            UIMgr.S.OpenPanel(UIID.ChanceChest);
            CloseSelfPanel();
        }

        /// <summary>
        /// The lose path pays nothing and moves on to the same next panel.
        /// </summary>
        void OnClickContinueLose()
        {
            UIMgr.S.OpenPanel(UIID.ChanceChest);
            CloseSelfPanel();
        }

        /// <summary>
        /// Opens the next panel and closes this one right after requesting the ad. The token grant
        /// depends on the ad callback, or is the normal win when no ad is ready, not on this panel
        /// staying open.
        /// </summary>
        void OnClickDoubleADGet()
        {
            if (AdsMgr.S.GetAdInterface("Reward0").isAdReady)
            {
                AdDisplayer.Builder().SetOnAdShowResultCallback(OnDoubleGetFinishedEvent)
              .SetForceShow(true).SetPlacementID("Reward").Show("DiceDoubleGet");
            }
            else
            {
                FloatMessage.S.ShowMsg(TDLanguageTable.Get("Common_No_Ad"));
                NormalGet();
            }

            UIMgr.S.OpenPanel(UIID.ChanceChest);
            CloseSelfPanel();
        }

        /// <summary>
        /// The extra die is granted only if the ad both showed and rewarded. Otherwise the round
        /// keeps one die and the button stays enabled.
        /// </summary>
        void OnDoubleDiceAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            if (isShowSuccess && isRewardSuccess)
            {
                m_playerDiceCount++;

                m_doubleDiceButton.enabled = false;
                m_PanelBeginPlayerDiceImage2.sprite = m_DiceSpriteArray[1];
            }
        }

        /// <summary>
        /// Pays 8000 tokens, twice NormalGet's amount, on a completed ad. Any failure still pays
        /// the normal 4000, so a failed ad does not cost the player the win.
        /// </summary>
        void OnDoubleGetFinishedEvent(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            if (isShowSuccess && isRewardSuccess)
            {
                PlayerInfoMgr.AddTokens(8000);
            }
            else
            {
                NormalGet();
            }
        }

        /// <summary>
        /// The payout for a plain win. It matches the "*4000" label that ShowResult writes.
        /// </summary>
        void NormalGet()
        {
            PlayerInfoMgr.AddTokens(4000);
        }


        /// <summary>
        /// Returns early while a roll timer id is held, so a second start cannot launch a parallel
        /// roll. The posted timer calls ChangeRollDice repeatedly, passing it a value v.
        /// </summary>
        void RollDice(int count)
        {

            if (m_rollDiceTimerId != -1)
            {
                return;
            }
            m_rollDiceTimerId = Timer.S.Post2Scale(ChangeRollDice, 0.04f, 80);
        }

        /// <summary>
        /// Each call with v below 78 only flashes random faces. The first call with v at 78 or more
        /// fixes the rolls, cancels the roll timer and schedules ShowResult one second later.
        /// </summary>
        void ChangeRollDice(int v)
        {
            if (v >= 78)
            {
                // Range(1, 7) gives 1..6, which indexes the face sprites 1..6. The computer die
                // must be set before SetPlayerRollNumber1, because the player roll depends on it.
                m_pcRollNumber = RandomHelper.Range(1, 7);
                SetPlayerRollNumber1(m_pcRollNumber);

                // The second die is drawn independently of the computer's roll, so with two dice a
                // losing first die can still be lifted to a win.
                if (m_playerDiceCount > 1)
                {
                    m_playerRollNumber2 = RandomHelper.Range(1, 7);
                }
                // The final sprites mirror the stored rolls, so the faces shown match the values
                // ShowResult compares.
                m_PanelBeginPCDiceImage.sprite = m_DiceSpriteArray[m_pcRollNumber];
                m_PanelBeginPlayerDiceImage1.sprite = m_DiceSpriteArray[m_playerRollNumber1];

                if (m_playerDiceCount > 1)
                {
                    m_PanelBeginPlayerDiceImage2.sprite = m_DiceSpriteArray[m_playerRollNumber2];
                }
                else
                {
                    m_PanelBeginPlayerDiceImage2.sprite = m_DiceSpriteArray[7];
                }

                // Clearing the id after cancelling lets a later RollDice start again. The
                // result-timer guard keeps a further final call from scheduling ShowResult twice.
                Timer.S.Cancel(m_rollDiceTimerId);
                m_rollDiceTimerId = -1;

                if (m_showResultTimerId == -1)
                    m_showResultTimerId = Timer.S.Post2Scale(ShowResult, 1f);
            }
            else
            {
                m_PanelBeginPCDiceImage.sprite = m_DiceSpriteArray[RandomHelper.Range(1, 7)];
                m_PanelBeginPlayerDiceImage1.sprite = m_DiceSpriteArray[RandomHelper.Range(1, 7)];
                if (m_playerDiceCount > 1)
                {
                    m_PanelBeginPlayerDiceImage2.sprite = m_DiceSpriteArray[RandomHelper.Range(1, 7)];
                }
                else
                {
                    m_PanelBeginPlayerDiceImage2.sprite = m_DiceSpriteArray[7];
                }


            }
        }

        /// <summary>
        /// Clears its own timer id first, then shows either the win or the lose set of widgets.
        /// Example: computer 5 and player 3 with one die gives 3 &gt;= 5, false, a loss. With a
        /// second die of 2, the sum is 5, a win, because ties count.
        /// </summary>
        private void ShowResult(int v)
        {
            m_showResultTimerId = -1;
            bool iswin = (m_playerRollNumber1 + m_playerRollNumber2) >= m_pcRollNumber;
            if (iswin)
            {
                m_DoubleGetButton.gameObject.SetActive(true);
                m_ResultDisText1.gameObject.SetActive(true);
                m_ResultDisText2.gameObject.SetActive(true);
                m_continueButtonWin.gameObject.SetActive(true);
                m_continueButtonLose.gameObject.SetActive(false);
                m_ResultAmountText.text = "*4000";

                m_ResultTextTitleWin.gameObject.SetActive(true);
                m_ResultTextTitleLose.gameObject.SetActive(false);
            }
            else
            {
                m_DoubleGetButton.gameObject.SetActive(false);
                m_ResultDisText1.gameObject.SetActive(false);
                m_ResultDisText2.gameObject.SetActive(false);
                m_continueButtonWin.gameObject.SetActive(false);
                m_continueButtonLose.gameObject.SetActive(true);
                m_ResultAmountText.text = "*" + 0;
                m_ResultTextTitleWin.gameObject.SetActive(false);
                m_ResultTextTitleLose.gameObject.SetActive(true);
            }

            m_PanelBegin.SetActive(false);
            m_PanelResult.SetActive(true);

        }

        /// <summary>
        /// Draws the first player die relative to the computer's roll instead of independently,
        /// with the exclusive upper bound noted in ChangeRollDice.
        /// </summary>
        void SetPlayerRollNumber1(int pcNumber)
        {
            int odds = RandomHelper.Range(1, 11);

            // Range(1, 11) gives 1..10, so this branch runs 2 times in 10 and yields pcNumber..6,
            // a tie or better. The other 8 in 10 yield 1..pcNumber-1. Example: pcNumber 4 gives
            // 4..6 here and 1..3 below. At the edges, 6 forces a tie here and 1 forces a tie
            // below.
            if (odds > 8)
            {
                if (pcNumber == 6)
                {
                    m_playerRollNumber1 = 6;
                }
                else
                {
                    m_playerRollNumber1 = RandomHelper.Range(pcNumber, 7);
                }
            }
            else
            {
                if (pcNumber == 1)
                {
                    m_playerRollNumber1 = 1;
                }
                else
                {
                    m_playerRollNumber1 = RandomHelper.Range(1, pcNumber);
                }
            }
        }
    }

}
