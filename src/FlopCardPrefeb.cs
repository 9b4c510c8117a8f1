/*
 * One card of the flop game: a back under m_BgRoot and a reward face under m_RewardRoot, flipped
 * by rotating both around the Y axis. The owning FlopGamePanel decides whether a click may flip,
 * collects the card's reward into its totals, and is told when each flip or reset animation ends.
 * Rewards come from the weighted flop table. On the first flip of a round, the reward may be
 * replaced by a day-specific one.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;
using DG.Tweening;

namespace SydaTia.Game
{
    public class FlopCardPrefeb : MonoBehaviour
    {
        [SerializeField] Button m_BtnBg;
        [SerializeField] Transform m_RewardRoot;
        [SerializeField] Transform m_BgRoot;
        [SerializeField] Image m_ImgReward;
        [SerializeField] Text m_TxtReward;

        [SerializeField] GameObject m_GoDark;

        /// <summary>
        /// Set while the face is turned up. The panel's ShowAllReward skips cards where this is
        /// true.
        /// </summary>
        private bool m_HasShow = false;
        public bool HasShow { get { return m_HasShow; } set { m_HasShow = value; } }
        private FlopGamePanel m_Panel;
        private ResLoader m_Loader;
        private TDFlop m_Data = null;
        void Start()
        {
            m_BtnBg.onClick.AddListener(OnClickBg);
        }
        public void Init(FlopGamePanel panel, ResLoader loader)
        {
            this.m_Panel = panel;
            this.m_Loader = loader;
            m_HasShow = false;
            m_BtnBg.interactable = true;
            m_BgRoot.localRotation = Quaternion.identity;
            // The face starts edge-on at -90 degrees, so it stays hidden until ShowReward turns it
            // to 0.
            m_RewardRoot.localRotation = Quaternion.Euler(0, -90, 0);

            // A random value below the table's summed rate is mapped by CalcReward to a row index,
            // so rows with larger rates come up more often.
            int index = TDFlopTable.CalcReward(RandomHelper.Range(0, TDFlopTable.SumRate()));
            SetReward(index);
            SetDark(false);
        }
        private void OnClickBg()
        {
            if (m_Panel.CheckCanFlop())
            {
                // Only the first card flipped in a round can take the override. The row is looked
                // up by the play day count and picks an index from today's flop count. An index of
                // 0 or less keeps the drawn reward.
                TDAsdt asdtData = TDAsdtTable.GetData(DataClassHandler<GameData>.data.m_PlayDayCount);
                if (asdtData != null && !m_Panel.HasShowHack)
                {
                    m_Panel.HasShowHack = true;
                    int index = asdtData.GetFlopRewardByCount(DataClassHandler<GameData>.data.m_RecordDate.m_FlopCardToday);
                    if (index > 0)
                    {
                        SetReward(index);
                    }
                }
                // The reward is added to the panel's totals before OnCardFlopStart blocks further
                // flips and before the animation starts.
                if (m_Data != null)
                {
                    m_Panel.GetReward(m_Data);
                }
                m_Panel.OnCardFlopStart();

                m_BtnBg.interactable = false;
                ShowReward();
                TMonoSingleton<AudioMgr>.S.PlaySound("effect_flop"); 
            }
        }

        public void SetReward(int index)
        {
            m_Data = TDFlopTable.GetData(index);
            if (m_Data.type == 1)
            {
                // Type 1 rows are tokens, scaled by the token rate and passed through SyncToken,
                // so the label shows the same amount GetReward adds. Other types show num with a
                // dollar sign.
                int token = (int)(m_Data.num * PlayerInfoMgr.GetTokenRate());
                token = PlayerInfoMgr.SyncToken(token);
                m_TxtReward.text = string.Format("x {0}", token.ToString());
            }
            else
            {
                m_TxtReward.text = string.Format("$ {0}", m_Data.num.ToString());
            }
            m_ImgReward.sprite = m_Panel.FindSprite(m_Data.icon);
            m_ImgReward.SetNativeSize();
        }
        public void ShowReward()
        {
            m_HasShow = true;
            float time = 0.3f;
            // The back turns to 90 in 0.3s while the face takes 0.6s to reach 0. Only the slower
            // face tween ends the flip and notifies the panel.
            m_BgRoot.DORotate(new Vector3(0, 90, 0), time);
            m_RewardRoot.DORotate(new Vector3(0, 0, 0), time * 2).OnComplete(() =>
            {
                m_Panel.OnCardFlopEnd();
            });
        }

        /// <summary>
        /// Reverses the flip. The card becomes clickable and HasShow clears only when the face
        /// tween completes. That completion also calls OnCardFlopEnd, which re-allows flipping
        /// after a restart.
        /// </summary>
        public void Reset()
        {
            SetDark(false);
            float time = 0.3f;
            m_BgRoot.DORotate(new Vector3(0, 0, 0), time);
            m_RewardRoot.DORotate(new Vector3(0, -90, 0), time * 2).OnComplete(() =>
            {
                m_BtnBg.interactable = true;
                m_HasShow = false;
                m_Panel.OnCardFlopEnd();
            });
        }
        public void SetDark(bool isDark)
        {
            m_GoDark.SetActive(isDark);
        }

        private void OnDestroy()
        {
            m_BtnBg.onClick.RemoveAllListeners();
        }
    }
    }
