/*
 * Tests a first start and a restart, and the console host. A start opens the main screen with 5000
 * tokens and the same scratch ids in data and on screen. The host reads commands from standard
 * input.
 */
namespace Game.Tests;

public class StartTests : GameTest
{
    [Fact]
    public void FreshStartOpensTheMainScreenWithTheScratchTilesAndTheNextStartBringsThemBack()
    {
        Start();

        Assert.True(IsOpen(UIID.GamingPanel));
        Assert.Equal(5000, Data.GetTokens());
        var ids = Ids(Data.m_ItemContentDate, ItemAreaType.ScratchArea);
        Assert.Equal(ids, Tiles("Layout2").Select(t => Get<TDItemScratch>(t, "m_Data").id));

        Restart();

        Assert.True(IsOpen(UIID.GamingPanel));
        Assert.Equal(ids, Ids(Data.m_ItemContentDate, ItemAreaType.ScratchArea));
        Assert.Equal(ids, Tiles("Layout2").Select(t => Get<TDItemScratch>(t, "m_Data").id));
    }

    [Fact]
    public void HostPlaysTypedCommandsAndAStartKeepsTheTokensOfTheOneBefore()
    {
        // A bad click target and an unknown command are logged, and the run goes on to the later
        // clicks.
        Console.SetIn(new StringReader("show\nclick Game/m_BtnBg\nwait 1\nshow\nclick nowhere\nbogus\nclick ItemDice\nclick m_BtnToken\n"));
        Player.Program.Main();

        // Each show prints the tree after a GameplayMgr and UIMgr header, so splitting on that
        // header gives one dump per show.
        var shows = Output.Split("GameplayMgr\nUIMgr\n").Skip(1).ToArray();
        Assert.Equal(2, shows.Length);
        foreach (var tab in new[] { "Scratch", "Lotto", "Game", "Spin" }) Assert.Contains("    " + tab + "\n", shows[0]);
        Assert.Contains("ItemBannerBig [button off]\n        ItemIcon [button]", shows[0]);
        Assert.Contains("Content\n          ItemFlopCard [button]\n            ItemIcon\n          ItemCommon [button]\n            ItemIcon\n          ItemDice [button]", shows[1]);
        Assert.Contains("Layout2", shows[0]);
        Assert.DoesNotContain("Layout2", shows[1]);
        Assert.Contains("no button at nowhere", Output);
        Assert.Contains("unknown command: bogus", Output);
        // The 3000 tokens left after the commands survive an engine reset and a run that only
        // quits.
        Assert.Equal(3000, Data.GetTokens());

        Engine.Reset();
        Console.SetIn(new StringReader("quit\n"));
        Player.Program.Main();
        Assert.Equal(3000, Data.GetTokens());
    }
}
