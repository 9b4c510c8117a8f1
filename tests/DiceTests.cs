/*
 * Drives the dice mini-game through its buttons. It covers the start popup with its free plays,
 * cost and countdown, paying with tokens or an ad, the roll and its result, the Continue and
 * Double payouts, the extra die and the loaded first die. OpenDicePopup opens the popup from the
 * main game, and PlayForTokens then pays 2000 tokens and returns the DicePanel. ShowResult writes
 * the dice into the panel's private fields and calls its ShowResult by reflection, so payouts are
 * tested without random rolls. The AdsMgr.S flags adReady and adRewarded decide how an ad call
 * ends.
 */
using Random = UnityEngine.Random;


namespace Game.Tests;

public class DiceTests : GameTest
{
    private static void OpenDicePopup()
    {
        Start();
        Click("Game/m_BtnBg");
        Click("ItemDice");
    }

    private static DicePanel PlayForTokens()
    {
        OpenDicePopup();
        Click("DiceStartPopPanel/m_BtnToken");
        return Panel<DicePanel>();
    }

    // The result of set dice.
    private static void ShowResult(DicePanel panel, int pc, int player1, int player2 = 0)
    {
        // The player's total is the sum of both dice, so the default 0 for the second die leaves a
        // one-die game.
        Set(panel, "m_pcRollNumber", pc);
        Set(panel, "m_playerRollNumber1", player1);
        Set(panel, "m_playerRollNumber2", player2);
        Call(panel, "ShowResult", 1);
    }

    [Fact]
    public void PopupShowsFreePlaysCostAndTheCountdownOnlyWhileACooldownRuns()
    {
        OpenDicePopup();

        // A fresh game offers 3 of 3 free plays and a cost of 2,000 with a thousands separator.
        // With no cooldown running, no countdown is shown.
        Assert.Equal("FREE 3/3", TextAt("DiceStartPopPanel/m_TxtCount"));
        Assert.Equal("2,000 TOKENS TO PLAY", TextAt("DiceStartPopPanel/m_TxtCost"));
        Assert.False(IsShown("DiceStartPopPanel/CountDown"));
        Assert.True(IsOpen(UIID.DiceStartPopPanel));

        // A stamp 100 s ahead must show 00:01:40 after one frame, or :39 if a second passes
        // meanwhile.
        Data.lastDiceTime = StampIn(100);
        Engine.RunFrame();
        Assert.Matches("^Next free play in 00:01:(40|39)$", TextAt("DiceStartPopPanel/CountDown/Time"));
    }

    [Fact]
    public void PlayingForTokensSpendsThemKeepsAStatementAndOpensTheGame()
    {
        PlayForTokens();

        // 5000 - 2000 = 3000; the one statement records -2000 tokens and 0 cash as a Surprise
        // entry.
        Assert.Equal(3000, Data.GetTokens());
        var statement = Data.m_AccountData.m_Statement.Single();
        Assert.Equal((FromType.Surprise, 0f, -2000), (statement.type, statement.cash, statement.token));
        Assert.Equal(1, Data.m_RecordDate.m_DiceToday);
        Assert.True(IsOpen(UIID.DiceGame));
    }

    [Fact]
    public void TooFewTokensSpendNothingOpenNoGameAndOpenTheFreeTokensScreen()
    {
        OpenDicePopup();
        // 1999 is one token short of the 2000 cost.
        Data.m_TokenCount = 1999;

        Click("DiceStartPopPanel/m_BtnToken");

        Assert.Equal(1999, Data.GetTokens());
        Assert.Empty(Data.m_AccountData.m_Statement);
        Assert.Equal(0, Data.m_RecordDate.m_DiceToday);
        Assert.False(IsOpen(UIID.DiceGame));
        Assert.True(IsOpen(UIID.FreeTokensPanel));
    }

    [Fact]
    public void PlayingForAnAdUsesAFreePlayAndStartsTheCooldownOnce()
    {
        OpenDicePopup();

        // An ad play uses one of the 3 free plays and, with no cooldown running, starts one with
        // its full time.
        Click("DiceStartPopPanel/m_BtnAD");
        Assert.Contains("[ad] Reward DiceStart", Output);
        Assert.True(IsOpen(UIID.DiceGame));
        Assert.Equal(2, Data.m_FreeDiceCount);
        Assert.InRange(Data.lastDiceTime.GetLeftFromTimestamp(), Define.FREE_DICE_TIME - 2, Define.FREE_DICE_TIME);

        // With a cooldown already running, another ad play still uses a free play but leaves the
        // stamp at about 100 s.
        Data.lastDiceTime = StampIn(100);
        Click("DiceStartPopPanel/m_BtnAD");
        Assert.Equal(1, Data.m_FreeDiceCount);
        Assert.InRange(Data.lastDiceTime.GetLeftFromTimestamp(), 98, 100);
    }

    [Fact]
    public void AdPlayIsRefusedWithoutFreePlaysOrAnAdAndFreePlaysComeBackAfterTheCooldown()
    {
        OpenDicePopup();
        // With no free plays, the game says "No Chance". With a play left but no ad ready, the
        // no-ad message shows and nothing is spent.
        Data.m_FreeDiceCount = 0;
        Click("DiceStartPopPanel/m_BtnAD");
        Assert.Contains("[msg] No Chance", Output);

        Data.m_FreeDiceCount = 1;
        AdsMgr.S.adReady = false;
        Click("DiceStartPopPanel/m_BtnAD");
        Assert.Contains(NoAd, Output);
        Assert.False(IsOpen(UIID.DiceGame));
        Assert.Equal(1, Data.m_FreeDiceCount);

        // With 10 s left nothing refills. At 0 the count returns to MAX_FREE_DICE_GAME and the
        // stamp becomes "0", so no cooldown runs.
        Data.lastDiceTime = StampIn(10);
        Engine.RunFrame();
        Assert.Equal(1, Data.m_FreeDiceCount);
        Data.lastDiceTime = StampIn(0);
        Engine.RunFrame();
        Assert.Equal(Define.MAX_FREE_DICE_GAME, Data.m_FreeDiceCount);
        Assert.Equal("0", Data.lastDiceTime);
    }

    [Fact]
    public void RollShowsRandomFacesThenDrawsTheDiceAndShowsTheResultASecondLater()
    {
        var panel = PlayForTokens();
        Click("DiceGame/Begin/Start");
        Assert.False(IsShown("DiceGame/Begin"));

        // For the first 3 s only random faces are shown and m_pcRollNumber stays 0. By 3.2 s the
        // numbers are set and drawn, and the second player die shows sprite 7 while only one die
        // is played.
        Engine.RunSeconds(3.0f);
        Assert.Equal(0, Get<int>(panel, "m_pcRollNumber"));
        Engine.RunSeconds(0.2f);
        int pc = Get<int>(panel, "m_pcRollNumber");
        int player = Get<int>(panel, "m_playerRollNumber1");
        Assert.InRange(pc, 1, 6);
        Assert.Equal("m_DiceSpriteArray" + pc, Find<Image>("m_PanelBeginPCDiceImage").sprite.name);
        Assert.Equal("m_DiceSpriteArray" + player, Find<Image>("m_PanelBeginPlayerDiceImage1").sprite.name);
        Assert.Equal("m_DiceSpriteArray7", Find<Image>("m_PanelBeginPlayerDiceImage2").sprite.name);
        Assert.False(IsShown("DiceGame/Result"));

        // The result comes one second after the dice are drawn.
        Engine.RunSeconds(1f);
        // A tie counts as a win, which pays *4000 and offers Continue or Double; a loss pays *0.
        bool win = player >= pc;
        Assert.Equal(win ? "*4000" : "*0", TextAt("DiceGame/Result/Amount"));
        Assert.Equal(win, IsShown("Result/ContinueWin"));
        Assert.Equal(win, IsShown("Result/Double"));
        Assert.Equal(!win, IsShown("Result/ContinueLose"));
    }

    [Fact]
    public void ATieIsAWinAndASmallerTotalALoss()
    {
        var panel = PlayForTokens();

        // 2 + 2 against 4 is a tie and so a win; 3 alone against 4 is a loss.
        ShowResult(panel, 4, 2, 2);
        Assert.Equal("*4000", TextAt("DiceGame/Result/Amount"));
        ShowResult(panel, 4, 3);
        Assert.Equal("*0", TextAt("DiceGame/Result/Amount"));
    }

    [Fact]
    public void ContinuePaysAWinOnlyAndBothAskForTheChanceChestAndCloseTheGame()
    {
        var panel = PlayForTokens();
        // 3 against 5 is a win, and Continue pays 4000: 3000 + 4000 = 7000.
        ShowResult(panel, 3, 5);
        Click("Result/ContinueWin");
        Assert.Equal(7000, Data.GetTokens());
        Assert.False(IsOpen(UIID.DiceGame));

        Click("DiceStartPopPanel/m_BtnToken");
        // The second game costs 2000 and the loss pays nothing: 7000 - 2000 = 5000. Both Continue
        // buttons ask for ChanceChest, which this program lacks, so the message appears twice.
        ShowResult(Panel<DicePanel>(), 5, 3);
        Click("Result/ContinueLose");
        Assert.Equal(5000, Data.GetTokens());
        Assert.False(IsOpen(UIID.DiceGame));
        Assert.Equal(2, Count("[ui] no panel ChanceChest in this program"));
    }

    [Fact]
    public void DoublePaysTwiceForARewardedAdAndTheWinForAFailedOrMissingOne()
    {
        ShowResult(PlayForTokens(), 1, 1);
        Click("Result/Double");
        Assert.Contains("[ad] Reward DiceDoubleGet", Output);
        // A rewarded Double pays 8000: 5000 - 2000 + 8000 = 11000.
        Assert.Equal(11000, Data.GetTokens());
        Assert.False(IsOpen(UIID.DiceGame));

        AdsMgr.S.adRewarded = false;
        Click("DiceStartPopPanel/m_BtnToken");
        ShowResult(Panel<DicePanel>(), 1, 1);
        Click("Result/Double");
        // Without the reward, Double still pays the plain win: 11000 - 2000 + 4000 = 13000.
        Assert.Equal(13000, Data.GetTokens());

        AdsMgr.S.adReady = false;
        Click("DiceStartPopPanel/m_BtnToken");
        ShowResult(Panel<DicePanel>(), 1, 1);
        Click("Result/Double");
        // With no ad ready, the same happens: 13000 - 2000 + 4000 = 15000.
        Assert.Equal(15000, Data.GetTokens());
    }

    [Fact]
    public void AddDiceGivesASecondDieForThisGameOnlyAndIsNotOfferedToTheRich()
    {
        var panel = PlayForTokens();
        // AddDice gives a second die and disables its button.
        Click("Begin/AddDice");
        Assert.Equal(2, Get<int>(panel, "m_playerDiceCount"));
        Assert.False(Find<Button>("Begin/AddDice").enabled);

        Click("Begin/Start");
        // 4.5 s covers the 3.2 s roll, so the second die has a value from 1 to 6.
        Engine.RunSeconds(4.5f);
        Assert.InRange(Get<int>(panel, "m_playerRollNumber2"), 1, 6);

        // Opening the game again goes back to one die and enables the button again.
        UIMgr.S.OpenPanel(UIID.DiceGame);
        Assert.Equal(1, Get<int>(panel, "m_playerDiceCount"));
        Assert.True(Find<Button>("Begin/AddDice").enabled);

        // With 4500001 tokens AddDice shows no ad, so the count stays at the one earlier ad, and
        // the no-ad message appears instead.
        Data.m_TokenCount = 4500001;
        Click("Begin/AddDice");
        Assert.Equal(1, Count("[ad] Reward AddDice"));
        Assert.Contains(NoAd, Output);
        Assert.Equal(1, Get<int>(panel, "m_playerDiceCount"));
    }

    [Fact]
    public void ASecondStartDuringARollDoesNothing()
    {
        var panel = PlayForTokens();
        Click("Begin/Start");
        int timer = Get<int>(panel, "m_rollDiceTimerId");
        Engine.RunSeconds(1f);

        // Start during a roll keeps the running timer. Once the roll ends, about 3.2 s in, the id
        // becomes -1.
        Call(panel, "OnClickGameStart");
        Assert.Equal(timer, Get<int>(panel, "m_rollDiceTimerId"));
        Engine.RunSeconds(2.2f);
        Assert.Equal(-1, Get<int>(panel, "m_rollDiceTimerId"));
    }

    [Fact]
    public void PlayersFirstDieIsRiggedAgainstTheComputersNumber()
    {
        var panel = PlayForTokens();
        for (int seed = 0; seed < 60; seed++)
        {
            for (int pc = 1; pc <= 6; pc++)
            {
                // Re-seeding before both draws makes the test's Range(1, 11) match the panel's
                // first draw. For draws of 9 or 10 the player gets pc to 6; otherwise the player
                // gets less than pc, or 1 when pc is 1.
                Random.InitState(seed);
                bool rare = Random.Range(1, 11) > 8;
                Random.InitState(seed);
                Call(panel, "SetPlayerRollNumber1", pc);
                int player = Get<int>(panel, "m_playerRollNumber1");
                if (rare) Assert.InRange(player, pc, 6);
                else if (pc == 1) Assert.Equal(1, player);
                else Assert.InRange(player, 1, pc - 1);
            }
        }
    }

    [Fact]
    public void CloseClosesThePopup()
    {
        OpenDicePopup();
        // Close must close the popup itself.
        Click("DiceStartPopPanel/m_BtnClose");
        Assert.False(IsOpen(UIID.DiceStartPopPanel));
    }
}
