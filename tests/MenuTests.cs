/*
 * Checks the MainMenu scene: stored settings, panel navigation, level loading, links, ad rewards
 * and money. Each test reopens the scene through Play.Open, which clears PlayerPrefs, then calls
 * Menu's handlers by name with call commands. Panel visibility is read from CanvasGroup alpha,
 * alongside label texts, PlayerPrefs and the printed log.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Counts OnPanelOpened calls on the panel it is added to; the method is private, so it can
    /// only be reached by name.
    /// </summary>
    class PanelProbe : MonoBehaviour
    {
        public int opened;

        void OnPanelOpened()
        {
            opened++;
        }
    }

    static float Alpha(string panel)
    {
        return Play.Get<CanvasGroup>(panel).alpha;
    }

    static string Text(string name)
    {
        return Play.Get<Text>(name).text;
    }

    [Fact]
    public void MenuOpensWithStoredSettingsMissingMeaningOn()
    {
        // Set to 0 beforehand so that the check below shows the menu restores normal time.
        Time.timeScale = 0;
        // sound_enabled is absent and still reads as on, and after 0.6 s the screen fade has fully
        // cleared.
        Play.Open("MainMenu", "music_enabled=0");
        Play.Run("wait 0.6");
        Assert.True(Play.Get<Toggle>("SoundToggle").isOn);
        Assert.False(Play.Get<Toggle>("MusicToggle").isOn);
        Assert.False(Camera.main.audio.isPlaying);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Alpha("ScreenFade"));

        Play.Open("MainMenu");
        Play.Run("wait 0.1");
        Assert.True(Camera.main.audio.isPlaying);
    }

    [Fact]
    public void PanelsOpenFromMainAndBackReturns()
    {
        Play.Open("MainMenu");
        PanelProbe probe = GameObject.Find("SurvivalPanel").AddComponent<PanelProbe>();
        Play.Run("call Menu PlaySurvivalMapChooses");
        Assert.Equal(1, probe.opened);
        Assert.Equal(0, Alpha("MainPanel"));
        Play.Run("call Menu BackButtonEvent");
        Assert.Equal((0, 1), (Alpha("SurvivalPanel"), Alpha("MainPanel")));

        // With two panels shown, Back closes the first in its order: levels before options.
        Play.Run("call Menu OptionsButtonEvent", "call Menu PlayButtonEvent", "call Menu BackButtonEvent");
        Assert.Equal((0, 1, 1), (Alpha("LevelsPanel"), Alpha("OptionsPanel"), Alpha("MainPanel")));
    }

    [Fact]
    public void LevelOpensAfterTwoSecondsByNameOrIndex()
    {
        Play.Open("MainMenu");
        // The loading panel is up at 1.8 s, and the level has replaced the menu by 2.1 s.
        Play.Run("call Menu LevelButtonEvent Level1", "wait 1.8");
        Assert.Equal(1, Alpha("LoadingPanel"));
        Play.Run("wait 0.3");
        Assert.Null(GameObject.Find("Menu"));
        Assert.NotNull(GameObject.Find("PlayerTank"));

        Play.Open("MainMenu");
        // An index of 3 is expected to load the Multiplayer scene.
        Play.Run("call Menu LevelButtonEvent 3", "wait 2.1");
        Assert.NotNull(GameObject.Find("Multiplayer"));
    }

    [Fact]
    public void SurvivalAndMultiplayerButtonsOpenAtOnce()
    {
        Play.Open("MainMenu");
        // Unlike LevelButtonEvent, these load within 0.02 s, with no two-second delay.
        Play.Run("call Menu PlaySurvivalEvent", "wait 0.02");
        Assert.Contains("Scene Survival loaded", Play.Printed);

        Play.Open("MainMenu");
        Play.Run("call Menu PlayerMpEvent", "wait 0.02");
        Assert.NotNull(GameObject.Find("Multiplayer"));
    }

    [Fact]
    public void TogglesStoreAtOnceAndMusicFollows()
    {
        Play.Open("MainMenu");
        Play.Run("wait 0.1", "toggle SoundToggle", "toggle MusicToggle");
        // GetInt defaults to 1 here, so 0 proves that each toggle stored its off state at once
        // rather than leaving the key missing.
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("sound_enabled", 1), PlayerPrefs.GetInt("music_enabled", 1)));
        Assert.False(Camera.main.audio.isPlaying);
        Play.Run("toggle MusicToggle");
        Assert.True(Camera.main.audio.isPlaying);
    }

    [Fact]
    public void ControlTypeSwitchesOneAndTwoOnly()
    {
        Play.Open("MainMenu");
        // Starting from the default of 1, calls alternate between 2 and 1, and a stored 5 lies
        // outside that pair and is left unchanged.
        Play.Run("call Menu ControlTypeButtonEvent ControlTypeText", "wait 0.1");
        Assert.Equal("Two Joysticks", Text("ControlTypeText"));
        Play.Run("call Menu ControlTypeButtonEvent ControlTypeText", "wait 0.1");
        Assert.Equal("Joystick + Touch", Text("ControlTypeText"));

        PlayerPrefs.SetInt("control_type", 5);
        Play.Run("call Menu ControlTypeButtonEvent ControlTypeText", "wait 0.1");
        Assert.Equal(5, PlayerPrefs.GetInt("control_type", 1));
    }

    [Fact]
    public void LinksOpenTheirAddresses()
    {
        Play.Open("MainMenu");
        Play.Run("call Menu OpenSocialVk", "call Menu OpenSocialFb", "call Menu PrivacyPolice", "call Menu Rate", "call Menu Full",
            "call Menu OnButtonClck", "lang Russian", "call Menu OnButtonClck");
        string[] urls = { "vk-group", "fb-page", "privacypolicy", "tanks?rate=1", "tanks-full", "examplestudioeng?", "examplestudio?" };
        // Each address is searched for from the previous match onward, so they must be printed in
        // call order; the lang command changes only the last address.
        int at = 0;
        foreach (string url in urls)
        {
            at = Play.Printed.IndexOf(url, at);
            Assert.True(at > 0, url);
        }
    }

    [Fact]
    public void ExitQuits()
    {
        Play.Open("MainMenu");
        Play.Run("call Menu ExitButtonEvent");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void CheatsSetMoneyWhenMenuWakes()
    {
        // Play.Open clears Cheats after loading, so setting it first affects only this one load.
        Scenes.Cheats = true;
        Play.Open("MainMenu");
        Play.Run("wait 0.1");
        Assert.Equal("9999$", Text("MoneyLabel"));
    }

    [Fact]
    public void FreeSkillPointNeedsAReadyCampaign()
    {
        Play.Open("MainMenu");
        // Waiting 4 s gives the ads time to get ready. The first reward uses the ready ad, so the
        // second request finds none.
        Play.Run("wait 4", "call Menu FreeSkills");
        Assert.Equal(1, Play.Get<SkillSystemPointsCollector>("SkillPoints").SkillPoints);
        Assert.Contains("You got a skill point", Text("MessageText"));
        Assert.Contains("Ad shown", Play.Printed);

        Play.Run("call Menu FreeSkills");
        Assert.Equal("No ads are ready yet. Try again later", Text("MessageText"));

        // With the Ads object gone, the request logs an error and the point count stays 1.
        Object.Destroy(GameObject.Find("Ads"));
        Play.Run("wait 4", "call Menu FreeSkills");
        Assert.Contains("Error: No ads", Play.Printed);
        Assert.Equal(1, Play.Get<SkillSystemPointsCollector>("SkillPoints").SkillPoints);
    }

    [Fact]
    public void FreeMoneyAddsAHundredToEveryLabel()
    {
        Play.Open("MainMenu");
        // Money starts at 0 after Open, so one reward gives 100.
        Play.Run("wait 4", "call Menu FreeMoney");
        Assert.Equal(100, (int)Money.MoneyValue);
        Assert.Equal("100$", Text("MoneyLabel"));
        Assert.Contains("You got money", Text("MessageText"));
    }

    [Fact]
    public void MoneyIsStoredObscuredAndNeverBelowZero()
    {
        Play.Open("MainMenu");
        Assert.Equal(0, (int)Money.MoneyValue);
        Money.MoneyValue = 50;
        // The stored Money entry is expected not to be the plain 50.
        Assert.NotEqual(50, PlayerPrefs.GetInt("Money"));
        // A negative SpendItem amount lowers the money: 50 - 30 = 20, and 20 - 80 would give -60,
        // which stops at 0.
        Play.Run("call Money SpendItem -30");
        Assert.Equal("20$", Text("MoneyLabel"));
        Play.Run("call Money SpendItem -80");
        Assert.Equal("0$", Text("MoneyLabel"));
        Money.MoneyValue = 7;
        Play.Run("call MoneyLabel ClearMoney");
        Assert.Equal(0, (int)Money.MoneyValue);
    }
}
