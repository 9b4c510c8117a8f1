using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// The start: registers the panels, runs the daily and item refreshes on the saved data, opens
    /// the main screen, gives free plays back after their cooldown and saves on pause and quit.
    /// </summary>
    public class GameplayMgr : TMonoSingleton<GameplayMgr>
    {
        public bool m_IsOrganic = false;
        public bool isShowLogin = false;

        private ResLoader m_ResLoader;

        public ResLoader ResLoader
        {
            get
            {
                if (m_ResLoader == null)
                {
                    m_ResLoader = ResLoader.Allocate();
                }
                return m_ResLoader;
            }
        }

        private void Start()
        {
            UIMgr.S.RegisterPanel(UIID.GamingPanel, "GamingPanel");
            UIMgr.S.RegisterPanel(UIID.DiceStartPopPanel, "DiceStartPopPanel");
            UIMgr.S.RegisterPanel(UIID.DiceGame, "DicePanel");
            UIMgr.S.RegisterPanel(UIID.FlopStartPopPanel, "FlopStartPopPanel");
            UIMgr.S.RegisterPanel(UIID.FlopGamePanel, "FlopGamePanel");
            UIMgr.S.RegisterPanel(UIID.FlopCard, "FlopVideoPopPanel");
            UIMgr.S.RegisterPanel(UIID.FreeTokensPanel, "FreeTokensPanel");
            UIMgr.S.RegisterPanel(UIID.GameSettingPanel, "GameSettingPanel");

            GameData data = DataClassHandler<GameData>.data;
            // A new day: the day's counts start afresh and the play day moves on.
            if (data.m_RecoderTimeDate.m_CurDayEndTimeStamp.GetLeftFromTimestamp() <= 0)
            {
                data.ResetDailyData();
                data.m_PlayDayCount++;
                data.SetDataDirty();
                data.m_RecoderTimeDate.HandleDateRefrash();
            }
            if (data.m_RecoderTimeDate.ItemTimeIsRefresh())
            {
                data.m_ItemContentDate.RefreshItemContentInfo();
            }

            UIMgr.S.OpenPanel(UIID.GamingPanel);
        }

        private void Update()
        {
            GameData data = DataClassHandler<GameData>.data;
            RecoverFreeCount(ref data.lastDiceTime, ref data.m_FreeDiceCount, Define.MAX_FREE_DICE_GAME);
            RecoverFreeCount(ref data.lastFlopCardTime, ref data.m_FreeFlopCardCount, Define.MAX_FREE_FLOPCARD_GAME);
        }

        // "0" means no cooldown runs; once one has passed, the free plays are full again.
        private void RecoverFreeCount(ref string cooldownEnd, ref int freeCount, int maxCount)
        {
            if (cooldownEnd != "0" && cooldownEnd.GetLeftFromTimestamp() <= 0)
            {
                freeCount = maxCount;
                cooldownEnd = "0";
                DataClassHandler<GameData>.data.SetDataDirty();
            }
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                DataClassHandler<GameData>.Save();
            }
        }

        private void OnApplicationQuit()
        {
            DataClassHandler<GameData>.Save();
        }
    }
}
