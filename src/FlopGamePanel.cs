/*
 * Runs a round of the nine-card flop game with three free flips. The cards are created once and
 * laid out in a 3 by 3 grid, and each open draws fresh rewards. A flip goes from the card click
 * through CheckCanFlop, GetReward adding to the running cash and token totals, and
 * OnCardFlopStart, then OnCardFlopEnd after the animation. When the free flips run out, the panel
 * either offers a rewarded-ad panel once per round or reveals the remaining cards and pays the
 * totals after a delay.
 */
using System;
using System.Collections.Generic;
using Qarth;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace SydaTia.Game
{
    public class FlopGamePanel : AbstractAnimPanel
    {
        [SerializeField] FlopCardPrefeb m_CardPrefeb;
        [SerializeField] Text m_TxtFree;
        [SerializeField] Button m_BtnRestart;

        private  List<FlopCardPrefeb> m_Cards;
        private ResLoader m_Loader;

        private int m_FreeCount;
        private bool m_CanFlop = false;

        /// <summary>
        /// m_HasPopAD limits the ad offer to once per round. hasshowAll keeps ShowAllReward from
        /// running twice, because each card it reveals calls OnCardFlopEnd while the free count is
        /// still 0.
        /// </summary>
        private bool m_HasPopAD = false;
        /// <summary>
        /// Lets only the first card flipped in a round take the day-specific override in
        /// FlopCardPrefeb.
        /// </summary>
        private bool m_HasShowHack = false;
        public bool HasShowHack { get => m_HasShowHack; set => m_HasShowHack = value; }
        private int m_FlopNum;
        /// <summary>
        /// Running totals won by the flipped cards. GetReward adds to them and ShowAllReward pays
        /// them out.
        /// </summary>
        private float m_Cash;
        private int m_Token;
        bool hasshowAll = false;
        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnRestart.onClick.AddListener(OnClickRestart);
            
            m_Loader = ResLoader.Allocate();
            m_Cards = new List<FlopCardPrefeb>();
            // Nine cards are built once for the life of the panel. OnOpen only redraws their
            // rewards and positions.
            for (int i = 0; i < 9; i++)
            {
                var obj = Instantiate(m_CardPrefeb.gameObject,transform,false);
                obj.transform.SetParent(transform);
                obj.transform.localRotation = Quaternion.identity;
                var script = obj.GetComponent<FlopCardPrefeb>();
                script.Init(this, m_Loader);
                m_Cards.Add(script);
            }
        }
        protected override void OnOpen()
        {
            base.OnOpen();
            m_CanFlop = true;
            m_HasPopAD = false;
            m_HasShowHack = false;
            // Three free flips per round, the same value OnClickRestart sets.
            m_FreeCount = 3;
            m_FlopNum = 0;
            m_Cash = 0;
            m_Token = 0;
            hasshowAll = false;
            UpdateFreeCount();
            SyncCardPos();

            TMonoSingleton<AudioMgr>.S.PlayBg("bg_flop");
            this.OpenDependPanel(UIID.GetCoinTxt);
        }
        protected override void OnClose()
        {
            base.OnClose();
            // Closing goes through OnClickRestart, so the cards flip back face down and the totals
            // are cleared before the next open.
            OnClickRestart();
            TMonoSingleton<AudioMgr>.S.PlayBg("bg_main");
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        public void AddFreeCount(int count = 1)
        {
            m_FreeCount += count;
            UpdateFreeCount();
        }
        private void UpdateFreeCount()
        {
            m_TxtFree.text = m_FreeCount.ToString();
        }

        public bool CheckCanFlop()
        {
            return m_FreeCount > 0 && m_CanFlop;
        }

        public void OnCardFlopStart()
        {
            m_FlopNum++;
            m_FreeCount--;
            UpdateFreeCount();
            m_CanFlop = false;
        }

        /// <summary>
        /// Called at the end of every card flip or reset tween.
        /// </summary>
        public void OnCardFlopEnd()
        {
            m_CanFlop = true;

            // Nothing more happens while free flips remain. At zero, a ready ad opens the FlopCard
            // panel half a second later, passing this panel. With no ad ready, or once the offer
            // was made, the rest of the board is revealed.
            if (m_FreeCount == 0)
            {
                if (AdsMgr.S.GetAdInterface("Reward0").isAdReady && !m_HasPopAD) 
                {
                    m_HasPopAD = true;
                    Timer.S.Post2Really(d =>
                    {
                        UIMgr.S.OpenPanel(UIID.FlopCard, this);
               
                }, 0.5f);

                }
                else
                {
                    if (!hasshowAll)
                        ShowAllReward();
               
                }
            }
        }

        private void SyncCardPos()
        {
            for (int i = 0; i < m_Cards.Count; i++)
            {
                int index = TDFlopTable.CalcReward(RandomHelper.Range(0, TDFlopTable.SumRate()));
                
                m_Cards[i].SetReward(index);
                
                // Column i % 3 and row i / 3 are centred by subtracting 1. Example: i = 5 gives x
                // = (2 - 1) * 230 = 230 and y = (1 - 1) * 320 - 120 = -120, while i = 0 gives
                // (-230, -440).
                m_Cards[i].transform.localPosition = new Vector3((i % 3 - 1) * 230,  (i / 3 - 1) * 320  - 120, 0);
            }
        }

        public void ShowAllReward()
        {
            hasshowAll = true;
            TMonoSingleton<AudioMgr>.S.PlaySound("effect_flop");
            bool needHack = false;
            // Only unflipped cards are revealed, darkened. Their new rewards are shown but never
            // passed to GetReward, so the payout covers only what the player flipped.
            foreach (var item in m_Cards)
            {
                if (!item.HasShow)
                {
                
                    item.SetDark(true);

                    // The first unflipped card with a draw above 0 takes a row from the hack list,
                    // and every other card takes one from the normal list.
                    int randHack = RandomHelper.Range(0, 100);
                    if (randHack > 0 && !needHack)
                    {
                        needHack = true;
                        item.SetReward(TDFlopTable.dictHack[RandomHelper.Range(0, TDFlopTable.dictHack.Count - 1)].id);
                    }
                    else
                    {
                        item.SetReward(TDFlopTable.dictNormal[RandomHelper.Range(0, TDFlopTable.dictNormal.Count - 1)].id);
                    }
                    
                    item.ShowReward();
                }
            }
           
            // Takes the collected totals and clears them now, so the payout happens once and a
            // restart or close during the 2s delay doesn't lose it.
            int token = m_Token;
            float cash = m_Cash;
            m_Token = 0;
            m_Cash = 0;
            // Payout and the reward tip come 2 seconds later, after the 0.6s reveal tweens have
            // finished.
            Timer.S.Post2Really(d =>
            {
                PlayerInfoMgr.AddTokens(token);
                PlayerInfoMgr.AddCash(cash);
                UIMgr.S.OpenPanel(UIID.GetRewardTip, this, PopType.Reward, token, cash,null,true);
            }, 2);
        }
        /// <summary>
        /// Sets m_CanFlop to false. Each card's Reset tween sets it true again through
        /// OnCardFlopEnd, so clicks wait until the cards are turned back.
        /// </summary>
        private void OnClickRestart()
        {
            m_FlopNum = 0;
            m_CanFlop = false;
            m_HasPopAD = false;
            m_HasShowHack = false;
            m_FreeCount = 3;
            m_Cash = 0;
            m_Token = 0;
            hasshowAll = false;
            UpdateFreeCount();
       
            foreach (var item in m_Cards)
            {
                item.Reset();
            }
        }

        /// <summary>
        /// Type 0 rows add num as cash. Any other type is scaled by the token rate and synced, the
        /// same way FlopCardPrefeb.SetReward computes its label.
        /// </summary>
        public void GetReward(TDFlop data)
        {
            if (data.type == 0)
            {
                m_Cash += data.num;
            }
            else
            {
                int token = (int)(data.num * PlayerInfoMgr.GetTokenRate());
                token = PlayerInfoMgr.SyncToken(token);
                m_Token += token;
            }
        }
    }
}
