/*
 * Collects game-wide constants: free-play limits and recovery intervals, play costs, item refresh
 * hours, save keys, sprite names and ad placement names. The refresh hours and interval drive
 * RecoderTimeDate's item refresh slots. The free limits seed and clamp GameData's counts. The
 * recovery times set GameData's next-free timestamps through GameExtensions.GetTimeStampAfterSec.
 */
using UnityEngine;
using SydaTia.Game;
using Qarth;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace SydaTia.Game
{
	public class Define
	{
        /// <summary>
        /// Hours of the day for item refreshes, passed to the DateTime constructor as hours, so
        /// each entry must be 0 to 23 and the list ascending. ResetItemFreshTime treats the first
        /// and last entries as the day's bounds and each consecutive pair as one slot.
        /// </summary>
        public static readonly int[] ITEM_REFRESH_CURDAY_TIME = { 4, 12, 20 };

        public const int MAX_FREESPIN = 3;
        public const int MAX_FREE_CHRISTAMAS_GAME = 3;
        public const int MAX_FREE_FLOPCARD_GAME = 3;
        public const int MAX_FREE_DICE_GAME = 3;
        /// <summary>
        /// Passed as the seconds argument of GetTimeStampAfterSec by GameData.RecordFreeVideoTime;
        /// the three game times below are used the same way by their matching Record methods.
        /// </summary>
        public const int FREE_RECOVER_TIME = 600;
        public const int FREE_CHRISTAMAS_GAME_TIME = 1200;
        public const int FREE_FLOPCARD_TIME = 1800;
        public const int FREE_DICE_TIME = 1800;
        public const int SPIN_COST = 2000;
        public const int CATCH_GAME_COST = 1500;
        public const int FLOP_GAME_COST = 2000;
        public const int DICE_GAME_COST = 2000;
        public const int FREE_TOKEN = 1000;
        /// <summary>
        /// Hours between item refreshes: ItemTimeIsRefresh multiplies it by 3600 (8 gives 28800
        /// seconds), and ResetItemFreshTime passes it to AddHours.
        /// </summary>
        public const int ITEM_REFRESH_INTERVAL_TIME = 8;

        public const string START_GAME = "StartGaming";
        
        public const string BONUS_CLICKED = "ClickBonus";

        public const string UPGRADE_ALWAYS_AD = "UpgradeAlwaysAD";
        public const string UPGRADE_NO_ADPOPUP_SAVEKEY = "UpgradeNoAdPopUp3365123";

        public const string QUALITY_SAVEKEY = "Quailty123123";

        public const string SAVEKEY_SHOWPLAYTIP = "atstip";

        public const string AUDIO_EFFECT_CLICK = "effect_click";

        //图片名------------------
        public const string ITEM_BANNER_BIG = "ItemBannerBig";
        /// <summary>
        /// Together with ITEM_BANNER_BIG above, these fifteen strings each spell the name of one
        /// ItemShowStyle member.
        /// </summary>
        public const string ITEM_BANNER_SMALL = "ItemBannerSmall";
        public const string ITEM_FREETOKEN = "ItemFreeToken";
        public const string ITEM_LOTTERY_TICKET = "ItemLotteryTicket";
        public const string ITEM_TICKET_ONE = "ItemTicketOne";
        public const string ITEM_TICKET_TWO = "ItemTicketTwo";
        public const string ITEM_EVERYDAY = "ItemEveryDay";
        public const string ITEM_GRAND_TOTAL = "ItemGrandTotal";
        public const string ITEM_SPREAD = "ItemSpread";
        public const string ITEM_LUCKYSPIN = "ItemLuckySpin";
        public const string ITEM_AD_BIG = "ItemAdBig";
        public const string ITEM_AD_SHOW_CD = "ItemAdShowCD";
        public const string ITEM_COMMON = "ItemCommon";
        public const string ITEM_FlopCard = "ItemFlopCard";
        public const string ITEM_DICE = "ItemDice";

        public const string SINGLR_TABLE = "SingleTable";
        public const string IMAGE_REDEEM_BG = "ui-redeem-bg";
        public const string IMAGE_REDEEM_BUTTON = "ui-redeem-bottun";

        public const string AD_PLACEMENT_REWARD = "Reward";
        public const string AD_PLACEMENT_INTER = "Inter";
        public const string AD_PLACEMENT_OFFERWALL = "OfferWall";
		
	}

}
