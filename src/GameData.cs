/*
 * Holds the saved player state: cash, tokens, free-play counts and their timestamps, plus five
 * sub-objects for item layout, common settings, statistics, time stamps and account statements.
 * InitWithEmptyData sets first-run defaults and builds the sub-objects. OnDataLoadFinish gives the
 * shared PlayerInfoMgr.dataDirtyRecorder to each loaded sub-object. The Add methods clamp values
 * before marking dirty. ItemAreaType and ItemCotentInfo describe where items sit and how they are
 * shown.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public enum ItemAreaType
    {
        ScratchArea = 1,
        SmallGameArea,
        LottoArea,
        LuckySpinArea,
        ColSum15,
        /// <summary>
        /// AreaSumMax equals LuckySpinArea (4), not ColSum15, so code that sizes area lists by it
        /// creates four lists, indexed by area value minus 1.
        /// </summary>
        AreaSumMax = LuckySpinArea,     //Area的最大数量
    }

    /// <summary>
    /// A struct, so an entry read from a list is a copy; changes must go through removal or
    /// replacement in the list, not through edits to the copy.
    /// </summary>
    public struct ItemCotentInfo
    {
        public int ItemId;
        public byte m_byteShowStyle;
        public ItemCotentInfo(int id, byte byteShowStyle)
        {
            ItemId = id;
            m_byteShowStyle = byteShowStyle;
        }
    }

    public class GameData : IDataClass
    {
        public double m_CashCount;
        public int m_TokenCount;
        public string lastPlayTimeString;
        public string lastFreeVideoTime;
        public int m_FreeVideoCount;
        public int m_PlayDayCount;
        public int m_RecordDayNum = 0;
        public int m_RecordIsFackNum;
        public bool m_IsFakeUser ;

        public int m_FreeChriGameCount;
        public string lastChrimasGameTime;

        public int m_FreeFlopCardCount;
        public int m_FreeDiceCount;

        public string lastFlopCardTime;
        public string lastDiceTime;

        private int m_SpendTockenSum = 3000;
        
        public ItemContentDate m_ItemContentDate;   
        public GameCommonDate m_GameCommonDate;     //通用信息
        public RecordDate m_RecordDate;             //统计选项
        public RecoderTimeDate m_RecoderTimeDate;   //时间戳信息
        public AccountDate m_AccountData;           //兑奖数据

        public GameData()
        {
            // The constructor registers only this top-level object; the sub-objects get the same
            // recorder in OnDataLoadFinish.
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

        public override void InitWithEmptyData()
        {
            Log.w("InitWithEmptyData");
            // "0" marks no pending timestamp: SetLastPlayTime parses it as 0, and the
            // Record...Time methods write only while the value is "0".
            lastPlayTimeString = "0";
            lastFreeVideoTime = "0";
            m_FreeVideoCount = 3;
            m_FreeChriGameCount = Define.MAX_FREE_CHRISTAMAS_GAME;
            lastChrimasGameTime = "0";
            lastFlopCardTime = "0";
            lastDiceTime = "0";
            m_FreeFlopCardCount = Define.MAX_FREE_FLOPCARD_GAME;
            m_FreeDiceCount = Define.MAX_FREE_DICE_GAME;
            m_CashCount = 0;
            // A new player starts with 5000 tokens, no cash and three of each free play.
            m_TokenCount = 5000;
            m_PlayDayCount = 0;
            m_RecordDayNum = 0;
            m_RecordIsFackNum = 0;
            m_IsFakeUser = false;

            // RecordDate and AccountDate are created without an init call; the other three fill
            // their own defaults.
            m_RecordDate = new RecordDate();
            m_ItemContentDate = new ItemContentDate();
            m_ItemContentDate.InitWithEmptyData();
            m_GameCommonDate = new GameCommonDate();
            m_GameCommonDate.InitWithEmptyData();
            m_RecoderTimeDate = new RecoderTimeDate();
            m_RecoderTimeDate.InitWithEmptyData();
            m_AccountData = new AccountDate();
        }

        public override void OnDataLoadFinish()
        {
            // Each of the five sub-objects is given the same shared recorder as this object.
            m_RecordDate.SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
            m_ItemContentDate.SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
            m_GameCommonDate.SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
            m_RecoderTimeDate.SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
            m_AccountData.SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

        public void ResetData()
        {
            // Clears the dirty state on four sub-objects; InitWithEmptyData then replaces all five
            // with fresh instances.
            m_RecordDate.ResetDataDirty();
            m_ItemContentDate.ResetDataDirty();
            m_GameCommonDate.ResetDataDirty();
            m_RecoderTimeDate.ResetDataDirty();
            InitWithEmptyData();
        }

        public float GetCashs()
        {
            return (float)m_CashCount;
        }
        public int GetTokens()
        {
            return m_TokenCount;
        }
        public void AddCashCount(float count)
        {
            // Every call vibrates the handheld device, even when the amount is zero or negative.
            Handheld.Vibrate();
            m_CashCount += count;

            // A result below 0 becomes 0, a result above 10 becomes 9.9, and exactly 10 is kept;
            // for example, 9.5 + 1 = 10.5 is stored as 9.9.
            if (m_CashCount < 0)
            {
                m_CashCount = 0;
            }
            else if (m_CashCount > 10)
            {
                m_CashCount = 9.9;
            }
            SetDataDirty();
        }
        public void AddTokenCount(int count)
        {
            m_TokenCount += count;
            // Clamped only from below: 1500 tokens minus DICE_GAME_COST (2000) leaves 0.
            if (m_TokenCount < 0)
            {
                m_TokenCount = 0;
            }
            SetDataDirty();
        }

        public void AddFreeChriGameCount(int changeSum)
        {
            // Clamped to the range 0 to MAX_FREE_CHRISTAMAS_GAME (3); OnFreeChriGameCountChange is
            // sent on every call, even when the value does not change.
            m_FreeChriGameCount += changeSum;
            if (m_FreeChriGameCount < 0)
            {
                m_FreeChriGameCount = 0;
            }
            else if (m_FreeChriGameCount > Define.MAX_FREE_CHRISTAMAS_GAME)
            {
                m_FreeChriGameCount = Define.MAX_FREE_CHRISTAMAS_GAME;
            }
            TSingleton<EventSystem>.S.Send(EventID.OnFreeChriGameCountChange);
            SetDataDirty();
        }

        public void SetLastPlayTime(string time)
        {
            // Both strings are parsed with long.Parse, so non-numeric text throws FormatException;
            // only a strictly larger time replaces the stored one.
            if (long.Parse(time) > long.Parse(lastPlayTimeString))
            {
                lastPlayTimeString = time;
                SetDataDirty();
            }
        }

        public void RecordFreeVideoTime()
        {
            // Writes only while no stamp is pending ("0"), so repeated calls keep the first
            // deadline; the stored value is what GetTimeStampAfterSec returns for the current
            // stamp and FREE_RECOVER_TIME (600).
            if (lastFreeVideoTime == "0")
            {
                lastFreeVideoTime = GameExtensions.GetTimeStampAfterSec(GameExtensions.GetTimeStamp(), Define.FREE_RECOVER_TIME);
            }
        }
        public void RecordFreeChriGameTime()
        {
            // Same pattern, using FREE_CHRISTAMAS_GAME_TIME (1200).
            if (lastChrimasGameTime == "0")
            {
                lastChrimasGameTime = GameExtensions.GetTimeStampAfterSec(GameExtensions.GetTimeStamp(), Define.FREE_CHRISTAMAS_GAME_TIME);
            }
        }

        public void RecordFreeFlopCardTime()
        {
            // Same pattern, using FREE_FLOPCARD_TIME (1800).
            if (lastFlopCardTime == "0")
            {
                lastFlopCardTime = GameExtensions.GetTimeStampAfterSec(GameExtensions.GetTimeStamp(), Define.FREE_FLOPCARD_TIME);
            }
        }

        public void RecordFreeDiceTime()
        {
            // Same pattern, using FREE_DICE_TIME (1800).
            if (lastDiceTime == "0")
            {
                lastDiceTime = GameExtensions.GetTimeStampAfterSec(GameExtensions.GetTimeStamp(), Define.FREE_DICE_TIME);
            }
        }

        public void ResetDailyData()
        {
            // Delegates to RecordDate.ResetDailyDate; no field of this class is touched.
            m_RecordDate.ResetDailyDate();
        }
    }
}
