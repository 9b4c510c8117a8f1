/*
 * Persists shared settings: the current common item type, two six-slot lottery number arrays and
 * two player ticket counts. InitWithEmptyData must run before either Set...LotteryTicket method,
 * because it creates both arrays and fills every slot with -1. Each setter then overwrites the
 * stored values and marks the data dirty.
 */
using Qarth;

namespace SydaTia.Game
{
	public class GameCommonDate : DataDirtyHandler
	{
        public int m_ItemCommonType = (int)ItemCommonType.CommonType;
        
        //彩票相关
        public int[] m_WinLotteryTicketValue;
        public int[] m_YourLotteryTicketValue;
        /// <summary>
        /// Fixes both arrays at six slots; the two lottery setters copy exactly this many values,
        /// whatever length they are given.
        /// </summary>
        private const int LotteryTicketSum = 6;

        /// <summary>
        /// The two ticket counts are replaced, not added to, by their setters.
        /// </summary>
        public int m_PlayerTicket50Sum;
        public int m_PlayerTicket100Sum;

        public void InitWithEmptyData() 
        {
            Log.w("GameCommonDate  GameCommonDate  GameCommonDate");
            m_WinLotteryTicketValue = new int[LotteryTicketSum];
            m_YourLotteryTicketValue = new int[LotteryTicketSum];
            InitWinLotteryTicketValue();
            InitYourLotteryTicketValue();
            SetDataDirty();
        }

        public void ChangeItemCommonType(ItemCommonType itemCommonType)
        {
            m_ItemCommonType = (byte)itemCommonType;
            SetDataDirty();
        }

        private void InitWinLotteryTicketValue()
        {
            for (int i = 0; i < m_WinLotteryTicketValue.Length; i++)
            {
                // -1 marks a slot that holds no number yet.
                m_WinLotteryTicketValue[i] = -1;
            }
        }

        private void InitYourLotteryTicketValue()
        {
            for (int i = 0; i < m_YourLotteryTicketValue.Length; i++)
            {
                m_YourLotteryTicketValue[i] = -1;
            }
        }

        public void SetWinLotteryTicket(int[] parm)
        {
            // A length mismatch is only logged; the copy below still runs over all six slots of
            // the stored array.
            if (parm.Length != m_WinLotteryTicketValue.Length)
            {
                Log.e("parm.Length  = "+ parm.Length + "  m_WinLotteryTicketValue.Length= "+ m_WinLotteryTicketValue.Length);
            }
            for (int i = 0; i < m_WinLotteryTicketValue.Length; i++)
            {
               m_WinLotteryTicketValue[i] = parm[i];
            }
            SetDataDirty();
        }

        public void SetYourLotteryTicket(int[] parm)
        {
            // Same rule as SetWinLotteryTicket, applied to the player's own numbers.
            if (parm.Length != m_YourLotteryTicketValue.Length)
            {
                Log.e("parm.Length  = " + parm.Length + "  m_WinLotteryTicketValue.Length= " + m_YourLotteryTicketValue.Length);
            }
            for (int i = 0; i < m_YourLotteryTicketValue.Length; i++)
            {
                m_YourLotteryTicketValue[i] = parm[i];
            }
            SetDataDirty();
        }

        public void SetPlayerTicket50Sum(int targetSum)
        {
            m_PlayerTicket50Sum = targetSum;
            SetDataDirty();
        }

        public void SetPlayerTicket100Sum(int targetSum)
        {
            m_PlayerTicket100Sum = targetSum;
            SetDataDirty();
        }



    }
}
