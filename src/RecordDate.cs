/*
 * Holds play counters, both per day and in total. AddScratchNum raises both scratch counters and
 * announces the change. ResetDailyDate zeroes the daily counters and rerolls the two rank values.
 * RefreshUnLockScratchSum takes a snapshot of the scratch total.
 */
using Qarth;
using DG.Tweening;

namespace SydaTia.Game
{
	public class RecordDate : DataDirtyHandler
	{
        public int m_ScratchTotal = 0;
        public int m_ScratchToday = 0;
        public int m_LastUnLockScratchSum = 0;
        public int m_WheelToday = 0;
        public int m_RankName;
        public int m_RankScore;
        public int m_CatchToday;
        public int m_FlopCardToday;
        public int m_DiceToday;

        public void ResetDailyDate()
        {
            m_ScratchToday = 0;
            m_WheelToday = 0;
            m_CatchToday = 0;
            m_FlopCardToday = 0;
            m_DiceToday = 0;
            // The unlock snapshot is cleared with the daily counters, so it restarts at 0 each day
            // until RefreshUnLockScratchSum runs.
            m_LastUnLockScratchSum = 0;
            m_RankName = RandomHelper.Range(0, 5);
            m_RankScore = RandomHelper.Range(0, 5);
            SetDataDirty();
        }

        public void AddScratchNum()
        {
            m_ScratchTotal++;
            m_ScratchToday++;
            SetDataDirty();
            // Both counters are updated before OnScratchSumChange is sent, so listeners read the
            // new values.
            TSingleton<EventSystem>.S.Send(EventID.OnScratchSumChange);
        }

        public void RefreshUnLockScratchSum()
        {
            m_LastUnLockScratchSum = m_ScratchTotal;
            SetDataDirty();
        }
   

    }

}
