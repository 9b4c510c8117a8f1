/*
 * Tests the item-content and timer data behind the main screen's four areas: scratch, small game,
 * lotto and lucky spin. Most tests call Start first. They then either build a fresh
 * ItemContentDate through NewContent or use the live Data copy when the screen must follow. Areas
 * are read by ItemAreaType, but RemoveItemFromContent and AddItemTicketLotto2Content take a plain
 * index: 0 is scratch, 1 small game and 2 lotto. The RecoderTimeDate tests compute their expected
 * stamps from the local clock.
 */
namespace Game.Tests;

public class ItemContentTests : GameTest
{
    private static ItemContentDate NewContent()
    {
        var content = new ItemContentDate();
        content.InitWithEmptyData();
        return content;
    }

    private static List<ItemShowStyle> Styles(ItemContentDate content, ItemAreaType area)
    {
        // Turns each item's stored style byte back into an ItemShowStyle, so a whole area can be
        // compared in order as a list of styles.
        return content.GetListItemContent(area).Select(i => (ItemShowStyle)i.m_byteShowStyle).ToList();
    }

    [Fact]
    public void FreshContentFillsTheFourAreasWithDistinctIds()
    {
        Start();
        var content = NewContent();

        // The random fill places 20 to 24 big banners first, then 4 or 5 big ads, then one spread
        // tile and one ticket-one tile. With 22 banners and 4 ads, for example, the area holds 28
        // items.
        var scratch = Styles(content, ItemAreaType.ScratchArea);
        int banners = scratch.Count(s => s == ItemShowStyle.ItemBannerBig);
        int ads = scratch.Count(s => s == ItemShowStyle.ItemAdBig);
        Assert.InRange(banners, 20, 24);
        Assert.InRange(ads, 4, 5);
        Assert.Equal(Enumerable.Repeat(ItemShowStyle.ItemBannerBig, banners).Concat(Enumerable.Repeat(ItemShowStyle.ItemAdBig, ads))
            .Concat(new[] { ItemShowStyle.ItemSpread, ItemShowStyle.ItemTicketOne }), scratch);
        Assert.Equal(new[] { ItemShowStyle.ItemFlopCard, ItemShowStyle.ItemCommon, ItemShowStyle.ItemDice }, Styles(content, ItemAreaType.SmallGameArea));
        Assert.Equal(new[] { ItemShowStyle.ItemLotteryTicket }, Styles(content, ItemAreaType.LottoArea));
        Assert.Equal(new[] { ItemShowStyle.ItemLuckySpin }, Styles(content, ItemAreaType.LuckySpinArea));
        // Flattening every area checks that ids are unique across areas and not only within one.
        // It also checks that each stored style matches its id's row in the scratch table.
        var all = content.GetListItemContent().SelectMany(a => a).ToList();
        Assert.Equal(all.Count, all.Select(i => i.ItemId).Distinct().Count());
        Assert.All(all, i => Assert.Equal(TDItemScratchTable.GetData(i.ItemId).showStyle, i.m_byteShowStyle));
        // Only the banners count as usable scratch cards, so the sum equals the banner count
        // rather than the area size.
        Assert.Equal(banners, content.GetCurCanUseScratchSum());
    }

    [Fact]
    public void RefreshKeepsTheIdsStillShownAndNeverShowsOneTwice()
    {
        Start();
        // Twenty fixed seeds give twenty different random fills, so the order and uniqueness rules
        // are checked beyond a single draw.
        for (int seed = 0; seed < 20; seed++)
        {
            UnityEngine.Random.InitState(seed);
            var content = NewContent();
            var before = Ids(content, ItemAreaType.ScratchArea);
            var banners = before.Where(id => TDItemScratchTable.GetData(id).showStyle == (int)ItemShowStyle.ItemBannerBig).ToList();
            content.RemoveItemFromContent(0, banners[0]);

            content.RefreshItemContentInfo();

            var after = Ids(content, ItemAreaType.ScratchArea);
            var newBanners = after.Where(id => TDItemScratchTable.GetData(id).showStyle == (int)ItemShowStyle.ItemBannerBig).ToList();
            // The banners that remain after the first is removed keep their order at the head of
            // the refreshed banners. With banners a, b, c and a removed, the new banner list must
            // begin b, c. Take trims both sides when the refresh yields fewer banners.
            Assert.Equal(banners.Skip(1).Take(newBanners.Count), newBanners.Take(banners.Count - 1));
            Assert.Equal(after.Count, after.Distinct().Count());
        }
    }

    [Fact]
    public void RemovingAndClearingTakeOutOnlyTheirItems()
    {
        Start();
        var content = NewContent();
        var game = Ids(content, ItemAreaType.SmallGameArea);
        content.RemoveItemFromContent(1, game[1]);
        Assert.Equal(new[] { game[0], game[2] }, Ids(content, ItemAreaType.SmallGameArea));

        content.AddItemTicketLotto2Content(0, 900, (byte)ItemShowStyle.ItemTicketTwo);
        content.AddItemTicketLotto2Content(2, 901, (byte)ItemShowStyle.ItemFreeToken);
        int scratch = Ids(content, ItemAreaType.ScratchArea).Count;
        // Clearing takes ticket tiles out of every area. The scratch area loses only the 900
        // ticket added to it, and the 901 free token is gone from lotto.
        content.ClearTicketItemFromLst();
        Assert.Equal(scratch - 1, Ids(content, ItemAreaType.ScratchArea).Count);
        Assert.DoesNotContain(900, Ids(content, ItemAreaType.ScratchArea));
        Assert.DoesNotContain(901, Ids(content, ItemAreaType.LottoArea));
    }

    [Fact]
    public void TicketsGoOnTopOfTheScratchAreaAndAtTheEndElsewhereAndARepeatIsRefused()
    {
        Start();
        var content = NewContent();
        // The return value is where the ticket went in: index 0, on top of scratch, or index 3,
        // after the three small game tiles.
        Assert.Equal(0, content.AddItemTicketLotto2Content(0, 900, (byte)ItemShowStyle.ItemTicketTwo));
        Assert.Equal(900, Ids(content, ItemAreaType.ScratchArea)[0]);
        Assert.Equal(3, content.AddItemTicketLotto2Content(1, 901, (byte)ItemShowStyle.ItemTicketTwo));
        Assert.Equal(901, Ids(content, ItemAreaType.SmallGameArea).Last());

        // Adding 901 a second time returns 0 and leaves four tiles, so a repeated id is refused
        // rather than stacked.
        Assert.Equal(0, content.AddItemTicketLotto2Content(1, 901, (byte)ItemShowStyle.ItemTicketTwo));
        Assert.Equal(4, Ids(content, ItemAreaType.SmallGameArea).Count);
    }

    [Fact]
    public void TicketStatesChangeAndMarkTheDataOnlyWhenTheyDiffer()
    {
        // No Start here: a bare content with a recorder attached isolates the dirty marking.
        // Setting InvalidState leaves the recorder clean because a new content already holds that
        // state. RevealNow differs, so it is stored and marked.
        var recorder = new DataDirtyRecorder();
        var content = new ItemContentDate();
        content.SetDirtyRecorder(recorder);

        content.ChangeItemLotteryTicketState(ItemLotteryTicketState.InvalidState);
        Assert.False(recorder.isDirty);
        content.ChangeItemLotteryTicketState(ItemLotteryTicketState.RevealNow);
        Assert.True(recorder.isDirty);
        Assert.Equal((int)ItemLotteryTicketState.RevealNow, content.m_ItemLotteryTicketState);
    }

    [Fact]
    public void AdCooldownTileComesOnceNoAdTileIsLeftAndJoinsTheListOnScreen()
    {
        Start();
        // The live Data content is used so that the added tile also reaches the scratch list on
        // screen. While any big ad tile remains, HandleCreatAdCd adds nothing.
        var content = Data.m_ItemContentDate;
        int count = Ids(content, ItemAreaType.ScratchArea).Count;
        content.HandleCreatAdCd();
        Assert.Equal(count, Ids(content, ItemAreaType.ScratchArea).Count);

        // ToList copies the ads first. The area list is live, and removing from a List while
        // enumerating it throws.
        foreach (var ad in content.GetListItemContent(ItemAreaType.ScratchArea).Where(i => i.m_byteShowStyle == (int)ItemShowStyle.ItemAdBig).ToList())
        {
            content.RemoveItemFromContent(0, ad.ItemId);
        }
        content.HandleCreatAdCd();

        // With no ad left, one cooldown tile is appended at the end of both the data area and
        // Layout2.
        var last = content.GetListItemContent(ItemAreaType.ScratchArea).Last();
        Assert.Equal((byte)ItemShowStyle.ItemAdShowCD, last.m_byteShowStyle);
        Assert.Equal("ItemAdShowCD", Tiles("Layout2").Last().name);
    }

    [Fact]
    public void MissingFlopCardIsPutBeforeTheLastGameTile()
    {
        Start();
        var content = NewContent();
        var game = Ids(content, ItemAreaType.SmallGameArea);
        // While the flop card is present, nothing moves. Once it is removed from flop, common,
        // dice, it is put back before the last tile, giving common, flop, dice. An emptied area
        // stays empty.
        content.Handle11FlopCardInit();
        Assert.Equal(game, Ids(content, ItemAreaType.SmallGameArea));

        content.RemoveItemFromContent(1, game[0]);
        content.Handle11FlopCardInit();
        Assert.Equal(new[] { ItemShowStyle.ItemCommon, ItemShowStyle.ItemFlopCard, ItemShowStyle.ItemDice }, Styles(content, ItemAreaType.SmallGameArea));

        content.GetListItemContent(ItemAreaType.SmallGameArea).Clear();
        content.Handle11FlopCardInit();
        Assert.Empty(content.GetListItemContent(ItemAreaType.SmallGameArea));
    }

    [Fact]
    public void DayWeekAndTicketTimesAreSetFromNow()
    {
        var times = new RecoderTimeDate();
        times.InitWithEmptyData();
        var today = DateTime.Today;

        // The day ends at 23:59:59 today, and the week at 23:59:59 on the coming Sunday, at most
        // seven days away. The second ticket is due about 23 hours on, with two seconds of slack
        // for time passing during the test.
        Assert.Equal(GameExtensions.GetTimeStamp(today.Add(new TimeSpan(23, 59, 59))), times.m_CurDayEndTimeStamp);
        var weekEnd = DateTimeOffset.FromUnixTimeSeconds(long.Parse(times.m_CurWeekEndTimeStamp)).LocalDateTime;
        Assert.Equal((DayOfWeek.Sunday, new TimeSpan(23, 59, 59)), (weekEnd.DayOfWeek, weekEnd.TimeOfDay));
        Assert.InRange((weekEnd - today).TotalDays, 0, 7);
        Assert.InRange(times.m_TicketTwoNextTimeStamp.GetLeftFromTimestamp(), 23 * 3600 - 2, 23 * 3600);
    }

    [Fact]
    public void ItemRefreshTimeIsTheLastRefreshHourAndRefreshComesEightHoursOn()
    {
        var times = new RecoderTimeDate();
        times.ResetItemFreshTime();
        var now = DateTime.Now;
        var d = now.Date;
        // Refresh hours are 4, 12 and 20, and the expected stamp is the latest one already passed.
        // At 13:00 it is 12:00 today, and at 22:00 it is 20:00 today. At 02:00 it is 20:00
        // yesterday, written as midnight minus four hours.
        var expected = now.Hour < 4 ? d.AddHours(4 - 8) : now.Hour >= 20 ? d.AddHours(20) : now.Hour >= 12 ? d.AddHours(12) : d.AddHours(4);
        Assert.Equal(GameExtensions.GetTimeStamp(expected), times.m_LastRefreshItemTime);

        // A stamp 100 seconds back, or eight hours less two seconds back, is not yet due. Exactly
        // eight hours back is due, and a due check resets the stamp to the current refresh hour. A
        // stamp in the future also counts as due.
        times.m_LastRefreshItemTime = StampIn(-100);
        Assert.False(times.ItemTimeIsRefresh());
        times.m_LastRefreshItemTime = StampIn(-8 * 3600 + 2);
        Assert.False(times.ItemTimeIsRefresh());
        times.m_LastRefreshItemTime = StampIn(-8 * 3600);
        Assert.True(times.ItemTimeIsRefresh());
        Assert.Equal(GameExtensions.GetTimeStamp(expected), times.m_LastRefreshItemTime);
        times.m_LastRefreshItemTime = StampIn(100);
        Assert.True(times.ItemTimeIsRefresh());
    }

    [Fact]
    public void DateRefreshAfterTheDaysEndMovesItAndRevealsTheLotteryTicket()
    {
        Start();
        var times = Data.m_RecoderTimeDate;
        // With ten seconds still before the day's end, nothing happens and the ticket stays
        // invalid. At the end itself, the day end moves to tonight's 23:59:59 and the lottery
        // ticket turns to RevealNow.
        times.m_CurDayEndTimeStamp = StampIn(10);
        times.HandleDateRefrash();
        Assert.Equal((int)ItemLotteryTicketState.InvalidState, Data.m_ItemContentDate.m_ItemLotteryTicketState);

        times.m_CurDayEndTimeStamp = StampIn(0);
        times.HandleDateRefrash();
        Assert.Equal(GameExtensions.GetTimeStamp(DateTime.Today.Add(new TimeSpan(23, 59, 59))), times.m_CurDayEndTimeStamp);
        Assert.Equal((int)ItemLotteryTicketState.RevealNow, Data.m_ItemContentDate.m_ItemLotteryTicketState);
    }

    [Fact]
    public void StartOnANewDayResetsTheDayAndRefreshesItemsWhenTheirTimeHasCome()
    {
        Start();
        Data.m_RecordDate.AddScratchNum();
        // The day end is moved into the past and the dice tile is removed before Restart. The next
        // start therefore sees a new day, but items whose refresh is not yet due.
        Data.m_RecoderTimeDate.m_CurDayEndTimeStamp = StampIn(-10);
        var dice = Data.m_ItemContentDate.GetListItemContent(ItemAreaType.SmallGameArea)[2];
        Data.m_ItemContentDate.RemoveItemFromContent(1, dice.ItemId);
        Restart();

        // A new day clears today's scratch count, keeps the total and counts one play day. Only
        // two game tiles remain because the refresh stamp was not eight hours old.
        Assert.Equal((0, 1, 1), (Data.m_RecordDate.m_ScratchToday, Data.m_RecordDate.m_ScratchTotal, Data.m_PlayDayCount));
        Assert.True(Data.m_RecoderTimeDate.m_CurDayEndTimeStamp.GetLeftFromTimestamp() > 0);
        Assert.Equal(2, Ids(Data.m_ItemContentDate, ItemAreaType.SmallGameArea).Count);

        // Aging the refresh stamp by nine hours makes the next start refill all three game tiles.
        // The play day count stays at 1 because the day end now lies ahead.
        Data.m_RecoderTimeDate.m_LastRefreshItemTime = StampIn(-9 * 3600);
        Restart();
        Assert.Equal(1, Data.m_PlayDayCount);
        Assert.Equal(new[] { ItemShowStyle.ItemFlopCard, ItemShowStyle.ItemCommon, ItemShowStyle.ItemDice }, Styles(Data.m_ItemContentDate, ItemAreaType.SmallGameArea));
    }
}
