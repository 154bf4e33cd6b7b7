/*
 * Drives the home menu, tutorial, game-over and score screens through Host and Game, building each
 * scene's UI in code before its scripts start. Each test sets Game or PlayerPrefs state first and
 * opens a scene. It then invokes button clicks or SendMessage callbacks and checks scene changes,
 * host calls and texts. GameOver calls Game.GameOverWithType for a named level, then ScoreScreen
 * builds the canvas and Fill assigns its public Text, Button and GameObject fields by reflection.
 * LastLevel reuses ScoreScreen for the End screen and runs eight seconds of frames at a chosen
 * frame time, so scores at different rates can be compared.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuScoreTests : GameTest
{
    [Fact]
    public void G4_HomeMenuShowsTextsDealsSecretsTogglesAndPlays()
    {
        // Checked first so the later click on TutorialButton is known to flip it from on to off.
        Assert.True(Game.tutorialOn);
        // Best, drawState slot 0 and the extra completion entry are set before HomeScene, so the
        // later asserts show it reads Best and resets drawState and levelCompletion instead of
        // keeping them.
        PlayerPrefs.SetInt("Best", 1234);
        Game.drawState[0] = 1;
        Game.levelCompletion.Add(true);
        MenuButtons menu = HomeScene();
        Assert.Equal("Best : 1234", menu.textBest.text);
        Assert.Equal("Hidden secrets", menu.Title.text);
        Assert.Equal("Play", menu.Play.text);
        Assert.Equal("Tutorial On", menu.Tutorial.text);
        Assert.Same(menu.tutorialOn, menu.TutorialButton.image.sprite);
        // Each of the seven secret lists must have one or two entries set after HomeScene; only
        // the count is checked, so any choice of entries passes.
        foreach (var list in new[] { Game.coinState, Game.umbrellaState, Game.markerState, Game.milkState, Game.craneState, Game.letterState, Game.flowerState })
            Assert.InRange(list.Count(b => b), 1, 2);
        Assert.True(Game.hpBonusState[0]);
        // Entry 0 must be set, and three to six of the remaining entries.
        Assert.InRange(Game.hpBonusState.Skip(1).Count(b => b), 3, 6);
        Assert.True(Game.ballonState.Single());
        Assert.Equal(new bool[4], Game.pictureState);
        // All seven slots are back to -1, so the 1 written into slot 0 before HomeScene is gone.
        Assert.Equal(Enumerable.Repeat(-1, 7), Game.drawState);
        // There must be as many not-completed entries as there are levels.
        Assert.Equal(Game.levels.Count, Game.levelCompletion.Count(c => !c));

        // With the tutorial still on, Play only queues the Tutorial scene; the second Play below,
        // after the tutorial is turned off, loads SceneGetUp0 instead.
        menu.PlayButton.onClick.Invoke();
        Assert.Equal("Tutorial", Host.PendingScene);
        menu.TutorialButton.onClick.Invoke();
        Assert.False(Game.tutorialOn);
        Assert.Same(menu.tutorialOff, menu.TutorialButton.image.sprite);
        Assert.Equal("Tutorial Off", menu.Tutorial.text);
        // Clicked twice to show the music toggles both ways and swaps its sprite each time.
        menu.MusicButton.onClick.Invoke();
        Assert.False(Game.musicOn);
        Assert.Same(menu.musicOff, menu.MusicButton.image.sprite);
        menu.MusicButton.onClick.Invoke();
        Assert.True(Game.musicOn);
        Assert.Same(menu.musicOn, menu.MusicButton.image.sprite);
        menu.MoreButton.onClick.Invoke();
        Assert.Equal("more", Host.HostMethods.Last());
        menu.AboutMeButton.onClick.Invoke();
        Assert.Single(Application.openedUrls);
        // ActiveScene changes only after Host.Frame; with the tutorial off, Play starts at level
        // 2.
        menu.PlayButton.onClick.Invoke();
        Host.Frame();
        Assert.Equal("SceneGetUp0", Host.ActiveScene);
        Assert.Equal(2, Game.currentLevelID);
    }

    [Fact]
    public void G4_RemoveAdsByChannelNoAdsAndLanguageAndThePurchaseCallback()
    {
        MenuButtons menu = HomeScene();
        // RemoveAds starts visible before any purchase result.
        Assert.True(menu.RemoveAds.gameObject.activeSelf);
        // The failed and cancelled results each open a message box of that name and leave NoAds at
        // "no".
        menu.SendMessage("DidPurchaseFinishFromAndroid", "failed");
        Shown("Purchase Failed");
        menu.SendMessage("DidPurchaseFinishFromAndroid", "cancel");
        Shown("Purchase Cancel");
        Assert.Equal("no", PlayerPrefs.GetString("NoAds"));
        menu.RemoveAds.onClick.Invoke();
        Assert.Equal("RemoveAds", Host.PendingScene);
        // A "yes" result both stores NoAds and queues HomeScene, so the Frame below reloads the
        // menu.
        menu.SendMessage("DidPurchaseFinishFromAndroid", "yes");
        Assert.Equal("yes", PlayerPrefs.GetString("NoAds"));
        Assert.Equal("HomeScene", Host.PendingScene);
        Host.Frame();

        // A fresh HomeScene reads NoAds and hides the button.
        Assert.False(HomeScene().RemoveAds.gameObject.activeSelf);
        PlayerPrefs.SetString("NoAds", "no");
        // With NoAds back to "no", Chinese Simplified alone hides the button; after returning to
        // English, channel 2 alone hides it too.
        Host.Language = SystemLanguage.ChineseSimplified;
        Assert.False(HomeScene().RemoveAds.gameObject.activeSelf);
        Host.Language = SystemLanguage.English;
        Host.Channel = 2;
        Assert.False(HomeScene().RemoveAds.gameObject.activeSelf);
    }

    [Fact]
    public void G5_TutorialShowsEachLineFourSecondsThenLoadsLevel2()
    {
        Assert.True(Game.tutorialOn);
        // The tutorial text is one localised string split on commas, and the test needs exactly
        // four lines.
        string[] lines = LanguageManager.Instance.GetTextValue("Tutorial.Text").Split(',');
        Assert.Equal(4, lines.Length);
        Host.OpenScene("Tutorial");
        Example.MainCamera();
        TextMesh text = new GameObject("CenterText").AddComponent<TextMesh>();
        // Tutorial gets its TextMesh through the private _centerText field, set before the first
        // frame starts it.
        Host.Set(new GameObject("Tutorial").AddComponent<Tutorial>(), "_centerText", text.gameObject);
        Host.Frame();
        Assert.Equal(lines[0], text.text);
        Run(5.5f);
        Assert.Equal(lines[1], text.text);
        Assert.InRange(text.color.a, 0.3f, 0.7f);
        for (int i = 1; i < 4; i++)
        {
            Run(i == 1 ? 2.5f : 6);
            Assert.Equal(lines[i], text.text);
            Assert.True(text.color.a > 0.9f);
        }
        // At 21.5 s the scene is still Tutorial; by 22.5 s SceneGetUp0 is loaded as level 2.
        Run(1.5f);
        Assert.Equal("Tutorial", Host.ActiveScene);
        Run(1);
        Assert.Equal("SceneGetUp0", Host.ActiveScene);
        Assert.Equal(2, Game.currentLevelID);
    }

    [Fact]
    public void G11_TypeZeroCostsOneHpAndContinueReloadsTheLevelOrItsDrawing()
    {
        HomeScene();
        // Type 0 takes one life, leaving 2 here and then 1 after the Kitchen game over. It shows
        // gameOverType0 with the hint button and no shop, and asks the host for an interstitial
        // ad.
        GameOverScene over = GameOver("SceneDrag0", 0);
        Assert.Equal(2, Game.hp);
        Assert.True(over.gameOverType0.activeSelf);
        Assert.False(over.gameOverType1.activeSelf);
        Assert.True(over.btnHint.activeSelf);
        Assert.False(over.btnShop.activeSelf);
        Assert.Equal("Continue", over.txtContinue.text);
        Assert.Contains("ShowInterstialAd", Host.HostMethods);
        // Continue from SceneDrag0 opens DrawDrag, while from Kitchen it reopens Kitchen.
        over.btnContinue.onClick.Invoke();
        Host.Frame();
        Assert.Equal("DrawDrag", Host.ActiveScene);

        over = GameOver("Kitchen", 0);
        Assert.Equal(1, Game.hp);
        // With NoAds set to "yes", the hint button queues the Hint scene.
        PlayerPrefs.SetString("NoAds", "yes");
        over.btnHint.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Hint", Host.PendingScene);
        over.btnContinue.onClick.Invoke();
        Host.Frame();
        Assert.Equal("Kitchen", Host.ActiveScene);
    }

    [Fact]
    public void G11_NoHpLeftOffersTheRewardVideoThenFailsToTheScoreView()
    {
        HomeScene();
        Game.hp = 1;
        GameOverScene over = GameOver("Kitchen", 0);
        // Starting from 1 life, type 0 leaves 0, so Continue offers a reward video instead of
        // replaying.
        Assert.Equal(0, Game.hp);
        over.btnContinue.onClick.Invoke();
        Shown("Reward Video").btnOK.onClick.Invoke();
        Assert.Equal("AskForShowRewardBasedVideo", Host.HostMethods.Last());
        // OK on Reward Failed switches the animator to GameOverId 1 with Share on; the home button
        // is not shown at once but is shown by 1.1 s.
        Shown("Reward Failed").btnOK.onClick.Invoke();
        Animator animator = over.GetComponent<Animator>();
        Assert.Equal(1, animator.GetInteger("GameOverId"));
        Assert.True(animator.GetBool("Share"));
        Assert.False(over.btnScreenHome.gameObject.activeSelf);
        Run(1.1f);
        Assert.True(over.btnScreenHome.gameObject.activeSelf);

        // One video request raised rewardCount to 1; at 3, Continue opens no message box at all.
        Assert.Equal(1, Game.rewardCount);
        Game.rewardCount = 3;
        over.btnContinue.onClick.Invoke();
        Host.Frame();
        Assert.Empty(Object.FindObjectsOfType<MessageBox>());
        over.btnScreenHome.onClick.Invoke();
        Host.Frame();
        Assert.Equal("HomeScene", Host.ActiveScene);
    }

    [Fact]
    public void G11_ChannelTwoSpendsAKeyOrOffersTheShop()
    {
        Host.Channel = 2;
        HomeScene();
        // One key and one life: the game over leaves 0 lives, and on channel 2 the shop button is
        // shown.
        PlayerPrefs.SetInt("Key", 1);
        Game.hp = 1;
        GameOverScene over = GameOver("Kitchen", 0);
        Assert.True(over.btnShop.activeSelf);
        over.btnContinue.onClick.Invoke();
        // OK on Key Continue spends the key and restores 3 lives.
        Shown("Key Continue").btnOK.onClick.Invoke();
        Assert.Equal(0, PlayerPrefs.GetInt("Key"));
        Assert.Equal(3, Game.hp);
        // With no key left, the hint opens Key Hint and then Go To Shop, whose OK adds a Shop
        // while the scene stays GameOver.
        over.btnHint.GetComponent<Button>().onClick.Invoke();
        Shown("Key Hint").btnOK.onClick.Invoke();
        Shown("Go To Shop").btnOK.onClick.Invoke();
        Assert.NotNull(Object.FindObjectOfType<Shop>());
        Assert.Equal("GameOver", Host.ActiveScene);
    }

    [Fact]
    public void G11_OtherTypesShowTheFoundSecretsAndTheVideoCallbacksAct()
    {
        HomeScene();
        // All markers are cleared, so sMarker must show; coins still have one or two entries set
        // from HomeScene, and sCoin stays hidden.
        for (int i = 0; i < Game.markerState.Count; i++) Game.markerState[i] = false;
        // Type 1 costs no life and shows gameOverType1 with GameOverId 1.
        GameOverScene over = GameOver("Kitchen", 1);
        Animator animator = over.GetComponent<Animator>();
        Assert.Equal(3, Game.hp);
        Assert.True(over.gameOverType1.activeSelf);
        Assert.Equal(1, animator.GetInteger("GameOverId"));
        Assert.True(over.sMarker.activeSelf);
        Assert.False(over.sCoin.activeSelf);

        // Each video callback string picks an action. AddHP restores 3 lives from 0 and sets
        // GameOverId 0, HideHint opens Hint Cancel, GameOver returns to id 1 and hides the hint
        // button, and ShowHint queues Hint.
        Game.hp = 0;
        over.SendMessage("OnRewardBasedVideoAdDidClose", "AddHP");
        Assert.Equal(3, Game.hp);
        Assert.Equal(0, animator.GetInteger("GameOverId"));
        over.SendMessage("OnRewardBasedVideoAdDidClose", "HideHint");
        Shown("Hint Cancel");
        over.SendMessage("OnRewardBasedVideoAdDidClose", "GameOver");
        Assert.Equal(1, animator.GetInteger("GameOverId"));
        Assert.False(over.btnHint.activeSelf);
        over.SendMessage("OnRewardBasedVideoAdDidClose", "ShowHint");
        Assert.Equal("Hint", Host.PendingScene);
    }

    [Fact]
    public void G12_LastLevelScoreIsTheSameAtAnyFrameRateAndBestOnlyRises()
    {
        HomeScene();
        PlayerPrefs.SetInt("Best", 100);
        // Frame time 1/30 with no reward video and 5 taps.
        ComputeScore cs = LastLevel(1 / 30f, 0, 5);
        // 3 x 300 + 3000 - 5 x 10 + (1.25 x 360 - 100) x 5 + 500
        Assert.Equal(6100, Game.totalScore);
        // Best rises from 100 to the new total, and the host gets reportScore twice, both times
        // with 6100.
        Assert.Equal(6100, PlayerPrefs.GetInt("Best"));
        Assert.Equal(new object[] { 6100, 6100 }, Host.HostCalls.Where(c => c.method == "reportScore").Select(c => c.args[0]));
        Assert.Equal("Completion : 100%", cs.Completion.text);
        Assert.Equal("Score : 6100", cs.prefabScore.GetComponentInChildren<Text>().text);
        Assert.Equal("X 0", cs.prefabHPIcon.GetComponentInChildren<Text>().text);
        Assert.True(cs.GetComponent<Animator>().GetBool("Share"));

        // With Best already at 7000, the same 6100 from 1/60 s frames, twice as many of them,
        // leaves Best unchanged.
        PlayerPrefs.SetInt("Best", 7000);
        LastLevel(1 / 60f, 0, 5);
        Assert.Equal(6100, Game.totalScore);
        Assert.Equal(7000, PlayerPrefs.GetInt("Best"));
        // A reward video used: no lives bonus; taps floor the score at 0.
        LastLevel(1 / 30f, 1, 1000);
        // Trace: (1.25 x 360 - 100) x 5 + 500 = 1750 + 500 = 2250, so the terms before it add
        // nothing once 1000 taps cost 10000.
        Assert.Equal(2250, Game.totalScore);
    }

    [Fact]
    public void G12_ShareSendsTheScreenshotToEachPlatform()
    {
        HomeScene();
        Game.tap = 5;
        GameOverScene over = GameOver("Kitchen", 1);
        ComputeScore cs = over.GetComponent<ComputeScore>();
        // A type 1 game over shows the tap count and hides TimeLeft; Sina is hidden in English.
        Assert.Equal("Taps : 5", cs.Tap.text);
        Assert.False(cs.TimeLeft.gameObject.activeSelf);
        Assert.False(cs.btnSina.gameObject.activeSelf);
        // Sharing hides the share buttons and shows Title; 3.2 s later the buttons are back and
        // Title is hidden.
        cs.btnTwitter.onClick.Invoke();
        cs.btnFacebook.onClick.Invoke();
        Assert.False(cs.btnTwitter.gameObject.activeSelf);
        Assert.True(over.Title.activeSelf);
        Run(3.2f);
        Assert.True(cs.btnTwitter.gameObject.activeSelf);
        Assert.False(over.Title.activeSelf);

        // In Chinese Simplified, Twitter is hidden and Wechat and Sina are used; Wechat is
        // recorded as WEIXIN_CIRCLE.
        Host.Language = SystemLanguage.ChineseSimplified;
        cs = GameOver("Kitchen", 1).GetComponent<ComputeScore>();
        Assert.False(cs.btnTwitter.gameObject.activeSelf);
        cs.btnWechat.onClick.Invoke();
        cs.btnSina.onClick.Invoke();
        Run(3.2f);
        // All four shares, in click order, must point at the same screenshot file under
        // persistentDataPath.
        string path = Application.persistentDataPath + "/" + ComputeScore.STATISTIC_SCREENSHOT;
        Assert.True(File.Exists(path));
        Assert.Equal(new[] { Platform.TWITTER, Platform.FACEBOOK, Platform.WEIXIN_CIRCLE, Platform.SINA }, UMSocial.shares.Select(s => s.platform));
        Assert.All(UMSocial.shares, s => Assert.Equal(path, s.imagePath));
    }

    // The shown message box of that name, after the frame that starts it.
    static MessageBox Shown(string name)
    {
        Host.Frame();
        // Single throws when no box, or more than one, has that name, so each call checks that
        // exactly one such box is up.
        return Object.FindObjectsOfType<MessageBox>().Single(b => b.name == name);
    }

    // GameOverWithType on the level, then the GameOver scene as the host builds it, started.
    static GameOverScene GameOver(string level, int type)
    {
        // Level rows hold their name at index 0; an unknown name gives -1.
        Game.currentLevelID = Game.levels.FindIndex(l => (string)l[0] == level);
        Game.GameOverWithType(type);
        // One frame after GameOverWithType, ScoreScreen builds the GameOver scene; a second frame
        // runs the new scripts' start.
        Host.Frame();
        GameOverScene over = ScoreScreen(true).GetComponent<GameOverScene>();
        Host.Frame();
        return over;
    }

    // The last level's score count: 3 lives, 100 s played, at the given frame time.
    static ComputeScore LastLevel(float frame, int rewards, int taps)
    {
        ComputeScore cs = ScoreScreen(false);
        // isEnd and the game state are set before the first frame so that Compute(true) counts the
        // end-of-game score.
        cs.isEnd = true;
        Game.hp = 3; Game.rewardCount = rewards; Game.tap = taps; Game.timeSpend = 100;
        Host.Frame(frame);
        cs.Compute(true);
        // Frames covering 8 s: 240 at 1/30 s or 480 at 1/60 s, so both rates run for the same
        // time.
        Host.Frames((int)(8 / frame), frame);
        return cs;
    }

    // The score screen (GameOver or End): its scripts' fields filled as the editor would.
    static ComputeScore ScoreScreen(bool gameOver)
    {
        Host.OpenScene(gameOver ? "GameOver" : "End");
        Example.MainCamera();
        // One canvas root carries Canvas, Animator and AudioSource, so both scripts find their
        // animator and sound on the same object.
        GameObject root = Example.Ui("Canvas", null, typeof(Canvas), typeof(Animator), typeof(AudioSource));
        if (gameOver)
        {
            GameOverScene over = Fill(root.AddComponent<GameOverScene>(), root.transform);
            over.canvas = root;
            // The home button starts hidden so tests can see the script show it.
            over.btnScreenHome.gameObject.SetActive(false);
        }
        ComputeScore cs = Fill(root.AddComponent<ComputeScore>(), root.transform);
        cs.audioCompute = root.GetComponent<AudioSource>();
        cs.prefabHPIcon = Example.Ui("HPIcon", root.transform, typeof(HPIcon));
        // HPIcon and score get their child Text and Image through private fields set by Host.Set.
        Host.Set(cs.prefabHPIcon.GetComponent<HPIcon>(), "_text", Example.Ui("Text", cs.prefabHPIcon.transform, typeof(Text)));
        Host.Set(cs.prefabHPIcon.GetComponent<HPIcon>(), "_image", Example.Ui("Image", cs.prefabHPIcon.transform, typeof(Image)));
        cs.prefabScore = Example.Ui("Score", root.transform, typeof(score));
        Host.Set(cs.prefabScore.GetComponent<score>(), "_text", Example.Ui("Text", cs.prefabScore.transform, typeof(Text)));
        cs.prefabScore.SetActive(false);
        return cs;
    }

    // Texts, buttons and objects for the public fields; plain objects start hidden, buttons shown.
    static T Fill<T>(T script, Transform parent) where T : MonoBehaviour
    {
        // GetFields() returns only public fields, so private serialized ones are left unset.
        foreach (FieldInfo f in typeof(T).GetFields())
        {
            // A name starting with btn marks a button: it gets a Button component and stays
            // active, even on GameObject fields such as btnHint, which tests click through
            // GetComponent<Button>.
            bool button = f.Name.StartsWith("btn");
            if (f.FieldType == typeof(Text))
                f.SetValue(script, Example.Ui(f.Name, parent, typeof(Text)).GetComponent<Text>());
            else if (f.FieldType == typeof(Button) || f.FieldType == typeof(GameObject))
            {
                // Other GameObject fields get an Animator and start hidden, so asserts that they
                // are active show the script turned them on.
                GameObject go = Example.Ui(f.Name, parent, typeof(Image), button ? typeof(Button) : typeof(Animator));
                go.SetActive(button);
                f.SetValue(script, f.FieldType == typeof(Button) ? (object)go.GetComponent<Button>() : go);
            }
        }
        return script;
    }
}
