/*
 * Tests the main GamingPanel through clicks and simulated time. Each tab rebuilds one shared
 * Content list from its area, while the scratch tab has its own Layout2 tiles, which are parented
 * back to the pool when the tab is left. A rebuild hides the scroll view behind a waiting-panel
 * request for a short while, then reports the centre tile through OnCenterItemChange.
 * CenterContentMgr turns the centre marker's position into a scroll percent and a tile to run.
 */
namespace Game.Tests;

public class MainScreenTests : GameTest
{
    private static string[] Names(string parent) => Tiles(parent).Select(t => t.name).ToArray();

    [Fact]
    public void TabsRebuildTheListFromTheirAreaAndShowTheSelectedTab()
    {
        Start();
        var scratch = Tiles("Layout2");

        Click("Game/m_BtnBg");

        Assert.Equal(new[] { "ItemFlopCard", "ItemCommon", "ItemDice" }, Names("Content"));
        Assert.False(IsShown("Layout2"));
        // Leaving the scratch tab parents its tiles under the pool object, so the same tile
        // objects still exist.
        Assert.All(scratch, t => Assert.Equal("GameObjectPoolMgr", t.transform.parent.name));
        Assert.True(IsShown("Game/m_ImgBottom"));
        Assert.False(IsShown("Scratch/m_ImgBottom"));
        // The selected tab's title is white; the others use the pink made from 203, 41 and 115.
        Assert.Equal(Color.white, Find<Text>("Game/m_TxtTitle").color);
        Assert.Equal(new Color(203f / 255f, 41f / 255f, 115f / 255f), Find<Text>("Scratch/m_TxtTitle").color);

        var game = Tiles("Content");
        // Each build logs one waiting-panel request, so that count serves as a build counter.
        // Clicking the tab already selected keeps the same tiles and logs nothing new.
        int builds = Count("[ui] no panel WaittingPanel");
        Click("Game/m_BtnBg");
        Assert.Equal(game, Tiles("Content"));
        Assert.Equal(builds, Count("[ui] no panel WaittingPanel"));

        Engine.RunSeconds(0.5f);
        Click("Lotto/m_BtnBg");
        Assert.Equal(new[] { "ItemLotteryTicket" }, Names("Content"));
        Engine.RunSeconds(0.5f);
        Click("Spin/m_BtnBg");
        Assert.Equal(new[] { "ItemLuckySpin" }, Names("Content"));
        Click("Scratch/m_BtnBg");
        // Returning to scratch shows as many Layout2 tiles as before.
        Assert.Equal(scratch.Count, Tiles("Layout2").Count);
        Click("Spin/m_BtnBg");
        Assert.False(IsShown("m_Content2"));
    }

    [Fact]
    public void OrganicPlayerHasNoLottoTabNoTicketAndNoWinTable()
    {
        // After the three-second timer, an organic start hides the lotto tab and the win table and
        // leaves the lotto area empty. The game tab still shows.
        Start(organic: true);
        Engine.RunSeconds(3.1f);

        Assert.False(IsShown("GamingPanel/Lotto"));
        Assert.True(IsShown("GamingPanel/Game"));
        Assert.Empty(Data.m_ItemContentDate.GetListItemContent(ItemAreaType.LottoArea));
        Assert.False(IsShown("m_TrsWinTableParent/SingleTable"));
    }

    [Fact]
    public void GameTilesOpenTheirPopupsAndOtherTilesLogThatTheirGameIsMissing()
    {
        Start();
        Click("Game/m_BtnBg");
        Engine.RunSeconds(0.5f);

        Click("ItemDice");
        Assert.True(IsOpen(UIID.DiceStartPopPanel));
        Click("ItemFlopCard");
        Assert.True(IsOpen(UIID.FlopStartPopPanel));
        Click("ItemCommon");
        // Only dice and flop card open popups; other tiles log that their game is missing.
        Assert.Contains("the game of ItemCommon is not in this program", Output);
    }

    [Fact]
    public void ScratchTilesArePressedOnTheirIconWhichPopsAndTheSecondHalfIsLowered()
    {
        Start();
        var tiles = Tiles("Layout2");
        // The second half of the tiles sits 100 lower. With 27 tiles, half is 14, so index 13
        // stays at 0 and index 14 sits at -100. The tile buttons are disabled, so presses go
        // through the icon.
        int half = (tiles.Count + 1) / 2;

        Assert.All(tiles, t => Assert.False(t.GetComponent<Button>().enabled));
        Assert.Equal(0, tiles[half - 1].transform.Find("ItemIcon").localPosition.y);
        Assert.Equal(-100, tiles[half].transform.Find("ItemIcon").localPosition.y);

        var icon = tiles[0].transform.Find("ItemIcon");
        Assert.NotNull(icon.GetComponent<PopBtn>());
        // Pressing the icon scales it to 1.1, logs the missing game and the click sound, and the
        // icon is back at scale 1 after 0.15 seconds.
        icon.GetComponent<Button>().Press();
        Assert.Equal(1.1f, icon.localScale.x, 3);
        Assert.Contains("the game of ItemBannerBig is not in this program", Output);
        Assert.Contains("[sound] effect_click", Output);
        Engine.RunSeconds(0.15f);
        Assert.Equal(1f, icon.localScale.x);
    }

    [Fact]
    public void TheListIsHiddenBehindTheWaitingPanelForAShortWhileWhenBuilt()
    {
        Start();
        Engine.RunSeconds(0.5f);
        var scroll = GameObject.Find("ScrollView").transform;
        Assert.Equal(0, scroll.localPosition.x);
        object[] sent = null;
        EventSystem.S.Register(EventID.OnCenterItemChange, (key, args) => sent = args);

        Click("Game/m_BtnBg");
        // The scroll view is parked at x -10000 and no centre event is sent while it is hidden.
        // After 0.3 seconds it is back at 0 and the event fires.
        Assert.Equal(-10000, scroll.localPosition.x);
        Assert.Contains("[ui] no panel WaittingPanel in this program", Output);
        Assert.Null(sent);
        Engine.RunSeconds(0.3f);
        Assert.Equal(0, scroll.localPosition.x);
        // Centred once shown, the Scratch layout off: the tiles tie, so the last is the centre.
        Assert.Equal(new object[] { 3, 3 }, sent);
    }

    [Fact]
    public void ThreeSecondsAfterOpeningTheLoginIsMarkedThenSignInOrRatingIsAskedFor()
    {
        Start();
        // The login flag turns on between 2.9 and 3.1 seconds, and the win table shows with it.
        // The first opening asks for no sign-in panel.
        Engine.RunSeconds(2.9f);
        Assert.False(GameplayMgr.S.isShowLogin);
        Engine.RunSeconds(0.2f);
        Assert.True(GameplayMgr.S.isShowLogin);
        Assert.True(IsShown("m_TrsWinTableParent/SingleTable"));
        Assert.DoesNotContain("TodaySignRewardPanel", Output);

        // A later opening asks for the daily sign-in while today is not yet signed.
        UIMgr.S.OpenPanel(UIID.GamingPanel);
        Engine.RunSeconds(3.1f);
        Assert.Contains("[ui] no panel TodaySignRewardPanel in this program", Output);

        // With today signed, rating is asked for only once today's scratch count reaches 8, not at
        // 7. The sign-in panel is asked for once in all.
        PlayerPrefs.SetString("LastSignDate", System.DateTime.Now.ToString("yyyy-MM-dd"));
        Data.m_RecordDate.m_ScratchToday = 7;
        UIMgr.S.OpenPanel(UIID.GamingPanel);
        Engine.RunSeconds(3.1f);
        Assert.DoesNotContain("GoRatePopUpPanel", Output);

        Data.m_RecordDate.m_ScratchToday = 8;
        UIMgr.S.OpenPanel(UIID.GamingPanel);
        Engine.RunSeconds(3.1f);
        Assert.Contains("[ui] no panel GoRatePopUpPanel in this program", Output);
        Assert.Equal(1, Count("TodaySignRewardPanel"));
    }

    // The Game tab's three tiles, 400 wide at x 0, 420 and 840, padding 10 and spacing 20.
    private static CenterContentMgr LayOutGameTiles()
    {
        Start();
        Click("Game/m_BtnBg");
        Engine.RunSeconds(0.5f);
        var layout = Find<HorizontalLayoutGroup>("ScrollView/Content");
        layout.padding.left = 10;
        layout.padding.right = 10;
        layout.spacing = 20;
        var tiles = Tiles("Content");
        for (int i = 0; i < tiles.Count; i++)
        {
            tiles[i].GetComponent<RectTransform>().sizeDelta = new Vector2(400, 100);
            tiles[i].transform.localPosition = new Vector3(i * 420, 0, 0);
        }
        return CenterContentMgr.S;
    }

    private static void CentreAt(float x) => GameObject.Find("m_RecCenterPos").transform.localPosition = new Vector3(x, 0, 0);

    [Fact]
    public void CurrentPercentCentresTheNearestTileWithinTheScrollableLength()
    {
        var mgr = LayOutGameTiles();
        object[] sent = null;
        EventSystem.S.Register(EventID.OnCenterItemChange, (key, args) => sent = args);

        // The content is 10 + 3×400 + 2×20 + 10 = 1260 wide. A centre at 430 is nearest the middle
        // tile at 420, giving 0.5, and the event carries 2 and 3. At 800 the nearest tile is the
        // last one at 840, giving 1.
        CentreAt(0);
        Assert.Equal(0, mgr.GetCurPercent());
        CentreAt(430);
        Assert.Equal(0.5f, mgr.GetCurPercent(), 4);
        Assert.Equal(new object[] { 2, 3 }, sent);
        CentreAt(800);
        Assert.Equal(1f, mgr.GetCurPercent(), 4);

        // After RefrashLayout and two frames, the scroll rect sits at the same percent, 1.
        mgr.RefrashLayout();
        Engine.RunFrame();
        Engine.RunFrame();
        Assert.Equal(1f, Find<ScrollRect>("ScrollView").horizontalNormalizedPosition, 4);

        // 200 wide, the list fits the canvas.
        Tiles("Content").ForEach(t => t.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 100));
        Assert.Equal(0, mgr.GetCurPercent());
    }

    [Fact]
    public void CentreEventRunsTheCentreTileAndAStaleIndexDoesNothing()
    {
        var mgr = LayOutGameTiles();
        // At 840 the dice tile is centred, so the centre event opens its popup. A stale index of
        // 5, with only three tiles, opens nothing.
        CentreAt(840);
        mgr.CalcuCurcenterIndex();
        mgr.TriggerCenterEvent();
        Assert.True(IsOpen(UIID.DiceStartPopPanel));

        UIMgr.S.ClosePanelAsUIID(UIID.DiceStartPopPanel);
        Set(mgr, "m_CurCenterIndex", 5);
        mgr.TriggerCenterEvent();
        Assert.False(IsOpen(UIID.DiceStartPopPanel));
    }

    [Fact]
    public void OfferWallShowsWhenItsAdIsReadyElseSaysThereIsNoAd()
    {
        Start();
        Click("m_BtnOfferWall");
        Assert.Contains("[ad] OfferWall OfferWall0", Output);

        AdsMgr.S.adReady = false;
        Click("m_BtnOfferWall");
        Assert.Contains(NoAd, Output);
    }

    [Fact]
    public void MainMenuAndAccountAskForPanelsThatAreNotInThisProgram()
    {
        Start();
        Click("m_BtnMainMenu");
        Click("m_BtnAccount");

        Assert.Contains("[ui] no panel LevelTable in this program", Output);
        Assert.Contains("[ui] no panel AccountPanel in this program", Output);
        Assert.True(IsOpen(UIID.GamingPanel));
    }

    [Fact]
    public void TouchStartStopsTheBobbingTileAndTheIdleTimerFindsNoTileToBob()
    {
        Start();
        var panel = Panel<GamingPanel>();
        var tile = Tiles("Layout2")[0];
        var home = tile.transform.localPosition;
        // SetSelfStartBob moves the tile off its home y. A touch puts it back and clears the
        // panel's bobbing tile, and 5.1 idle seconds leave it unset and still.
        tile.SetSelfStartBob();
        Set(panel, "m_ListItemBase", tile);
        Assert.NotEqual(home.y, tile.transform.localPosition.y);

        EasyTouch.Touch();
        Assert.Equal(home.y, tile.transform.localPosition.y);
        Assert.Null(Get<ListItemBase>(panel, "m_ListItemBase"));

        Engine.RunSeconds(5.1f);
        Assert.Null(Get<ListItemBase>(panel, "m_ListItemBase"));
        Assert.Equal(home.y, tile.transform.localPosition.y);
    }
}
