/*
 * Exercises the hint, message box, shop, remove-ads, main camera, ending, score and level scenes
 * by building their objects in code. Private fields are wired with Host.Set or Fill, and time is
 * stepped with Host.Frame and Run. Each test checks outcomes through Game fields, PlayerPrefs,
 * Animator parameters and the host call log, which LastCall reads from its end. Fill uses
 * reflection to give each public or SerializeField-marked Text, Button and GameObject field its
 * own UI child of the script. Several tests run a scene twice, switching language or game state
 * between runs, to cover both branches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreensTests : GameTest
{
    // Gives each serialized Text, Button and GameObject field its own UI object, as the editor would.
    static void Fill(MonoBehaviour script)
    {
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            Type t = f.FieldType;
            // Private fields count only when marked SerializeField; fields of other types are
            // skipped.
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
            if (t != typeof(Text) && t != typeof(Button) && t != typeof(GameObject)) continue;
            // Buttons get an Image with the Button, Texts only the Text, and GameObject fields a
            // bare UI object; the GameObject itself or the matching component is stored.
            GameObject go = Example.Ui(f.Name, script.transform, t == typeof(Button) ? new[] { typeof(Image), t } : t == typeof(Text) ? new[] { t } : new Type[0]);
            f.SetValue(script, t == typeof(GameObject) ? (object)go : go.GetComponent(t));
        }
    }

    /// <summary>
    /// Returns the message text of the last MessageBox that FindObjectsOfType returns; used after a
    /// callback opens one.
    /// </summary>
    static string LastBox() { return UnityEngine.Object.FindObjectsOfType<MessageBox>().Last().textMessage.text; }
    static (string method, object[] args) LastCall() { return Host.HostCalls[Host.HostCalls.Count - 1]; }

    [Fact]
    public void G13_HintShowsPartsThenGameOverWithHpAndHintShown()
    {
        TextMesh text = null;
        // Sets the level, opens Hint with a TextMesh in its private _text field and runs one
        // frame; text is captured for the asserts.
        void HintScene(string level)
        {
            Game.currentLevelID = Game.levels.FindIndex(l => (string)l[0] == level);
            Host.OpenScene("Hint");
            text = new GameObject("Text", typeof(TextMesh)).GetComponent<TextMesh>();
            Host.Set(new GameObject("Hint").AddComponent<Hint>(), "_text", text.gameObject);
            Host.Frame();
        }
        // With two lives, the first part shows at once and the second by 2.4 s. By 4.6 s the hint
        // ends in GameOver type 0, with lives back to 3 and hintHasShown set.
        Game.hp = 2;
        HintScene("SceneGetUp0");
        Assert.Equal("Turn off the alarm clock", text.text);
        Run(2.4f);
        Assert.Equal("Turn on the lamp", text.text);
        Assert.False(Game.hintHasShown);
        Run(2.2f);
        Assert.Equal("GameOver", Host.ActiveScene);
        Assert.Equal((3, 0, true), (Game.hp, Game.gameOverType, Game.hintHasShown));

        // The BeforeEnd hint ends in GameOver type 1 within 2.1 s.
        HintScene("BeforeEnd");
        Run(2.1f);
        Assert.Equal("GameOver", Host.ActiveScene);
        Assert.Equal(1, Game.gameOverType);
    }

    [Fact]
    public void G14_DrawingHintsSetDrawIdFromTheirSlot()
    {
        Type[] hints = { typeof(HintSceneDrag0), typeof(HintRain), typeof(HintTunnel), typeof(HintStars), typeof(HintWash), typeof(HintClothing), typeof(HintHands) };
        // drawn[i] goes into drawState slot i and must come back as DrawId on that hint's
        // Animator; for example, HintWash reads slot 4 and gets 5.
        int[] drawn = { 1, 2, 1, 2, 5, 3, 1 };
        for (int i = 0; i < hints.Length; i++)
        {
            Game.drawState[i] = drawn[i];
            Host.OpenScene(hints[i].Name);
            var go = new GameObject("Drawing", typeof(Animator), hints[i]);
            Host.Frame();
            Assert.Equal(drawn[i], go.GetComponent<Animator>().GetInteger("DrawId"));
        }
    }

    [Fact]
    public void G14_ShowHintsEndWithGameOverTypeZero()
    {
        // Each hint must still be in its own scene 0.1 s before its time (2 s, or 4 s for
        // HintCallendar), and in GameOver 0.1 s after, with type reset from 1 to 0.
        foreach (var (hint, show) in new[] { (typeof(HintWork0), 2f), (typeof(HintLetter), 2f), (typeof(HintTube), 2f), (typeof(HintCallendar), 4f) })
        {
            Game.gameOverType = 1;
            Host.OpenScene(hint.Name);
            new GameObject("Hint", hint);
            Run(show - 0.1f);
            Assert.Equal(hint.Name, Host.ActiveScene);
            Run(0.2f);
            Assert.Equal(("GameOver", 0), (Host.ActiveScene, Game.gameOverType));
        }

        Game.gameOverType = 1;
        Host.OpenScene("HintCrane");
        var cranes = Enumerable.Range(0, 3).Select(i => new GameObject("Crane" + i)).ToList();
        var crane = new GameObject("HintCrane").AddComponent<HintCrane>();
        // _craneList is private; the first of the three cranes is the one checked.
        Host.Set(crane, "_craneList", cranes);
        crane.whitescreen = Example.Ui("White", null, typeof(Image));
        // At 2.5 s the white screen is half faded. The first crane's rotation is frozen from 3.2 s
        // to 5.6 s, and GameOver type 0 comes by 6.2 s.
        Run(2.5f);
        Assert.InRange(crane.whitescreen.GetComponent<Image>().color.a, 0.3f, 0.7f);
        Run(0.7f);
        Quaternion stopped = cranes[0].transform.localRotation;
        Run(2.4f);
        Assert.Equal(stopped, cranes[0].transform.localRotation);
        Assert.Equal("HintCrane", Host.ActiveScene);
        Run(0.6f);
        Assert.Equal(("GameOver", 0), (Host.ActiveScene, Game.gameOverType));
    }

    [Fact]
    public void G15_MessageBoxTellsWhichButtonClosedIt()
    {
        Button closedBy = null;
        // The four-argument box starts inactive with its texts set; Show plus a frame brings it
        // up.
        MessageBox box = Game.MessageBox("Sure?", "Yes", "No", 1);
        Assert.False(box.gameObject.activeSelf);
        Assert.Equal(("Sure?", "Yes", "No"), (box.textMessage.text, box.textOK.text, box.textCancel.text));
        // closedDelegate receives the button that closed the box; box == null uses Unity's
        // destroyed-object check, so the click must also destroy the box.
        box.closedDelegate = (b, button) => closedBy = button;
        box.Show();
        Host.Frame();
        box.btnCancel.onClick.Invoke();
        Assert.Same(box.btnCancel, closedBy);
        Assert.True(box == null);

        // The one-argument form has no Cancel button, only OK.
        MessageBox ok = Game.MessageBox("Done");
        Assert.Null(ok.btnCancel);
        ok.closedDelegate = (b, button) => closedBy = button;
        ok.Show();
        Host.Frame();
        ok.btnOK.onClick.Invoke();
        Assert.Same(ok.btnOK, closedBy);
        Assert.True(ok == null);
    }

    [Fact]
    public void G16_ShopAddsKeysOnlyWhenThePriceIsPaid()
    {
        // ShopCanvas returns the Shop on an object named ShopCanvas; buttons are indexed in
        // GetComponentsInChildren order.
        Shop shop = Game.ShopCanvas();
        Assert.Equal("ShopCanvas", shop.name);
        shop.Show();
        Host.Frame();
        Button[] buttons = shop.GetComponentsInChildren<Button>();
        Assert.Equal("币: 0", shop.tKey.text);
        Assert.True(shop.btnPrice4.activeSelf);

        // Pressing a price only asks the host to pay with that price id; keys change only on
        // OnPricePaid.
        buttons[0].onClick.Invoke();
        Run(1);
        Assert.Equal("pay", LastCall().method);
        Assert.Equal(1, LastCall().args[0]);
        Assert.Equal(0, PlayerPrefs.GetInt("Key"));

        // Price 1 gives 6 keys, price 2 sets AllHint, and price 3 adds 60 more for 66; any other
        // result opens a failure box and keeps 66.
        shop.SendMessage("OnPricePaid", "1");
        Assert.Equal("币: 6", shop.tKey.text);
        shop.SendMessage("OnPricePaid", "2");
        Assert.Equal("yes", PlayerPrefs.GetString("AllHint"));
        shop.SendMessage("OnPricePaid", "3");
        Assert.Equal(66, PlayerPrefs.GetInt("Key"));
        shop.SendMessage("OnPricePaid", "cancelled");
        Assert.Equal("解锁失败,请稍后再试", LastBox());
        Assert.Equal(66, PlayerPrefs.GetInt("Key"));

        // buttons[3] opens a failure box, while the AddKey video callback adds one key, 66 to 67;
        // buttons[4] destroys the shop after a frame.
        buttons[3].onClick.Invoke();
        Assert.Equal("视频打开失败，请稍后再试", LastBox());
        shop.SendMessage("OnRewardBasedVideoAdDidClose", "AddKey");
        Assert.Equal("币: 67", shop.tKey.text);
        buttons[4].onClick.Invoke();
        Host.Frame();
        Assert.True(shop == null);
    }

    // The RemoveAds scene: its buttons and texts, Remove Ads above Cancel.
    static RemoveAds RemoveAdsScene()
    {
        Host.OpenScene("RemoveAds");
        Example.MainCamera();
        var ads = Example.Ui("Canvas", null, typeof(Canvas)).AddComponent<RemoveAds>();
        Fill(ads);
        // Remove Ads sits at y 400 and Cancel at y 200; the test expects the script to put the
        // restore button at y 300, midway between them.
        ads.removeAds.transform.position = new Vector3(568, 400, 0);
        ads.cancel.transform.position = new Vector3(568, 200, 0);
        Host.Frame();
        return ads;
    }

    [Fact]
    public void G17_RemoveAdsAsksTheHostAndGoesHomeOnPurchase()
    {
        Assert.NotNull(Game);
        // Counts initPay calls so far, so the later count shows the Chinese Simplified scene adds
        // none.
        int initPay = Host.HostMethods.Count(m => m == "initPay");
        RemoveAds ads = RemoveAdsScene();
        Assert.Equal(("Remove Ads", "Restore", "Cancel"), (ads.tRemoveAds.text, ads.tRestore.text, ads.tCancel.text));
        Assert.False(ads.buy.gameObject.activeSelf);
        Assert.Equal(300, ads.resume.transform.position.y);
        // The English scene calls initPay with 0 during its first frame.
        Assert.Equal(("initPay", 0), (LastCall().method, (int)LastCall().args[0]));
        ads.removeAds.onClick.Invoke();
        Assert.Equal("purchase", LastCall().method);
        ads.resume.onClick.Invoke();
        Assert.Equal("restore", LastCall().method);
        // A "no" purchase result keeps the scene and leaves NoAds at "no" after a second; Cancel
        // then returns home and sends the host exitPay.
        ads.SendMessage("DidPurchaseFinish", "no");
        Run(1);
        Assert.Equal(("RemoveAds", "no"), (Host.ActiveScene, PlayerPrefs.GetString("NoAds")));
        ads.cancel.onClick.Invoke();
        Host.Frame();
        Assert.Equal(("HomeScene", "exitPay"), (Host.ActiveScene, LastCall().method));

        Host.Language = SystemLanguage.ChineseSimplified;
        ads = RemoveAdsScene();
        Assert.Equal(initPay + 1, Host.HostMethods.Count(m => m == "initPay"));
        // A "yes" result stores NoAds and returns to HomeScene.
        ads.SendMessage("DidPurchaseFinish", "yes");
        Host.Frame();
        Assert.Equal(("HomeScene", "yes"), (Host.ActiveScene, PlayerPrefs.GetString("NoAds")));
    }

    [Fact]
    public void G18_MainCameraAnswersTheHost()
    {
        // Adds MainCamera to a new main camera and runs a frame; called again at the end because
        // the scene has changed to Kitchen.
        GameObject Camera() { var cam = Example.MainCamera().gameObject; cam.AddComponent<MainCamera>(); Host.Frame(); return cam; }
        Host.OpenScene("Tutorial");
        GameObject camera = Camera();
        // TaptapQueryInAdvance stores its argument in the pref of that name, overwriting the
        // earlier value.
        camera.SendMessage("TaptapQueryInAdvance", "no");
        Assert.Equal("no", PlayerPrefs.GetString("TaptapQueryInAdvance"));
        camera.SendMessage("TaptapQueryInAdvance", "yes");
        Assert.Equal("yes", PlayerPrefs.GetString("TaptapQueryInAdvance"));
        // getLocalString answers the host with doShowLocalString and the localised text.
        camera.SendMessage("getLocalString", "TheEnd");
        Assert.Equal(("doShowLocalString", "The End"), (LastCall().method, (string)LastCall().args[0]));

        // A failed purchase leaves NoAds at "no", and an unknown TestScene name leaves the scene
        // and level 0; Kitchen loads as level 7.
        camera.SendMessage("DidPurchaseFinish", "failed");
        camera.SendMessage("TestScene", "NoSuchScene");
        Host.Frame();
        Assert.Equal(("Tutorial", 0, "no"), (Host.ActiveScene, Game.currentLevelID, PlayerPrefs.GetString("NoAds")));
        camera.SendMessage("TestScene", "Kitchen");
        Host.Frame();
        Assert.Equal(("Kitchen", 7), (Host.ActiveScene, Game.currentLevelID));

        Camera().SendMessage("DidPurchaseFinish", "yes");
        Host.Frame();
        Assert.Equal(("HomeScene", "yes"), (Host.ActiveScene, PlayerPrefs.GetString("NoAds")));
    }

    [Fact]
    public void G19_BeforeEndFadesMusicOutThenGameOverOrTheEnd()
    {
        Host.Resource("Audio/background", new AudioClip());
        HomeScene();
        var music = (AudioSource)Host.Get(Game, "audioBGM");
        // Plays the background music at volume 1 and opens BeforeEnd. The volume must be about
        // half at 1 s; by 2.1 s the music must be stopped with its volume reset to 1.
        void BeforeEnd()
        {
            Game.PlayBGM("background", 0, true);
            Game.SetBGMVolume(1);
            Game.currentLevelID = Game.levels.FindIndex(l => (string)l[0] == "BeforeEnd");
            Host.OpenScene("BeforeEnd");
            Example.MainCamera();
            new GameObject("BeforeEnd", typeof(SceneFadeInOut), typeof(BeforeEnd));
            Run(1);
            Assert.InRange(music.volume, 0.4f, 0.6f);
            Run(1.1f);
            Assert.Equal((false, 1f), (music.isPlaying, music.volume));
        }
        BeforeEnd();
        // With levels incomplete, the fade ends in GameOver type 1 and isTheEnd stays false.
        Assert.Equal(("GameOver", 1, false), (Host.ActiveScene, Game.gameOverType, Game.isTheEnd));

        // Once every level is complete, the same scene goes to End within another 0.6 s and sets
        // isTheEnd.
        for (int i = 0; i < Game.levelCompletion.Count; i++) Game.levelCompletion[i] = true;
        BeforeEnd();
        Run(0.6f);
        Assert.Equal(("End", true), (Host.ActiveScene, Game.isTheEnd));
    }

    [Fact]
    public void G19_EndCountsTheFinalScoreAndShowsTheEnd()
    {
        HomeScene();
        // timeSpend is 300, and Fill gives both ComputeScore and End their fields; prefabHPIcon is
        // a plain object until HPIcon is added.
        Game.timeSpend = 300;
        Host.OpenScene("End");
        Example.MainCamera();
        GameObject canvas = Example.Ui("Canvas", null, typeof(Canvas), typeof(Animator), typeof(AudioSource));
        var score = canvas.AddComponent<ComputeScore>();
        var end = canvas.AddComponent<End>();
        Fill(score);
        Fill(end);
        score.isEnd = true;
        score.audioCompute = canvas.GetComponent<AudioSource>();
        var icon = score.prefabHPIcon.AddComponent<HPIcon>();
        Host.Set(icon, "_text", Example.Ui("X", icon.transform, typeof(Text)));
        Host.Set(icon, "_image", Example.Ui("Heart", icon.transform, typeof(Image)));
        // screenButton starts hidden so the test can see End show it.
        end.screenButton.gameObject.SetActive(false);
        Host.Frame();
        var theEnd = (Text)Host.Get(end, "_theEnd");
        Assert.Equal("The End", theEnd.text);

        // After 8 s the screen button is shown and The End is at half alpha with Share on. The
        // total must be at least 3900, stored as Best and reported to the host.
        Run(8);
        Assert.True(end.screenButton.gameObject.activeSelf);
        Assert.Equal(0.5f, theEnd.color.a, 1);
        Assert.True(canvas.GetComponent<Animator>().GetBool("Share"));
        Assert.InRange(Game.totalScore, 3 * 300 + 3000, int.MaxValue);
        Assert.Equal(Game.totalScore, PlayerPrefs.GetInt("Best"));
        Assert.Equal(("reportScore", Game.totalScore), (LastCall().method, (int)LastCall().args[0]));
        // The screen button sets GoHome on the canvas animator.
        end.screenButton.onClick.Invoke();
        Assert.True(canvas.GetComponent<Animator>().GetBool("GoHome"));
    }

    [Fact]
    public void G20_MemoryIsTimedAndCountsTaps()
    {
        // Memory gets the HUD through _canvas and starts with a score of 99 and 0:9 shown.
        GameButtons hud = OpenLevel("Memory");
        Host.Set(new GameObject("Memory").AddComponent<Memory>(), "_canvas", hud.gameObject);
        Host.Frame();
        Assert.Equal((99, "0:9"), (Game.score, hud.textRestTime.text));
        // A world tap moves the tap text to 1; after a tap on the HUD text position, Game.tap is
        // 1.
        Host.TapWorld(Vector3.zero);
        Assert.Equal("1", hud.textTap.text);
        Host.TapFrame(hud.textTap.rectTransform.position.x, hud.textTap.rectTransform.position.y);
        Assert.Equal(1, Game.tap);
        // After 10 s the score, timer text and progress fill are all zero.
        Run(10);
        Assert.Equal((0, "0:0", 0f), (Game.score, hud.textRestTime.text, hud.imageProgress.fillAmount));
    }

    [Fact]
    public void G21_EmptySceneCountsAndShakesEveryTap()
    {
        GameButtons hud = OpenLevel("EmptyScene");
        Host.Set(new GameObject("EmptyScene").AddComponent<EmptyScene>(), "_canvas", hud.gameObject);
        Host.Frame();
        // A tap counts and starts a shake, and a second tap during the shake is not counted. After
        // 0.6 s the shake is over, so the next tap counts as 2 and shakes again.
        Host.TapFrame(hud.textTap.rectTransform.position.x, hud.textTap.rectTransform.position.y);
        Assert.Equal(("1", true), (hud.textTap.text, Game.isShaking));
        Host.TapWorld(Vector3.zero);
        Assert.Equal("1", hud.textTap.text);
        Run(0.6f);
        Assert.False(Game.isShaking);
        Host.TapWorld(Vector3.zero);
        Assert.Equal(("2", true), (hud.textTap.text, Game.isShaking));
    }

    [Fact]
    public void G22_GameSceneSetsTheFirstHitObjectsBool()
    {
        Host.OpenScene("GameScene");
        Example.MainCamera();
        var animator = new GameObject("GameScene", typeof(Animator)).GetComponent<Animator>();
        // Clock and lamp sit close together on the left, the bed below, slippers and curtain to
        // the right; a tap at (0, 4) hits none and sets no bool.
        GameObject clock = Thing("Clock", -4, 0, 2, 2), lamp = Thing("Lamp", -3, 0, 2, 2), bed = Thing("Bed", 0, -3, 4, 1);
        GameObject slippers = Thing("Slippers", 3, -4), curtain = Thing("Curtain", 5, 2, 2, 4);
        var scene = animator.gameObject.AddComponent<GameScene>();
        Host.Set(scene, "_alarmClock", clock); Host.Set(scene, "_desklamp", lamp); Host.Set(scene, "_bed", bed);
        Host.Set(scene, "_slippers", slippers); Host.Set(scene, "_curtain", curtain);
        Host.Frame();
        string[] bools = { "TurnOffAlarmClock", "TurnOnDeskLamp", "GetUp", "PutOnSlipers", "GragCurtain" };
        Host.TapWorld(new Vector3(0, 4, 0));
        Assert.DoesNotContain(bools, animator.GetBool);
        // The point at -3.5 sets only the clock's bool while the clock is active; once the clock
        // is hidden, the same tap reaches the lamp.
        Host.TapWorld(new Vector3(-3.5f, 0, 0));
        Assert.Equal((true, false), (animator.GetBool("TurnOffAlarmClock"), animator.GetBool("TurnOnDeskLamp")));
        clock.SetActive(false);
        Host.TapWorld(new Vector3(-3.5f, 0, 0));
        Tap(bed); Tap(slippers);
        // The curtain's bool stays off until the curtain itself is tapped, and then all five bools
        // are set.
        Assert.False(animator.GetBool("GragCurtain"));
        Tap(curtain);
        Assert.All(bools, b => Assert.True(animator.GetBool(b)));
    }

    [Fact]
    public void G23_BridgeStatesBirdsAndFadeToSprite()
    {
        GameButtons hud = OpenLevel("Bridge");
        var animator = new GameObject("Bridge", typeof(Animator)).GetComponent<Animator>();
        GameObject star = Thing("Star", 0, 3);
        star.SetActive(false);
        var fade = new GameObject("Fade").AddComponent<FadeToSprite>();
        var cover = new GameObject("Cover", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        cover.transform.SetParent(fade.transform, false);
        cover.enabled = false;
        var bridge = animator.gameObject.AddComponent<Bridge>();
        Host.Set(bridge, "_canvas", hud.gameObject);
        // _canvas and _starList are private; fade.OnFadeOutEnd is wired to the bridge's
        // OnFadeOutEnd so the end of the fade reaches Bridge.
        Host.Set(bridge, "_starList", new List<GameObject> { star });
        Host.Wire(fade.OnFadeOutEnd, bridge, "OnFadeOutEnd");
        Host.Frame();
        animator.Play("animStars");
        // Entering DefaultState in animStars shows the hidden star within 2.1 s.
        new DefaultState().OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        Run(2.1f);
        Assert.True(star.activeSelf);

        var bird = new GameObject("Bird", typeof(Animator)).GetComponent<Animator>();
        // Both state types must move the bird the same way: 0.025 above the pass's starting z
        // after a fly update, and 0.02 above it after a slide update.
        foreach (StateMachineBehaviour state in new StateMachineBehaviour[] { new DefaultState(), new FlyState() })
        {
            float z = bird.transform.position.z;
            bird.Play("animBirdFly");
            state.OnStateUpdate(bird, bird.GetCurrentAnimatorStateInfo(0), 0);
            Assert.Equal(z + 0.025f, bird.transform.position.z, 5);
            bird.Play("animBirdSlide");
            state.OnStateUpdate(bird, bird.GetCurrentAnimatorStateInfo(0), 0);
            Assert.Equal(z + 0.02f, bird.transform.position.z, 5);
        }

        // Fading out pauses time with timeScale 0 and shows the cover half faded at 0.5 s; by 2.2
        // s time runs again and the scene is GameOver type 0.
        fade.FadeOut();
        Run(0.5f);
        Assert.Equal((0f, true), (Time.timeScale, cover.enabled));
        Assert.InRange(cover.color.a, 0.3f, 0.7f);
        Run(1.7f);
        Assert.Equal((1f, "GameOver", 0), (Time.timeScale, Host.ActiveScene, Game.gameOverType));
    }

    [Fact]
    public void G23_FlashUnlockSecretTrafficAndUV()
    {
        HomeScene();
        Host.OpenScene("SceneCity");
        FlashLight ever = new GameObject("Ever", typeof(SpriteRenderer)).AddComponent<FlashLight>();
        FlashLight once = new GameObject("Once", typeof(SpriteRenderer)).AddComponent<FlashLight>();
        once.loopCount = 1;
        Unlock unlock = new GameObject("Unlock", typeof(SpriteRenderer)).AddComponent<Unlock>();
        var secret = new GameObject("Secret", typeof(SpriteRenderer)).AddComponent<Secret>();
        secret.GetComponent<SpriteRenderer>().sortingOrder = 4;
        // Four clue prefabs; with currentSecretId 2, the Secret must spawn the clue at
        // Game.secretIdList[2] as a child, with the secret's sorting order 4.
        secret.prefabSecretList = Enumerable.Range(0, 4).Select(i => Host.Prefab("Clue" + i, () => new GameObject("Clue" + i, typeof(SpriteRenderer)))).ToList();
        secret.currentSecretId = 2;
        var traffic = new GameObject("Traffic", typeof(Animator)).AddComponent<Traffic>();
        GameObject car0 = new GameObject("Car0", typeof(SpriteRenderer)), car1 = new GameObject("Car1", typeof(SpriteRenderer));
        Host.Set(traffic, "_car0", car0); Host.Set(traffic, "_car1", car1);
        var road = new GameObject("Road", typeof(MeshRenderer)).AddComponent<TrafficUV>().GetComponent<MeshRenderer>();
        Host.Frame();
        Transform clue = secret.transform.GetChild(0);
        Assert.Equal(("Clue" + Game.secretIdList[2] + "(Clone)", 4), (clue.name, clue.GetComponent<SpriteRenderer>().sortingOrder));
        // On start, car1 is grey with full alpha, the traffic animator is off and the road
        // material has alpha 0.5.
        Color car = car1.GetComponent<SpriteRenderer>().color;
        Assert.True(car.r == car.g && car.g == car.b && car.a == 1);
        Assert.False(traffic.GetComponent<Animator>().enabled);
        Assert.Equal(0.5f, road.material.color.a);
        // Two showOnce calls, the second at 0.5 s, leave Unlock inactive 0.6 s later.
        unlock.showOnce();

        Run(0.5f);
        Assert.Equal(16 / 30f, road.material.mainTextureOffset.x, 3);
        Assert.InRange(ever.GetComponent<SpriteRenderer>().color.a, 0.3f, 0.7f);
        Assert.InRange(unlock.GetComponent<SpriteRenderer>().color.a, 0.85f, 1f);
        unlock.showOnce();
        Run(0.6f);
        Assert.False(unlock.gameObject.activeSelf);
        Run(1.6f);
        Assert.InRange(ever.GetComponent<SpriteRenderer>().color.a, 0.3f, 0.8f);
        // By 2.7 s the once-only flash with loopCount 1 is fully transparent while the endless one
        // is still mid-blink; the traffic animator is on by 9.2 s, and the road offset stays
        // within 0 to 5.
        Assert.Equal(0, once.GetComponent<SpriteRenderer>().color.a);
        Run(6.5f);
        Assert.True(traffic.GetComponent<Animator>().enabled);
        Assert.InRange(road.material.mainTextureOffset.x, 0, 5);
    }
}
