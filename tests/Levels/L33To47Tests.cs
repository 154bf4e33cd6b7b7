/*
 * Plays levels 33 to 47, several as theories over their variants. Level goes into a level, stores
 * the HUD and Game.currentLevelID in hud and levelId, and returns the script on a new level
 * object. Tests then set private fields through Set, build objects with Thing, Solid or Many, and
 * drive taps, misses and frames. FadeLoss wires a fade's end to the level for scenes where a wrong
 * pick fades to GameOver. Clear stands in for what a player can tap, and RunToLoad waits on a
 * scene change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class L33To47Tests : GameTest
{
    /// <summary>
    /// Set by each Level call. hud.textTap and Game.levelCompletion[levelId] refer to the last
    /// level opened.
    /// </summary>
    GameButtons hud;
    int levelId;

    // The level's object as its scene holds it: the script with the HUD canvas, an Animator, an
    // AudioSource and, where the level has one, a SceneFadeInOut.
    MonoBehaviour Level(Type type, string scene, bool fade = true)
    {
        hud = OpenLevel(scene);
        levelId = Game.currentLevelID;
        // Holds an Animator and an AudioSource; the fade component is optional below.
        var go = new GameObject(scene, typeof(Animator), typeof(AudioSource));
        if (fade) go.AddComponent<SceneFadeInOut>();
        // AddComponent(Type) lets theories pass the level type as data; the cast needs the type to
        // be a MonoBehaviour.
        var script = (MonoBehaviour)go.AddComponent(type);
        Host.Set(script, "_canvas", hud.gameObject);
        return script;
    }
    /// <summary>
    /// Typed form, for tests that use the script's own members.
    /// </summary>
    T Level<T>(string scene, bool fade = true) where T : MonoBehaviour { return (T)Level(typeof(T), scene, fade); }

    // Serialized fields as the editor sets them: name, value, name, value...
    static void Set(object target, params object[] pairs)
    {
        // Pairs are read two at a time: an odd count throws at pairs[i + 1], and a name that is
        // not a string fails the cast.
        for (int i = 0; i < pairs.Length; i += 2) Host.Set(target, (string)pairs[i], pairs[i + 1]);
    }

    // A sprite with a 3D box collider, as the pickups and the 3D scenes have.
    static GameObject Solid(string name, float x, float y, float size = 1)
    {
        var go = new GameObject(name, typeof(SpriteRenderer));
        go.transform.position = new Vector3(x, y, 0);
        // Sprite and collider share size, so size 2 gives a 2 by 2 sprite and a 2 by 2 by 2 box.
        go.GetComponent<SpriteRenderer>().sprite = new Sprite(name, new Vector2(size, size));
        go.AddComponent<BoxCollider>().size = Vector3.one * size;
        return go;
    }

    // The FadeToSprite of a fade loss, two sprites, its OnFadeOutEnd wired to the level's.
    static FadeToSprite FadeLoss(MonoBehaviour level)
    {
        var fts = new GameObject("Fade").AddComponent<FadeToSprite>();
        for (int i = 0; i < 2; i++) new GameObject("Sprite", typeof(SpriteRenderer)).transform.SetParent(fts.transform);
        Host.Wire(fts.OnFadeOutEnd, level, "OnFadeOutEnd");
        // Sets the level's fts field, so the fade wired above is the one the level uses.
        Host.Set(level, "fts", fts);
        return fts;
    }

    // A tap on an empty point shakes; the shake is waited out.
    static void Miss(float x, float y)
    {
        Host.TapWorld(new Vector3(x, y, 0));
        Assert.True(Game.isShaking);
        Run(0.6f);
    }

    // Whether a player sees the object with nothing over it (and below the HUD).
    static bool Clear(GameObject go)
    {
        Vector3 p = go.transform.position;
        // Three checks: active in the hierarchy, |y| under 4, and a zero-length 2D raycast at its
        // position returning this object. Something in front or no 2D collider gives false, and
        // the null-conditional makes a miss false instead of throwing.
        return go.activeInHierarchy && Mathf.Abs(p.y) < 4 && Physics2D.Raycast(p, Vector2.zero).collider?.gameObject == go;
    }

    // Runs frames until the scene changes: the next scene's camera is not built here.
    static void RunToLoad(float seconds)
    {
        string scene = Host.ActiveScene;
        // Stops at the first frame the scene name differs, or when the time runs out, advancing t
        // by Host.FrameTime per frame.
        for (float t = 0; t < seconds && Host.ActiveScene == scene; t += Host.FrameTime) Host.Frame();
    }

    static List<GameObject> Many(string name, int count, Func<int, GameObject> make)
    {
        // Each name is name plus index, e.g. Many("Star", 5, ...) gives Star0 to Star4, replacing
        // whatever make set.
        return Enumerable.Range(0, count).Select(i => { GameObject go = make(i); go.name = name + i; return go; }).ToList();
    }

    [Theory, InlineData(true), InlineData(false)]
    public void L33_Tube_StoppedAtAGateEndsElseGameOver(bool steady)
    {
        HomeScene();
        var tube = Level<SceneTube>("Tube");
        GameObject head = new GameObject("Head"), tail = new GameObject("Tail"), area = Thing("TouchArea", 0, -3, 16, 3);
        // Head at half scale with the tail as its child.
        head.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        tail.transform.SetParent(head.transform);
        // Six inactive passengers with polygon colliders, each given a rightward direction below.
        var people = Many("Man", 6, i => new GameObject("", typeof(SpriteRenderer), typeof(PolygonCollider2D)));
        people.ForEach(p => p.SetActive(false));
        var bonus = Solid("HPBonus", -6, 2).AddComponent<HPBonus>();
        var umbrella = Solid("Umbrella", 6, 2).AddComponent<Umbrella>();
        bonus.icon = bonus.gameObject;
        // The umbrella holds the first true umbrella slot; tapping it must clear all of them.
        umbrella.Id = Game.umbrellaState.IndexOf(true);
        Set(tube, "_peopleList", people, "_directionList", Enumerable.Repeat(Vector3.right, 6).ToList(), "_head", head,
            "_carriage", Thing("Carriage", 20, 8, 2, 1), "_tail", tail, "_gateLeft", Thing("GateL", -3, 0), "_gateRight", Thing("GateR", 3, 0),
            "_touchArea", area, "_hpBonus", bonus.gameObject, "_prefabUmbrella", umbrella.gameObject);

        // The bonus must raise hp to 4; opening the level sets picture slot 3.
        Tap(bonus.gameObject);
        Assert.Equal(4, Game.hp);
        Tap(umbrella.gameObject);
        Assert.DoesNotContain(true, Game.umbrellaState);
        Assert.True(Game.pictureState[3]);
        Miss(0, 2);
        // Three taps so far (bonus, umbrella and the miss) give "3".
        Assert.Equal("3", hud.textTap.text);

        // After 1.6 s the bonus must be gone.
        Run(1.6f);
        Assert.False(bonus.gameObject.activeSelf);
        // A tap every 0.1 s; a slower second tap leaves the train half a carriage off.
        for (int i = 0; i < 7; i++)
        {
            Tap(area);
            // The first tap on the touch area must set the audio volume to 0.5.
            if (i == 0) Assert.Equal(0.5f, tube.GetComponent<AudioSource>().volume);
            // Two frames between taps, or three after the first when not steady; after seven taps
            // the volume must be near 0.
            Host.Frames(i == 0 && !steady ? 3 : 2);
        }
        Assert.True(tube.GetComponent<AudioSource>().volume < 0.01f);
        Run(2);
        // Steady taps lead to Vendor and mark the level complete; otherwise GameOver with the
        // level left incomplete.
        Assert.Equal(steady ? "Vendor" : "GameOver", Host.ActiveScene);
        Assert.Equal(steady, Game.levelCompletion[levelId]);
        Assert.Equal(0, Game.gameOverType);
    }

    [Fact]
    public void L34_Vendor_NumberCoinWaterInOrder()
    {
        HomeScene();
        // Opened without SceneFadeInOut.
        var vendor = Level<SceneVendor>("Vendor", false);
        GameObject num = Thing("Num", -3, 0), coin = Thing("Coin", 0, 0), water = Thing("Water", 3, -2);
        GameObject unlock = new GameObject("Unlock", typeof(SpriteRenderer), typeof(Unlock));
        coin.AddComponent<AudioSource>();
        water.AddComponent<AudioSource>();
        Set(vendor, "_btnNum", num, "_btnCoin", coin, "_btnWater", water, "_prefabUnlock", unlock);
        var anim = vendor.GetComponent<Animator>();

        // Coin or water before the number are wrong picks: each shakes, and neither Coin nor Get
        // is set.
        Miss(0, 3);
        Tap(coin);
        Assert.True(Game.isShaking);
        Run(0.6f);
        Tap(water);
        Assert.True(Game.isShaking);
        Run(0.6f);
        Assert.False(anim.GetBool("Coin") || anim.GetBool("Get"));

        // The right order sets Ready, then Coin with the unlock shown, then Get. Six taps count in
        // all: the miss, two wrong and three right.
        Tap(num);
        Assert.True(anim.GetBool("Ready"));
        Tap(coin);
        Assert.True(anim.GetBool("Coin"));
        Assert.True(unlock.activeSelf);
        Tap(water);
        Assert.True(anim.GetBool("Get"));
        Assert.False(Game.isShaking);
        Assert.Equal("6", hud.textTap.text);
    }

    [Theory, InlineData(3), InlineData(0)]
    public void L35_Bridge_LampBoyThenTheMatchingStar(int star)
    {
        HomeScene();
        // Draw slot 3 set to 1; the test treats star 3 as the right one and star 0 as wrong.
        Game.drawState[3] = 1;
        var bridge = Level<Bridge>("Bridge", false);
        GameObject boy = Thing("Boy", 3, -2), lamp = Thing("Lamp", -3, 1);
        // Five inactive stars at x -6 to 6, y 3.
        var stars = Many("Star", 5, i => Thing("", -6 + 3 * i, 3));
        stars.ForEach(s => s.SetActive(false));
        Set(bridge, "_boy", boy, "_light", lamp, "_starList", stars);
        bridge.ss = Camera.main.gameObject.AddComponent<SunShafts>();
        FadeLoss(bridge);
        var anim = bridge.GetComponent<Animator>();

        Miss(0, -4);
        Tap(lamp);
        Assert.True(anim.GetBool("TurnOn"));
        Tap(boy);
        Assert.True(anim.GetBool("Go"));
        // The state machine enters animStars.
        anim.Play("animStars");
        // DefaultState.OnStateEnter is called by hand with the current state info, as entering the
        // state would call it.
        new DefaultState().OnStateEnter(anim, anim.GetCurrentAnimatorStateInfo(0), 0);
        // 3.5 s later every star must be shown.
        Run(3.5f);
        Assert.True(stars.All(s => s.activeSelf));

        Tap(stars[star]);
        Assert.Equal(star == 3, anim.GetBool("NextLevel"));
        // The right star sets NextLevel and turns the sun shafts on; the scene is then still
        // Bridge, while a wrong star leads to GameOver.
        Assert.Equal(star == 3, bridge.ss.enabled);
        RunToLoad(2.5f);
        Assert.Equal(star == 3 ? "Bridge" : "GameOver", Host.ActiveScene);
    }

    /// <summary>
    /// Each row gives the level type, scene, draw slot and number of choices: DrawWash picks 0 to 5
    /// in slot 4, DrawClothing 0 to 3 in slot 5, DrawHands 0 or 1 in slot 6.
    /// </summary>
    [Theory, InlineData(typeof(DrawWash), "DrawWash", 4, 6), InlineData(typeof(DrawClothing), "DrawClothing", 5, 4), InlineData(typeof(DrawHands), "DrawHands", 6, 2)]
    public void L36_L37_L43_DrawOnceAndTapsShake(Type type, string scene, int slot, int choices)
    {
        HomeScene();
        var level = Level(type, scene);
        Host.Frame();
        int drawn = Game.drawState[slot];
        Assert.InRange(drawn, 0, choices - 1);
        Assert.Equal(drawn, level.GetComponent<Animator>().GetInteger("DrawId"));
        Miss(0, 0);
        Assert.Equal("1", hud.textTap.text);

        // Opening the level a second time must keep the first draw.
        level = Level(type, scene);
        Host.Frame();
        Assert.Equal(drawn, Game.drawState[slot]);
        Assert.Equal(drawn, level.GetComponent<Animator>().GetInteger("DrawId"));
    }

    [Fact]
    public void L38_Pole_TapTheRisingBirds()
    {
        HomeScene();
        var pole = Level<Pole>("ScenePole");
        Set(pole, "_prefabBird", Host.Prefab("Bird", () => Thing("Bird", 0, 0)));
        var fade = pole.GetComponent<SceneFadeInOut>();

        // A miss at x -8, away from the birds.
        Miss(-8, 0);
        for (int i = 0; i < 1800 && !fade.sceneEnding; i++)
        {
            // _birdList is read again every frame, and only a visible bird that Clear accepts is
            // tapped, never during a shake.
            var bird = ((List<GameObject>)Host.Get(pole, "_birdList")).Find(b => b.GetComponent<SpriteRenderer>().enabled && Clear(b));
            if (bird != null && !Game.isShaking) Tap(bird); else Host.Frame();
        }
        // Every bird the level has must be hit before the fade, within 1800 frames.
        Assert.Equal(Host.Get(pole, "_birdNum"), Host.Get(pole, "_currentBirdNum"));
        Run(1);
        Assert.Equal("ScenePassenger", Host.ActiveScene);
    }

    [Fact]
    public void L39_Passenger_HitsBringTheGirlNearer()
    {
        HomeScene();
        var level = Level<Passenger>("ScenePassenger");
        GameObject girl = Thing("Girl", 0, 0, 1, 2);
        girl.SetActive(false);
        var bonus = Solid("HPBonus", -7, 3).AddComponent<HPBonus>();
        bonus.icon = bonus.gameObject;
        Set(level, "_passengerList", Many("Walker", 6, i => Thing("", 0, 0)), "_directionList", Enumerable.Repeat(Vector3.right, 6).ToList(),
            "_girl", girl, "_hpBonus", bonus.gameObject);
        var fade = level.GetComponent<SceneFadeInOut>();
        Func<object> dist = () => Host.Get(level, "_dist");

        // Waits up to 90 frames for the girl to show and be clear.
        for (int i = 0; i < 90 && !Clear(girl); i++) Host.Frame();
        // She must appear at half scale.
        Assert.Equal(0.5f, girl.transform.localScale.x);
        Tap(girl);
        // After the hit _dist is 27.5 and after the miss 30, 2.5 apart.
        Assert.Equal(27.5f, dist());
        Miss(-8, 1);
        Assert.Equal(30f, dist());
        for (int i = 0; i < 900 && !fade.sceneEnding; i++)
        {
            if (Clear(girl) && !Game.isShaking) Tap(girl); else Host.Frame();
        }
        Assert.True(fade.sceneEnding);
        // By the end she must be larger than scale 1.
        Assert.True(girl.transform.localScale.x > 1);
        Run(1);
        Assert.Equal("Text", Host.ActiveScene);
    }

    [Theory, InlineData(typeof(Wash), "Wash", 4, "Clothing"), InlineData(typeof(Wash), "Wash", 4, "GameOver"),
        InlineData(typeof(Clothing), "Clothing", 5, "DrawHands"), InlineData(typeof(Clothing), "Clothing", 5, "GameOver")]
    public void L40_L41_TheDrawnOneEndsAnotherFades(Type type, string scene, int slot, string next)
    {
        HomeScene();
        // Slot set to 2, so the thing at index 2 ends the level and index 0 fades to GameOver.
        Game.drawState[slot] = 2;
        var level = Level(type, scene);
        // Four 2 by 2 things at x -6, -2, 2 and 6.
        var objs = Many("Thing", 4, i => Thing("", -6 + 4 * i, -1, 2, 2));
        Set(level, "_objList", objs);
        FadeLoss(level);
        // Only Clothing has an umbrella pickup; tapping it clears every umbrella slot.
        if (level is Clothing)
        {
            var umbrella = Solid("Umbrella", 6, 3).AddComponent<Umbrella>();
            umbrella.Id = Game.umbrellaState.IndexOf(true);
            Set(level, "_prefabUmbrella", umbrella.gameObject);
            Tap(umbrella.gameObject);
            Assert.DoesNotContain(true, Game.umbrellaState);
        }

        Miss(0, 3);
        Tap(objs[next == "GameOver" ? 0 : 2]);
        Run(2.5f);
        Assert.Equal(next, Host.ActiveScene);
        Assert.Equal(0, Game.gameOverType);
    }

    [Fact]
    public void L42_Picture_SwapUntilTheSecretOrder()
    {
        HomeScene();
        var level = Level<Picture>("Picture");
        var papers = Many("Paper", 4, i => Solid("", -4.5f + 3 * i, 0, 2));
        // Pictures are named imgPic_0 to imgPic_3. The loop below reads each paper's first child
        // by that name, so the level must parent one picture under each paper.
        Set(level, "_paperList", papers, "_picList", Many("imgPic_", 4, i => new GameObject("", typeof(SpriteRenderer))), "_numList", new List<GameObject>());
        Host.Frame();
        // While paused, a second must pass with no change in score.
        Game.isPaused = true;
        int score = Game.score;
        Run(1);
        Assert.Equal(score, Game.score);
        Game.isPaused = false;

        Miss(0, 3);
        // For each slot i, find the paper j whose picture matches secret id i and swap the two by
        // tapping i then j, selection-sort style; it stops once the scene leaves Picture.
        for (int i = 0; i < 4 && Host.ActiveScene == "Picture"; i++)
        {
            int j = papers.FindIndex(p => p.transform.GetChild(0).name == "imgPic_" + Game.secretIdList[i]);
            if (j == i) continue;
            Tap(papers[i]);
            Tap(papers[j]);
            Run(0.4f);
        }
        Run(1);
        Assert.Equal("DrawHands", Host.ActiveScene);
        Assert.True(Game.levelCompletion[levelId]);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void L44_RainSnow_SteerTheFlakeIntoTheGirl(bool steer)
    {
        HomeScene();
        var level = Level<RainSnow>("RainSnow");
        // Camera widened and raised so the snow at y 30 and the girl's box, 20 tall from y 0, are
        // both in view.
        Camera.main.orthographicSize = 20;
        Camera.main.transform.position = new Vector3(0, 15, -20);
        GameObject snow = Solid("Snow", 0, 30), girl = new GameObject("Girl");
        snow.AddComponent<Rigidbody>();
        var box = girl.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 10, 0);
        box.size = new Vector3(3, 20, 3);
        Set(level, "_snow", snow, "_girl", girl);
        Host.Frame();
        float y = snow.transform.position.y;
        Host.Frame(1 / 60f);
        // One frame of 1/60 s drops the snow by 0.25, i.e. 15 units per second.
        Assert.Equal(y - 0.25f, snow.transform.position.y, 3);

        // Steering taps the snow, otherwise a miss at y 25; either way one tap is counted.
        if (steer) Tap(snow); else Miss(0, 25);
        Assert.Equal("1", hud.textTap.text);
        Run(3);
        Assert.Equal(steer ? "RainSnow1" : "GameOver", Host.ActiveScene);
        Assert.Equal(0, Game.gameOverType);
    }

    [Fact]
    public void L45_RainSnow1_RaindropThenBoy()
    {
        HomeScene();
        var level = Level<RainSnow1>("RainSnow1", false);
        GameObject drop = Solid("RainDrop", -3, 1), boy = Solid("Boy", 3, -1);
        GameObject unlock = new GameObject("Unlock", typeof(SpriteRenderer), typeof(Unlock));
        Set(level, "_rainDrop", drop, "_boy", boy, "_prefabUnlock", unlock);
        var anim = level.GetComponent<Animator>();

        // A miss, then the drop and the boy in order; after 1.1 s GotoNextLevel must be set, with
        // three taps counted.
        Miss(0, -4);
        Tap(drop);
        Assert.True(anim.GetBool("SwitchToBoy"));
        Tap(boy);
        Assert.True(unlock.activeSelf);
        Run(1.1f);
        Assert.True(anim.GetBool("GotoNextLevel"));
        Assert.Equal("3", hud.textTap.text);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void L46_Hands_FourTapsOnTheDrawnSprite(bool right)
    {
        HomeScene();
        // Draw slot 6 set to 1, so sprite 1 is the right one.
        Game.drawState[6] = 1;
        var level = Level<Hands>("SceneHands");
        GameObject hands = Thing("Hands", 0, 0, 3, 3);
        hands.AddComponent<Animator>();
        // HandsCross reports to the level through _delegate.
        Host.Set(hands.AddComponent<HandsCross>(), "_delegate", level);
        Set(level, "_hands", hands);
        var fts = FadeLoss(level);
        level.ftsHands0 = new GameObject("Hands0", typeof(SpriteRenderer));
        level.ftsHands1 = new GameObject("Hands1", typeof(SpriteRenderer));
        // Both fade sprites are moved under the fade and start inactive.
        foreach (var h in new[] { level.ftsHands0, level.ftsHands1 }) { h.transform.SetParent(fts.transform); h.SetActive(false); }
        Host.Frame();
        float speed = hands.GetComponent<Animator>().speed;

        Miss(0, -4);
        // The hands' clip shows a sprite and tells HandsCross.
        hands.SendMessage("OnSpriteChanged", right ? 1 : 0);
        for (int i = 0; i < 4; i++) Tap(hands);
        Assert.Equal(right, level.GetComponent<Animator>().GetBool("NextLevel"));
        // Right: NextLevel set, hands 1.5 faster, Hands0 still off. Wrong: speed unchanged and
        // Hands0 shown.
        Assert.Equal(right ? speed + 1.5f : speed, hands.GetComponent<Animator>().speed, 3);
        Assert.Equal(!right, level.ftsHands0.activeSelf);
        RunToLoad(2.5f);
        Assert.Equal(right ? "SceneHands" : "GameOver", Host.ActiveScene);
    }

    [Fact]
    public void L47_Fly_TapsSendTheBirdToTheSun()
    {
        HomeScene();
        var fly = Level<Fly>("SceneFly");
        GameObject bird = Thing("Bird", 0, 0), sun = new GameObject("Sun", typeof(SpriteRenderer)), clouds = new GameObject("Clouds");
        GameObject cloud = new GameObject("Cloud");
        bird.AddComponent<Animator>();
        sun.GetComponent<SpriteRenderer>().sprite = new Sprite("Sun", new Vector2(4, 4));
        cloud.transform.SetParent(clouds.transform);
        var border = new GameObject("Border").AddComponent<SpriteRenderer>();
        border.sprite = new Sprite("Border", new Vector2(40, 40));
        Set(fly, "_bird", bird, "_cloud", cloud, "_clouds", clouds, "_sun", sun, "_spriteBorder", border);
        // A long duration, so time does not end the level first.
        fly.gameDuration = 1000;
        Host.Frame();
        // The bird must start 10 units from the origin, the point the loop below aims it at.
        Assert.Equal(10, bird.transform.position.magnitude, 3);

        // A miss 3 units below the bird.
        Miss(bird.transform.position.x, bird.transform.position.y - 3);
        for (int i = 0; i < 3000 && !(bool)Host.Get(fly, "_gameover"); i++)
        {
            Vector3 toSun = -bird.transform.position;
            toSun.z = 0;
            // Taps only when the bird is not flying and faces within about 3.6 degrees of the
            // origin (cosine above 0.998); otherwise it runs a frame.
            if (!(bool)Host.Get(fly, "_Flying") && Vector3.Dot(bird.transform.up, toSun.normalized) > 0.998f) Tap(bird); else Host.Frame();
        }
        ScoreHolds();
        Run(4);
        Assert.Equal("Text", Host.ActiveScene);
    }
}
