/*
 * Tests the game data held by DataClassHandler<GameData>. They cover saving on pause and quit and
 * reloading on restart, the dirty flag each data part raises, and the limits on tokens, cash and
 * free Christmas plays. They also cover the cooldown stamps, ResetData, and the account, record
 * and common parts built on their own. Tests that need the running game call Start first. The last
 * test runs the engine clock against AutoRecycleGameObject and the object pool.
 */
namespace Game.Tests;

public class DataTests : GameTest
{
    private static long Stamp(DateTime time) => long.Parse(GameExtensions.GetTimeStamp(time));

    [Fact]
    public void DataIsSavedOnPauseAndQuitAndItsPartsRecordChangesAfterLoading()
    {
        // A new game starts with 5000 tokens, so adding 10 gives 5010, and pausing must already
        // have written that to GameData.json.
        Start();
        Data.AddTokenCount(10);
        Engine.Pause(true);
        Assert.Contains("\"m_TokenCount\":5010", File.ReadAllText(Path.Combine(Application.persistentDataPath, "GameData.json")));
        // Only the quit inside Restart saves these 5 tokens, so the reload reads 5010 + 5 = 5015.
        Data.AddTokenCount(5);
        Restart();
        Assert.Equal(5015, Data.GetTokens());

        var recorder = PlayerInfoMgr.dataDirtyRecorder;
        Action[] changes =
        {
            () => Data.m_RecordDate.AddScratchNum(),
            () => Data.m_ItemContentDate.ChangeItemLotteryTicketState(ItemLotteryTicketState.RevealNow),
            () => Data.m_GameCommonDate.SetPlayerTicket50Sum(2),
            () => Data.m_RecoderTimeDate.RefreshTicketTwoNextTimeStamp(),
            () => Data.m_AccountData.AddStatement(FromType.Surprise, 1, 2),
        };
        // Each change runs right after a save has cleared the flag, so the flag turning true shows
        // that this change alone marked the data.
        foreach (var change in changes)
        {
            DataClassHandler<GameData>.Save();
            Assert.False(recorder.isDirty);
            change();
            Assert.True(recorder.isDirty);
        }

        // After a reload, each part's value must have been saved; the timestamp refresh has no
        // assertion here.
        Restart();
        Assert.Equal(1, Data.m_RecordDate.m_ScratchTotal);
        Assert.Equal((int)ItemLotteryTicketState.RevealNow, Data.m_ItemContentDate.m_ItemLotteryTicketState);
        Assert.Equal(2, Data.m_GameCommonDate.m_PlayerTicket50Sum);
        Assert.Single(Data.m_AccountData.m_Statement);
    }

    [Fact]
    public void TokensStopAtZeroWithNoTopAndCashStaysWithinZeroAndNinePointNine()
    {
        Start();
        // Taking 6000 from 5000 stops at 0 instead of going negative, and 900000000 is kept whole,
        // so no top is met up to that amount.
        Data.AddTokenCount(-6000);
        Assert.Equal(0, Data.GetTokens());
        Data.AddTokenCount(900000000);
        Assert.Equal(900000000, Data.GetTokens());

        // Cash below 0 stays at 0. 9.5 + 0.5 reads back as exactly 10, while 10 + 0.1 is brought
        // down to 9.9.
        Data.AddCashCount(-1);
        Assert.Equal(0, Data.GetCashs());
        Data.AddCashCount(9.5f);
        Data.AddCashCount(0.5f);
        Assert.Equal(10, Data.GetCashs());
        Data.AddCashCount(0.1f);
        Assert.Equal(9.9f, Data.GetCashs());
    }

    [Fact]
    public void FreeChristmasCountStaysWithinZeroAndThreeAndAlwaysTellsListeners()
    {
        Start();
        int sent = 0;
        EventSystem.S.Register(EventID.OnFreeChriGameCountChange, (key, args) => sent++);

        // +1 reaches 3, -2 from 3 gives 1, and -5 from 1 stops at 0; the listener is told on all
        // three calls, clamped or not.
        Data.AddFreeChriGameCount(1);
        Assert.Equal(3, Data.m_FreeChriGameCount);
        Data.AddFreeChriGameCount(-2);
        Assert.Equal(1, Data.m_FreeChriGameCount);
        Data.AddFreeChriGameCount(-5);
        Assert.Equal(0, Data.m_FreeChriGameCount);
        Assert.Equal(3, sent);
    }

    [Fact]
    public void LastPlayTimeKeepsOnlyANewerTimeAndCooldownsStartOnlyWhenNoneRuns()
    {
        Start();
        // "50" is older than the stored "100", so it is ignored.
        Data.SetLastPlayTime("100");
        Data.SetLastPlayTime("50");
        Assert.Equal("100", Data.lastPlayTimeString);

        // Each cooldown starts with its full time left; the 2-second slack covers the clock
        // ticking during the test.
        Data.RecordFreeVideoTime();
        Data.RecordFreeChriGameTime();
        Data.RecordFreeFlopCardTime();
        Data.RecordFreeDiceTime();
        Assert.InRange(Data.lastFreeVideoTime.GetLeftFromTimestamp(), Define.FREE_RECOVER_TIME - 2, Define.FREE_RECOVER_TIME);
        Assert.InRange(Data.lastChrimasGameTime.GetLeftFromTimestamp(), Define.FREE_CHRISTAMAS_GAME_TIME - 2, Define.FREE_CHRISTAMAS_GAME_TIME);
        Assert.InRange(Data.lastFlopCardTime.GetLeftFromTimestamp(), Define.FREE_FLOPCARD_TIME - 2, Define.FREE_FLOPCARD_TIME);

        // A stamp of 123 counts as a cooldown already running, so none of these calls replaces it.
        Data.lastFreeVideoTime = Data.lastChrimasGameTime = Data.lastFlopCardTime = Data.lastDiceTime = "123";
        Data.RecordFreeVideoTime();
        Data.RecordFreeChriGameTime();
        Data.RecordFreeFlopCardTime();
        Data.RecordFreeDiceTime();
        Assert.All(new[] { Data.lastFreeVideoTime, Data.lastChrimasGameTime, Data.lastFlopCardTime, Data.lastDiceTime }, t => Assert.Equal("123", t));
    }

    [Fact]
    public void ResetDataStartsAfresh()
    {
        Start();
        Data.AddTokenCount(100);
        Data.m_RecordDate.AddScratchNum();
        Data.m_FreeDiceCount = 0;

        // ResetData must bring back the starting values: 5000 tokens, a scratch total of 0, 3 free
        // dice, and a filled scratch area.
        Data.ResetData();

        Assert.Equal(5000, Data.GetTokens());
        Assert.Equal(0, Data.m_RecordDate.m_ScratchTotal);
        Assert.Equal(3, Data.m_FreeDiceCount);
        Assert.NotEmpty(Data.m_ItemContentDate.GetListItemContent(ItemAreaType.ScratchArea));
    }

    [Fact]
    public void StatementsGetIdsInOrderWithTheDaysDate()
    {
        // Statement ids count up from 0 in the order added. The date is today's in yyyy-MM-dd, and
        // cash and token are stored as given, a negative token included.
        var account = new AccountDate();
        account.AddStatement(FromType.Surprise, 0.5f, -2000);
        account.AddStatement(FromType.Surprise, 0, 10);
        account.AddStatement(FromType.Surprise, 1, 0);

        Assert.Equal(new[] { 0, 1, 2 }, account.m_Statement.Select(s => s.id));
        var first = account.m_Statement[0];
        Assert.Equal((DateTime.Now.ToString("yyyy-MM-dd"), FromType.Surprise, 0.5f, -2000), (first.time, first.type, first.cash, first.token));
    }

    [Fact]
    public void RecordCountsTheDayAndKeepsTheTotal()
    {
        var record = new RecordDate();
        int sent = 0;
        EventSystem.S.Register(EventID.OnScratchSumChange, (key, args) => sent++);
        // Each scratch raises both the total and today's count and sends OnScratchSumChange once,
        // so two scratches give (2, 2, 2).
        record.AddScratchNum();
        record.AddScratchNum();
        Assert.Equal((2, 2, 2), (record.m_ScratchTotal, record.m_ScratchToday, sent));
        // RefreshUnLockScratchSum copies the current total into m_LastUnLockScratchSum.
        record.RefreshUnLockScratchSum();
        Assert.Equal(2, record.m_LastUnLockScratchSum);
        record.m_WheelToday = record.m_CatchToday = record.m_FlopCardToday = record.m_DiceToday = 4;

        // The daily reset zeroes every daily counter and the last unlock sum, keeps the total, and
        // leaves m_RankName somewhere in 0 to 4.
        record.ResetDailyDate();

        Assert.Equal(2, record.m_ScratchTotal);
        Assert.All(new[] { record.m_ScratchToday, record.m_WheelToday, record.m_CatchToday, record.m_FlopCardToday, record.m_DiceToday, record.m_LastUnLockScratchSum }, n => Assert.Equal(0, n));
        Assert.InRange(record.m_RankName, 0, 4);
    }

    [Fact]
    public void CommonDataStartsWithEmptyTicketsAndCopiesSixNumbers()
    {
        var common = new GameCommonDate();
        // Empty data means six -1 values in both ticket arrays.
        common.InitWithEmptyData();
        Assert.Equal(Enumerable.Repeat(-1, 6), common.m_WinLotteryTicketValue);
        Assert.Equal(Enumerable.Repeat(-1, 6), common.m_YourLotteryTicketValue);

        // Only the first six numbers are kept, so the seventh value, 7, is dropped.
        common.SetWinLotteryTicket(new[] { 1, 2, 3, 4, 5, 6, 7 });
        common.SetYourLotteryTicket(new[] { 6, 5, 4, 3, 2, 1 });
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, common.m_WinLotteryTicketValue);
        Assert.Equal(new[] { 6, 5, 4, 3, 2, 1 }, common.m_YourLotteryTicketValue);

        common.SetPlayerTicket50Sum(3);
        common.SetPlayerTicket100Sum(4);
        // ItemCommonType.CommonType is stored as the int 0.
        common.ChangeItemCommonType(ItemCommonType.CommonType);
        Assert.Equal((3, 4, 0), (common.m_PlayerTicket50Sum, common.m_PlayerTicket100Sum, common.m_ItemCommonType));
    }

    [Fact]
    public void AutoRecycleSendsItsObjectToThePoolAfterItsDelayRestartedBySettingIt()
    {
        Start();
        var go = new GameObject("ItemCommon");
        var recycle = go.AddComponent<AutoRecycleGameObject>();
        // The delay is set 0.5 s after creation. The object is still active 0.9 s after the set
        // and gone after 1.1 s, so the 1 s delay counts from the set, not from creation.
        Engine.RunSeconds(0.5f);
        recycle.delayTime = 1;
        Engine.RunSeconds(0.9f);
        Assert.True(go.activeSelf);
        Engine.RunSeconds(0.2f);
        Assert.False(go.activeSelf);
        // The pool hands back this same object for its name.
        Assert.Same(go, TMonoSingleton<GameObjectPoolMgr>.S.Allocate("ItemCommon"));

        // With the component disabled, the object taken from the pool stays active for 2 s.
        recycle.enabled = false;
        Engine.RunSeconds(2f);
        Assert.True(go.activeSelf);
    }
}
