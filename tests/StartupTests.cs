/*
 * Checks the startup flow against a simulated host: which logo shows for each channel and system
 * language, when the startup scene hands over to the home scene, what a fresh install or a changed
 * stored version writes to PlayerPrefs, which language loads, and how localized strings reach the
 * host. Time is driven with Run, and state is read back through Host, Game and PlayerPrefs.
 */
using System.Linq;
using SmartLocalization;
using UnityEngine;
using Xunit;

public class StartupTests : GameTest
{
    [Fact]
    public void G1_ChannelZeroEnglishShowsEnglishLogoThenHome()
    {
        GameStartup startup = Example.StartupScene();
        Host.Frame();
        Assert.True(startup.Logo_en.activeSelf);
        Assert.False(startup.Logo_cn.activeSelf);
        // The scene switch falls between 1.9 and 2.1 seconds: the scene is still Startup here and
        // HomeScene after the next 0.2.
        Run(1.9f);
        Assert.Equal("Startup", Host.ActiveScene);
        Run(0.2f);
        Assert.False(startup.Warning.activeSelf);
        Assert.Equal("HomeScene", Host.ActiveScene);
        Assert.Equal(0, Game.currentLevelID);
    }

    [Theory]
    [InlineData(0, SystemLanguage.ChineseSimplified)]
    [InlineData(3, SystemLanguage.English)]
    public void G1_ChineseOrOtherChannelShowsChineseLogoThenWarning(int channel, SystemLanguage language)
    {
        // A Chinese system language on channel 0, or any non-zero channel (3 here, even with
        // English), selects the Chinese logo and the warning screen.
        Host.Channel = channel;
        Host.Language = language;
        GameStartup startup = Example.StartupScene();
        Host.Frame();
        Assert.True(startup.Logo_cn.activeSelf);
        // By 2.05 seconds the logo has given way to the warning, and the home scene arrives only
        // between 4.95 and 5.15 seconds in total.
        Run(2.05f);
        Assert.True(startup.Warning.activeSelf);
        Assert.False(startup.Logo_cn.activeSelf);
        Run(2.9f);
        Assert.Equal("Startup", Host.ActiveScene);
        Run(0.2f);
        Assert.Equal("HomeScene", Host.ActiveScene);
    }

    [Fact]
    public void G2_FreshInstallStoresDefaultsAndTurnsTutorialOn()
    {
        Assert.True(Game.tutorialOn);
        Assert.Equal("1.2", PlayerPrefs.GetString("Version"));
        Assert.Equal("no", PlayerPrefs.GetString("NoAds"));
        Assert.Equal(0, PlayerPrefs.GetInt("Best", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("Key", -1));
        Assert.Equal("no", PlayerPrefs.GetString("AllHint"));
        Assert.Equal("no", PlayerPrefs.GetString("FirstLaunch"));
        // 77 level entries are loaded while the playable count is 74.
        Assert.Equal(77, Game.levels.Count);
        Assert.Equal(74, Game.totalLevels);
        Assert.Equal("Turn off the alarm clock,Turn on the lamp", Game.levels[2][1]);
        Assert.Contains(Host.HostCalls, c => c.method == "initPay" && (int)c.args[0] == 0);
        AudioSource[] sources = Object.FindObjectsOfType<AudioSource>();
        Assert.Equal(2, sources.Length);
        Assert.Contains(sources, s => s.volume == 0);
    }

    [Fact]
    public void G2_StoredOtherVersionResetsProgressButKeepsNoAds()
    {
        // A stored version of 1.1 differs from 1.2, so startup clears Best, Key and AllHint but
        // leaves NoAds at yes.
        PlayerPrefs.SetString("Version", "1.1");
        PlayerPrefs.SetString("NoAds", "yes");
        PlayerPrefs.SetInt("Best", 900);
        PlayerPrefs.SetInt("Key", 5);
        PlayerPrefs.SetString("FirstLaunch", "no");
        PlayerPrefs.SetString("AllHint", "yes");
        Assert.True(Game.tutorialOn);
        Assert.Equal("1.2", PlayerPrefs.GetString("Version"));
        Assert.Equal("yes", PlayerPrefs.GetString("NoAds"));
        Assert.Equal(0, PlayerPrefs.GetInt("Best"));
        Assert.Equal(0, PlayerPrefs.GetInt("Key"));
        Assert.Equal("no", PlayerPrefs.GetString("AllHint"));

        // A second start of the same version keeps everything and the tutorial stays off.
        PlayerPrefs.SetInt("Best", 700);
        // PlayerPrefs survive Host.Reset, as the kept Best of 700 shows.
        Host.Reset(dataFolder);
        Example.Prefabs();
        Assert.False(Game.tutorialOn);
        Assert.Equal(700, PlayerPrefs.GetInt("Best"));
    }

    [Theory]
    [InlineData(1, SystemLanguage.English, "zh-CN")]
    [InlineData(0, SystemLanguage.ChineseTraditional, "zh-TW")]
    [InlineData(0, SystemLanguage.Japanese, "ja")]
    [InlineData(0, SystemLanguage.French, "en")]
    public void G2_LanguageFollowsChannelThenSystem(int channel, SystemLanguage language, string expected)
    {
        // Channel 1 forces zh-CN even on an English system, while on channel 0 the system language
        // decides and French falls back to en.
        Host.Channel = channel;
        Host.Language = language;
        Assert.Equal(expected, Game.currentLanguageInstance.LoadedLanguage);
    }

    [Fact]
    public void G3_EveryLanguageHasTheKeysAndAMissingKeyReachesTheHostAsOops()
    {
        LanguageManager lm = Game.currentLanguageInstance;
        foreach (string code in new[] { "en", "zh-CN", "zh-TW", "ja" })
        {
            lm.ChangeLanguage(code);
            Assert.False(string.IsNullOrEmpty(lm.GetTextValue("Home.Play")));
            Assert.False(string.IsNullOrEmpty(lm.GetTextValue("Hint.Sun")));
        }
        // GetTextValue gives null for an unknown key, yet DoShowLocalString still sends the host a
        // fixed apology string in its place.
        Assert.Null(lm.GetTextValue("No.Such.Key"));
        Game.DoShowLocalString("No.Such.Key");
        Assert.Equal("Oops! Something Wrong:(", Host.HostCalls.Last(c => c.method == "doShowLocalString").args[0]);
        Game.DoShowLocalString("Home.Play");
        Assert.Equal(lm.GetTextValue("Home.Play"), Host.HostCalls.Last().args[0]);
    }
}
