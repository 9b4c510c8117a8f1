/*
 * Tests the free-tokens and settings panels: delayed buttons, rewarded and offer-wall ads, audio
 * toggles that persist through Restart, and closing by button or back key. Open and BackKey each
 * run one frame so the panel reacts before the asserts.
 */
namespace Game.Tests;

public class ScreenTests : GameTest
{
    private static void Open(UIID id)
    {
        UIMgr.S.OpenPanel(id);
        Engine.RunFrame();
    }

    private static void BackKey()
    {
        Input.PressKey(KeyCode.Escape);
        Engine.RunFrame();
    }

    [Fact]
    public void FreeTokensButtonsAppearAfterTheWaitVideoPaysForARewardedAdAndBackCloses()
    {
        Start();
        Open(UIID.FreeTokensPanel);
        Assert.False(IsShown("FreeTokensPanel/Video"));
        Assert.False(IsShown("FreeTokensPanel/Invite"));
        // The buttons are still hidden at 0.4 seconds and shown by 1 second.
        Engine.RunSeconds(0.4f);
        Assert.False(IsShown("FreeTokensPanel/Video"));
        Engine.RunSeconds(0.6f);
        Assert.True(IsShown("FreeTokensPanel/Video"));
        Assert.True(IsShown("FreeTokensPanel/Invite"));

        // A rewarded video adds 1000 to the starting 5000. With the reward not granted, the count
        // stays at 6000.
        Click("FreeTokensPanel/Video");
        Assert.Contains("[ad] Reward FreeToken", Output);
        Assert.Equal(6000, Data.GetTokens());
        AdsMgr.S.adRewarded = false;
        Click("FreeTokensPanel/Video");
        Assert.Equal(6000, Data.GetTokens());

        Click("FreeTokensPanel/Invite");
        Assert.Contains("[ui] no panel InvitePopPanel in this program", Output);

        Click("FreeTokensPanel/m_BtnBack");
        Assert.False(IsOpen(UIID.FreeTokensPanel));
        Open(UIID.FreeTokensPanel);
        // The back key closes the panel and leaves the main screen open.
        BackKey();
        Assert.False(IsOpen(UIID.FreeTokensPanel));
        Assert.True(IsOpen(UIID.GamingPanel));
    }

    [Fact]
    public void FreeTokensOfferWallShowsWhenReadyAndIsHiddenFromTheRich()
    {
        Start();
        Open(UIID.FreeTokensPanel);
        Click("FreeTokensPanel/m_BtnOfferWall");
        Assert.Contains("[ad] OfferWall OfferWall0", Output);
        AdsMgr.S.adReady = false;
        Click("FreeTokensPanel/m_BtnOfferWall");
        Assert.Contains(NoAd, Output);

        Click("FreeTokensPanel/m_BtnBack");
        // Above five million tokens, the offer wall button is hidden on the next opening.
        Data.m_TokenCount = 5000001;
        Open(UIID.FreeTokensPanel);
        Assert.False(IsShown("FreeTokensPanel/m_BtnOfferWall"));
    }

    [Fact]
    public void SettingsShowTheVersionToggleMusicAndSoundAcrossStartsAndBackCloses()
    {
        Start();
        Open(UIID.GameSettingPanel);
        Assert.Equal("v " + Application.version, TextAt("GameSettingPanel/m_TxtVersion"));
        Assert.True(IsShown("GameSettingPanel/m_ImgBGM"));
        var yellow = new Color(1f, 0.67f, 0.34f, 1f);
        var gray = new Color(0.59f, 0.59f, 0.59f, 1f);
        Assert.Equal(yellow, Find<Text>("GameSettingPanel/m_TxtBgm").color);

        // Turning music off hides its icon and greys its label; sound behaves the same way.
        Click("GameSettingPanel/m_BtnMusicLeftUp");
        Assert.False(AudioMgr.S.isMusicEnable);
        Assert.False(IsShown("GameSettingPanel/m_ImgBGM"));
        Assert.Equal(gray, Find<Text>("GameSettingPanel/m_TxtBgm").color);
        Click("GameSettingPanel/m_BtnSoundLeftUp");
        Assert.False(AudioMgr.S.isSoundEnable);
        Assert.False(IsShown("GameSettingPanel/m_ImgSound"));
        Assert.Equal(gray, Find<Text>("GameSettingPanel/m_TxtSound").color);

        // Only output written after the restart is searched, which shows that music stays off
        // across starts.
        int before = Output.Length;
        Restart();
        Assert.DoesNotContain("[music] bg_main", Output.Substring(before));
        Open(UIID.GameSettingPanel);
        Assert.False(IsShown("GameSettingPanel/m_ImgBGM"));
        Click("GameSettingPanel/m_BtnMusicLeftUp");
        Assert.True(AudioMgr.S.isMusicEnable);
        Assert.True(IsShown("GameSettingPanel/m_ImgBGM"));
        Assert.Equal(yellow, Find<Text>("GameSettingPanel/m_TxtBgm").color);

        Click("GameSettingPanel/m_BtnLeftUp");
        Assert.False(IsOpen(UIID.GameSettingPanel));

        Open(UIID.GameSettingPanel);
        BackKey();
        Assert.False(IsOpen(UIID.GameSettingPanel));
    }
}
