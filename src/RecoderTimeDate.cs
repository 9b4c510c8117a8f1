/*
 * Stores four timestamp strings built with GameExtensions.GetTimeStamp: the end of today, the end
 * of the week, a point 23 hours ahead, and the last item refresh slot. InitWithEmptyData fills all
 * four. ItemTimeIsRefresh checks the saved slot against an 8-hour window and resets it once the
 * window is left. HandleDateRefrash moves the day end forward and sets the lottery ticket state in
 * the global GameData.
 */
using Qarth;
using System;
using SydaTia.Game;


namespace SydaTia.Game
{
    public class RecoderTimeDate : DataDirtyHandler
	{
        public string m_CurDayEndTimeStamp = string.Empty;          //当天结束时间戳
        public string m_CurWeekEndTimeStamp = string.Empty;           //本周结束时间戳
        public string m_TicketTwoNextTimeStamp = string.Empty;      //TictetTwo 下一次更换时间
        public string m_LastRefreshItemTime = string.Empty;


        //重置数据
        public void InitWithEmptyData()
        {
            RefreshCurDayEndTimeStamp();
            RefreshWeekEndTimeStamp();
            RefreshTicketTwoNextTimeStamp();
            ResetItemFreshTime();
        }


        //判断Item 是否需要刷新
        public bool ItemTimeIsRefresh()
        {
            string nowStamp = GameExtensions.GetTimeStamp(System.DateTime.Now);
            // An empty value is first stamped with the current time before the window check.
            if (m_LastRefreshItemTime == string.Empty)
            {
                m_LastRefreshItemTime = nowStamp;
            }
            long offsetTimeStamp = GameExtensions.GetSecFromTimestamps(m_LastRefreshItemTime);   //获取相差值
            // No refresh while GetSecFromTimestamps gives a value strictly between 0 and 28800 (8
            // × 3600); zero, a negative value or 28800 and up resets the slot and reports a
            // refresh.
            if (offsetTimeStamp > 0 && offsetTimeStamp < Define.ITEM_REFRESH_INTERVAL_TIME * 3600)
            {
                return false;
            }
            else
            {
                ResetItemFreshTime();
                return true;
            }
        }

        //重置刷新时点
        public void ResetItemFreshTime()
        {
            int year = System.DateTime.Now.Year;
            int month = System.DateTime.Now.Month;
            int day = System.DateTime.Now.Day;

            string nowStamp = GameExtensions.GetTimeStamp(System.DateTime.Now);
            // With {4, 12, 20}, min is today at 04:00 and max is today at 20:00.
            string minStamp = GameExtensions.GetTimeStamp(new DateTime(year, month, day, Define.ITEM_REFRESH_CURDAY_TIME[0],0,0));
            string maxStamp = GameExtensions.GetTimeStamp(new DateTime(year, month, day, Define.ITEM_REFRESH_CURDAY_TIME[Define.ITEM_REFRESH_CURDAY_TIME.Length - 1], 0, 0));


            // A negative result for 04:00 stores 04:00 minus 8 hours, which is 20:00 on the
            // previous day. A non-negative result for 20:00 stores 20:00. Otherwise the loop
            // stores the start of the pair, (4, 12) or (12, 20), whose start gives a non-negative
            // result and whose end gives a negative one.
            if (GameExtensions.GetSecFromTimestamps(minStamp) < 0)
            {
                m_LastRefreshItemTime = GameExtensions.GetTimeStamp(new DateTime(year, month, day, Define.ITEM_REFRESH_CURDAY_TIME[0], 0, 0).AddHours(-Define.ITEM_REFRESH_INTERVAL_TIME));
            }
            else if(GameExtensions.GetSecFromTimestamps(maxStamp) >= 0)
            {
                m_LastRefreshItemTime = maxStamp;
            }
            else if(Define.ITEM_REFRESH_CURDAY_TIME.Length > 1)
            {
                for (int i = 0; i < Define.ITEM_REFRESH_CURDAY_TIME.Length - 1; i++)
                {
                    minStamp = GameExtensions.GetTimeStamp(new DateTime(year, month, day, Define.ITEM_REFRESH_CURDAY_TIME[i], 0, 0));
                    maxStamp = GameExtensions.GetTimeStamp(new DateTime(year, month, day, Define.ITEM_REFRESH_CURDAY_TIME[i + 1], 0, 0));

                    if (GameExtensions.GetSecFromTimestamps(minStamp) >= 0 && GameExtensions.GetSecFromTimestamps(maxStamp) < 0)
                    {
                        m_LastRefreshItemTime = minStamp;
                    }
                }
            }
            else
            {
                // Reached only when the table has a single entry and neither test above matched.
                Log.e("没有刷新 时间");
            }
            SetDataDirty();
        }

        public void RefreshCurDayEndTimeStamp()
        {
            int year = System.DateTime.Now.Year;
            int month = System.DateTime.Now.Month;
            int day = System.DateTime.Now.Day;
            // 23:59:59 on the current local day.
            m_CurDayEndTimeStamp = GameExtensions.GetTimeStamp(new DateTime(year, month , day , 23, 59, 59));
            SetDataDirty();
        }

        public void RefreshWeekEndTimeStamp()
        {
            int year = System.DateTime.Now.Year;
            int month = System.DateTime.Now.Month;
            int day = System.DateTime.Now.Day;
            DateTime temp = new DateTime(year, month, day, 23, 59, 59);

            // DayOfWeek counts Sunday as 0, so (7 - d) % 7 is the number of days until Sunday:
            // Wednesday (3) adds 4 and Sunday adds 0, which gives this week's Sunday at 23:59:59.
            DateTime time = temp.AddDays((7 - (int)System.DateTime.Now.DayOfWeek) % 7);

            m_CurWeekEndTimeStamp = GameExtensions.GetTimeStamp(time);
            SetDataDirty();
        }

        public void RefreshTicketTwoNextTimeStamp()
        {
            // Always 23 hours from now, not aligned to any day boundary.
            DateTime time = System.DateTime.Now.AddHours(23);
            m_TicketTwoNextTimeStamp = GameExtensions.GetTimeStamp(time);
            SetDataDirty();
        }

        public void HandleDateRefrash()
        {
            long fromEndDaySec = GameExtensions.GetLeftFromTimestamp(m_CurDayEndTimeStamp);
            // When GetLeftFromTimestamp reports no time left before the stored day end, the day
            // end moves to today's 23:59:59 and the lottery ticket state becomes RevealNow; that
            // change marks dirty only if the state differed.
            if (fromEndDaySec <= 0)
            {
                RefreshCurDayEndTimeStamp();
                //tricket lotto1
                DataClassHandler<GameData>.data.m_ItemContentDate.ChangeItemLotteryTicketState(ItemLotteryTicketState.RevealNow);
            }
        }
    }
}
