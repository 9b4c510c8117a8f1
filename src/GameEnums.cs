/*
 * Declares the ids the game passes between its classes: UIID values name panels that GameplayMgr
 * registers and UIMgr opens, EventID values are event keys, the small enums tag reward sources,
 * pop-ups and item states, and StatementInfo is one row of the account statement.
 */
namespace SydaTia.Game
{
    public enum UIID
    {
        GamingPanel,
        DiceStartPopPanel,
        /// <summary>
        /// Registered in GameplayMgr.Start under the prefab name DicePanel, not under its own name.
        /// </summary>
        DiceGame,
        FlopStartPopPanel,
        FlopGamePanel,
        /// <summary>
        /// Registered in GameplayMgr.Start under the prefab name FlopVideoPopPanel.
        /// </summary>
        FlopCard,
        FreeTokensPanel,
        GameSettingPanel,

        // Panels that this program does not hold.
        WaittingPanel,
        LevelTable,
        AccountPanel,
        SigninPanel,
        GoPopUpPanel,
        TodaySignRewardPanel,
        GoRatePopUpPanel,
        ChanceChest,
        GetCoinTxt,
        GetRewardTip,
        ScratchBottomPanel,
        InvitePopPanel,
    }

    public enum EventID
    {
        OnScratchSumChange,
        OnFreeChriGameCountChange,
        OnCenterItemChange,
    }

    public enum FromType
    {
        Surprise,
    }

    public enum PopType
    {
        Reward,
    }

    public enum ItemCommonType
    {
        CommonType,
    }

    public enum ItemLotteryTicketState
    {
        InvalidState,
        RevealNow,
    }

    public enum ItemTicketState
    {
        InvalidState,
    }

    /// <summary>One entry of the account statement.</summary>
    public class StatementInfo
    {
        public int id;
        public string time;
        public FromType type;
        public float cash;
        public int token;
    }
}
