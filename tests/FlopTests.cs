/*
 * Drives the card-flip mini-game. It covers the start popup, the nine-card board, flips and their
 * timing, the ad popup that adds a fourth flip, payouts after the board is revealed, restart and
 * close. It also checks the TDFlopTable rates and the PlayerInfoMgr token rules. PlayForTokens
 * pays 2000 tokens and returns the FlopGamePanel. Flip clicks the first face-down card and waits
 * 0.7 s for its turn, then returns that card's reward data. Worth adds up what flipped rewards
 * should pay: type 1 as tokens scaled by the token rate and rounded down to tens, type 0 as cash.
 */
namespace Game.Tests;

public class FlopTests : GameTest
{
    private static void OpenFlopPopup()
    {
        Start();
        Click("Game/m_BtnBg");
        Click("ItemFlopCard");
    }

    private static FlopGamePanel PlayForTokens()
    {
        OpenFlopPopup();
        Click("FlopStartPopPanel/m_BtnToken");
        return Panel<FlopGamePanel>();
    }

    private static List<FlopCardPrefeb> Cards(FlopGamePanel panel) => Get<List<FlopCardPrefeb>>(panel, "m_Cards");

    // Flips the first card not shown and lets it turn over.
    private static TDFlop Flip()
    {
        Click("FlopGamePanel/FlopCardPrefeb/Bg");
        // Cards are flipped in order, so the last shown card is the one just clicked.
        var card = Cards(Panel<FlopGamePanel>()).Last(c => c.HasShow);
        Engine.RunSeconds(0.7f);
        return Get<TDFlop>(card, "m_Data");
    }

    private static (int tokens, float cash) Worth(IEnumerable<TDFlop> rewards)
    {
        // For example, a type 1 reward of 500 on a 0.8 rate pays SyncToken(400) = 400; a num of
        // 1239 on a rate of 1 pays 1230.
        return (rewards.Where(r => r.type == 1).Sum(r => PlayerInfoMgr.SyncToken((int)(r.num * PlayerInfoMgr.GetTokenRate()))),
            rewards.Where(r => r.type == 0).Sum(r => r.num));
    }

    [Fact]
    public void PopupStartsTheGameForTokensOrAnAdRefusesShortTokensAndHidesOnClose()
    {
        OpenFlopPopup();
        Assert.Equal("FREE 3/3", TextAt("FlopStartPopPanel/m_TxtCount"));
        Assert.Equal("2,000 TOKENS TO PLAY", TextAt("FlopStartPopPanel/m_TxtCost"));
        Assert.False(IsShown("FlopStartPopPanel/CountDown"));

        // 5000 - 2000 = 3000, with one statement of -2000 and one flop play counted for today.
        Click("FlopStartPopPanel/m_BtnToken");
        Assert.Equal(3000, Data.GetTokens());
        Assert.Equal(-2000, Data.m_AccountData.m_Statement.Single().token);
        Assert.Equal(1, Data.m_RecordDate.m_FlopCardToday);
        Assert.True(IsOpen(UIID.FlopGamePanel));

        UIMgr.S.ClosePanelAsUIID(UIID.FlopGamePanel);
        // An ad play uses one of 3 free plays, and the new cooldown reads 30:00, or 29:5x once a
        // few seconds pass.
        Click("FlopStartPopPanel/m_BtnAD");
        Assert.Contains("[ad] Reward FlopStart", Output);
        Assert.True(IsOpen(UIID.FlopGamePanel));
        Assert.Equal(2, Data.m_FreeFlopCardCount);
        Assert.InRange(Data.lastFlopCardTime.GetLeftFromTimestamp(), Define.FREE_FLOPCARD_TIME - 2, Define.FREE_FLOPCARD_TIME);
        Assert.Matches("^Next free play in 00:(30:00|29:5.)$", TextAt("FlopStartPopPanel/CountDown/Time"));

        // A cooldown at 0 refills the free plays and clears the stamp to "0".
        Data.lastFlopCardTime = StampIn(0);
        Engine.RunFrame();
        Assert.Equal(Define.MAX_FREE_FLOPCARD_GAME, Data.m_FreeFlopCardCount);
        Assert.Equal("0", Data.lastFlopCardTime);

        UIMgr.S.ClosePanelAsUIID(UIID.FlopGamePanel);
        // 100 tokens cannot pay 2000, so nothing is spent and the free tokens screen opens
        // instead.
        Data.m_TokenCount = 100;
        Click("FlopStartPopPanel/m_BtnToken");
        Assert.Equal(100, Data.GetTokens());
        Assert.False(IsOpen(UIID.FlopGamePanel));
        Assert.True(IsOpen(UIID.FreeTokensPanel));

        Click("FlopStartPopPanel/m_BtnClose");
        Assert.False(IsOpen(UIID.FlopStartPopPanel));
    }

    [Fact]
    public void GameLaysNineCardsWithRewardsAndAFlipBlocksOthersUntilItEnds()
    {
        var panel = PlayForTokens();
        var cards = Cards(panel);

        // The nine cards sit on a 3 by 3 grid with columns 230 apart and rows 320 apart: card 0
        // bottom left at (-230, -440), card 4 in the middle at (0, -120), card 8 top right at
        // (230, 200).
        Assert.Equal(9, cards.Count);
        Assert.Equal(new Vector3(-230, -440, 0), cards[0].transform.localPosition);
        Assert.Equal(new Vector3(0, -120, 0), cards[4].transform.localPosition);
        Assert.Equal(new Vector3(230, 200, 0), cards[8].transform.localPosition);
        foreach (var card in cards)
        {
            var data = Get<TDFlop>(card, "m_Data");
            string text = card.transform.Find("Reward/Text").GetComponent<UnityEngine.UI.Text>().text;
            // A token reward reads "x " with its whole number; a cash reward reads "$ " with its
            // number.
            Assert.Equal(data.type == 1 ? "x " + (int)data.num : "$ " + data.num, text);
        }
        Assert.Equal("3", TextAt("FlopGamePanel/m_TxtFree"));

        // The first click turns card 0 and uses a flip (3 to 2); its reward id is 5.
        Click("FlopGamePanel/FlopCardPrefeb/Bg");
        Assert.True(cards[0].HasShow);
        Assert.Equal("2", TextAt("FlopGamePanel/m_TxtFree"));
        Assert.Equal(5, Get<TDFlop>(cards[0], "m_Data").id);
        // A click while a card is turning does nothing.
        Click("FlopGamePanel/FlopCardPrefeb/Bg");
        Assert.False(cards[1].HasShow);

        Engine.RunSeconds(0.7f);
        // After 0.7 s the back has turned to 90 degrees and the reward face to 0, so the reward
        // faces the player.
        Assert.Equal(90, cards[0].transform.Find("Bg").localRotation.eulerAngles.y);
        Assert.Equal(0, cards[0].transform.Find("Reward").localRotation.eulerAngles.y);
        Flip();
        Assert.True(cards[1].HasShow);
    }

    [Fact]
    public void AfterTheFreeFlipsTheAdPopupAddsAFlipOnceAndThenOnlyTheFlippedCardsArePaid()
    {
        // Seed 7 fixes which rewards the cards get.
        UnityEngine.Random.InitState(7);
        var panel = PlayForTokens();
        var flipped = new List<TDFlop> { Flip(), Flip(), Flip() };
        // The ad popup waits 0.5 s after the third flip.
        Assert.False(IsOpen(UIID.FlopCard));
        Engine.RunSeconds(0.5f);
        Assert.True(IsOpen(UIID.FlopCard));

        // The ad adds one flip; after that fourth flip the popup does not return.
        Click("FlopCard/m_BtnAD");
        Assert.False(IsOpen(UIID.FlopCard));
        Assert.Equal("1", TextAt("FlopGamePanel/m_TxtFree"));
        flipped.Add(Flip());
        Engine.RunSeconds(0.5f);
        Assert.False(IsOpen(UIID.FlopCard));

        var cards = Cards(panel);
        // When flips run out, every card is shown. The 9 - 4 = 5 cards not flipped are darkened,
        // and exactly one of those has hack 1.
        Assert.All(cards, c => Assert.True(c.HasShow));
        Assert.Equal(5, cards.Count(c => IsDark(c)));
        Assert.Single(cards.Where(IsDark), c => Get<TDFlop>(c, "m_Data").hack == 1);
        var (tokens, cash) = Worth(flipped);
        // Payment waits: tokens are still 3000 at first and are paid after 1.5 s. Cash is limited
        // to 9.9, and the reward tip asks for a panel this program lacks.
        Assert.Equal(3000, Data.GetTokens());
        Engine.RunSeconds(1.5f);
        Assert.Equal(3000 + tokens, Data.GetTokens());
        Assert.Equal(System.Math.Min(cash, 9.9), Data.GetCashs(), 4);
        Assert.Contains("[ui] no panel GetRewardTip in this program", Output);

        // 3 more seconds must not pay a second time.
        Engine.RunSeconds(3f);
        Assert.Equal(3000 + tokens, Data.GetTokens());
    }

    private static bool IsDark(FlopCardPrefeb card) => card.transform.Find("Dark").gameObject.activeSelf;

    [Fact]
    public void AfterContinueOrWithoutAnAdTheCardsAreRevealedRightAwayAndARestartKeepsThePayout()
    {
        var panel = PlayForTokens();
        Flip(); Flip(); Flip();
        Engine.RunSeconds(0.5f);
        // Continue closes the popup and reveals the board at once, darkening the 9 - 3 = 6 cards
        // not flipped.
        Click("FlopCard/m_BtnContinue");
        Assert.False(IsOpen(UIID.FlopCard));
        Assert.Equal(6, Cards(panel).Count(IsDark));

        Click("m_BtnRestart");
        Engine.RunSeconds(2.5f);
        // With no ad ready, the third flip opens no popup and the board is revealed right away.
        AdsMgr.S.adReady = false;
        int before = Data.GetTokens();
        var (tokens, _) = Worth(new[] { Flip(), Flip(), Flip() });
        Assert.False(IsOpen(UIID.FlopCard));
        Assert.Equal(6, Cards(panel).Count(IsDark));
        // Restarting right after the reveal still pays the flips, and costs no tokens, so the
        // total ends at before + tokens.
        Click("m_BtnRestart");
        Engine.RunSeconds(2f);
        Assert.Equal(before + tokens, Data.GetTokens());
    }

    [Fact]
    public void RestartAndCloseTurnTheCardsBackAndGiveThreeFlips()
    {
        var panel = PlayForTokens();
        Flip();
        Flip();

        // Restart gives 3 flips at once, and within 0.7 s every card is face down with its reward
        // face at -90 degrees.
        Click("m_BtnRestart");
        Assert.Equal("3", TextAt("FlopGamePanel/m_TxtFree"));
        Engine.RunSeconds(0.7f);
        Assert.All(Cards(panel), c => Assert.False(c.HasShow));
        Assert.All(Cards(panel), c => Assert.Equal(-90, c.transform.Find("Reward").localRotation.eulerAngles.y));
        Flip();
        Assert.Equal("2", TextAt("FlopGamePanel/m_TxtFree"));

        UIMgr.S.ClosePanelAsUIID(UIID.FlopGamePanel);
        Assert.False(IsOpen(UIID.FlopGamePanel));
        // Closing the game goes back to the main music as the last output.
        Assert.EndsWith("[music] bg_main\n", Output);
    }

    [Fact]
    public void FlopTableRatesPickTheRewardWhoseRunningRatePassesTheRoll()
    {
        // Rates add up to 100. CalcReward picks the first reward whose running total exceeds the
        // roll: rolls 0 to 29 give reward 1, 30 gives 2, 40 gives 3 and 99 gives 5.
        Assert.Equal(100, TDFlopTable.SumRate());
        Assert.Equal(1, TDFlopTable.CalcReward(0));
        Assert.Equal(1, TDFlopTable.CalcReward(29));
        Assert.Equal(2, TDFlopTable.CalcReward(30));
        Assert.Equal(3, TDFlopTable.CalcReward(40));
        Assert.Equal(5, TDFlopTable.CalcReward(99));
        Assert.All(TDFlopTable.dictHack.Values, r => Assert.Equal(1, r.hack));
        Assert.Equal(Enumerable.Range(0, 5), TDFlopTable.dictNormal.Keys);
    }

    [Fact]
    public void TokenRateFollowsThePlayDayAndTokensRoundDownToTens()
    {
        Start();
        // A new game's rate is 1, day 1's is 0.8 and day 9's is 1 again.
        Assert.Equal(1f, PlayerInfoMgr.GetTokenRate());
        Data.m_PlayDayCount = 1;
        Assert.Equal(0.8f, PlayerInfoMgr.GetTokenRate());
        Data.m_PlayDayCount = 9;
        Assert.Equal(1f, PlayerInfoMgr.GetTokenRate());

        // SyncToken rounds down to tens: 1239 gives 1230 and 9 gives 0.
        Assert.Equal(1230, PlayerInfoMgr.SyncToken(1239));
        Assert.Equal(0, PlayerInfoMgr.SyncToken(9));
    }
}
