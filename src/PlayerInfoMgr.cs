using Qarth;

namespace SydaTia.Game
{
    public static class PlayerInfoMgr
    {
        public static DataDirtyRecorder dataDirtyRecorder = new DataDirtyRecorder();

        private static GameData data => DataClassHandler<GameData>.data;

        /// <summary>
        /// A spend larger than the balance changes nothing, opens the free-tokens screen and
        /// returns false.
        /// </summary>
        public static bool AddTokens(int count)
        {
            if (data.GetTokens() + count < 0)
            {
                UIMgr.S.OpenPanel(UIID.FreeTokensPanel);
                return false;
            }
            data.AddTokenCount(count);
            return true;
        }

        public static void AddCash(float count)
        {
            data.AddCashCount(count);
        }

        public static void AddStatement(FromType type, float cash, int token)
        {
            data.m_AccountData.AddStatement(type, cash, token);
        }

        /// <summary>The play day's rate from the Asdt table, 1 for a day it has no row for.</summary>
        public static float GetTokenRate()
        {
            TDAsdt row = TDAsdtTable.GetData(data.m_PlayDayCount);
            return row == null ? 1 : row.tokenRate;
        }

        /// <summary>Rounds down to a whole ten.</summary>
        public static int SyncToken(int token)
        {
            return token / 10 * 10;
        }
    }
}
