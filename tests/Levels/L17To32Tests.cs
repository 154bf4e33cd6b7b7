/*
 * Plays levels 17 to 32, one test each (L19 runs its level twice). Open goes into a level from the
 * home scene and stores the HUD, Game.currentLevelID and the new level object in the fields hud,
 * id and level. The test then fills the script's private fields with Host.Set before the first
 * Host.Frame. Anim, Ending, Miss and Ends all read those shared fields, so Open must come first.
 * Rain, Bicycle, Bicycle2 and Spin open a level again and overwrite the fields, so later checks
 * apply to the latest level opened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class L17To32Tests : GameTest
{
    /// <summary>
    /// HUD returned by OpenLevel; Miss reads its tap counter text.
    /// </summary>
    GameButtons hud;
    GameObject level;
    /// <summary>
    /// Level ID captured right after OpenLevel. Ends checks Game.levelCompletion at this index, and
    /// L24 compares it with Game.levelIDForDraw.
    /// </summary>
    int id;

    /// <summary>
    /// Each test starts from the home scene; Open then enters a level from there.
    /// </summary>
    public L17To32Tests() { HomeScene(); }

    // The level's object as its scene holds it (Animator, AudioSource, SceneFadeInOut, its script),
    // on a level opened as the home menu leaves the game.
    T Open<T>(string scene, int variant = 0) where T : MonoBehaviour
    {
        hud = OpenLevel(scene, variant);
        id = Game.currentLevelID;
        // The object is named after the scene and carries the components the level scripts use on
        // themselves. Anim reads the Animator and Ending reads the SceneFadeInOut.
        level = new GameObject(scene, typeof(Animator), typeof(AudioSource), typeof(SceneFadeInOut));
        T script = level.AddComponent<T>();
        // The script's _canvas points at the HUD object, so the level's tap counter is the one
        // Miss checks on hud.
        Host.Set(script, "_canvas", hud.gameObject);
        return script;
    }

    /// <summary>
    /// Both properties read the current level object, so they follow whichever level Open built
    /// last.
    /// </summary>
    Animator Anim { get { return level.GetComponent<Animator>(); } }
    bool Ending { get { return level.GetComponent<SceneFadeInOut>().sceneEnding; } }

    // A tap on empty ground: counted on the HUD and shaken; then the shake runs out.
    void Miss()
    {
        // Counter taken before the tap: a miss must raise the HUD text by exactly one, e.g. 2 taps
        // before gives "3" after.
        int taps = Game.tap;
        Host.TapWorld(new Vector3(0, -4, 0));
        Assert.Equal((taps + 1).ToString(), hud.textTap.text);
        Assert.True(Game.isShaking);
        // 0.6 s is the wait every test here gives a shake before the next tap.
        Run(0.6f);
    }

    // The fade runs out: the level is marked complete and the next one loads.
    void Ends(string next)
    {
        // One second of frames lets the fade finish; only then must the level be flagged complete
        // and the scene switched.
        Run(1);
        Assert.True(Game.levelCompletion[id]);
        Assert.Equal(next, Host.ActiveScene);
    }

    /// <summary>
    /// Taps a world point instead of an object, for objects the test only places by position.
    /// </summary>
    static void TapAt(float x, float y) { Host.TapWorld(new Vector3(x, y, 0)); }

    // A scene object with a sprite and a 3D box collider.
    static GameObject Box(string name, float x, float y)
    {
        // Built with a 3D BoxCollider; callers such as Bicycle move it again afterwards.
        var go = new GameObject(name, typeof(SpriteRenderer), typeof(BoxCollider));
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Builds a collectible of component T and sets its Id to slot. Callers pass the index of the
    /// first true entry in the matching Game state list, so taking the pickup can clear that entry,
    /// as L20 and L27 check with DoesNotContain(true, ...). If no entry is true, IndexOf gives -1.
    /// </summary>
    static GameObject Pickup<T>(string name, float x, float y, int slot) where T : MonoBehaviour
    {
        GameObject go = Box(name, x, y);
        T c = go.AddComponent<T>();
        Host.Set(c, "Id", slot);
        // HPBonus has an icon field; the pickup's own object fills it.
        if (c is HPBonus b) b.icon = go;
        return go;
    }

    [Fact]
    public void L17_Cry_TheTearEndsTheLevel()
    {
        var cry = Open<Cry>("Cry");
        GameObject tear = Thing("Tear", 2, 1);
        // Fields are set after Open and before the first Host.Frame, the order every test here
        // keeps.
        Host.Set(cry, "_tearDrop", tear);
        Host.Frame();
        // A counted miss comes first, so the tear tap is checked after a wrong tap.
        Miss();
        Tap(tear);
        // Tapping the tear hides its sprite and starts the scene fade at once; Ends then waits for
        // it to reach Cry2.
        Assert.False(tear.GetComponent<SpriteRenderer>().enabled);
        Assert.True(Ending);
        Ends("Cry2");
    }

    [Fact]
    public void L18_Cry2_TapsSpeedTheSqueezeUntilDone()
    {
        var cry2 = Open<Cry2>("Cry2");
        GameObject face = Thing("Cry1", 0, 0);
        Host.Set(cry2, "_cry1", face);
        Host.Set(cry2, "_tear", Thing("Tear", 2, 1));
        Host.Frame();
        Miss();
        // animSqueeze is played directly so the taps on the face act on that state.
        Anim.Play("animSqueeze");
        // At most 12 taps, stopping as soon as Done is set. The test then expects Done set and the
        // animator sped above 4 by the taps.
        for (int i = 0; i < 12 && !Anim.GetBool("Done"); i++) Tap(face);
        Assert.True(Anim.GetBool("Done"));
        Assert.True(Anim.speed > 4);
    }

    // Hits the sun whenever it shows, until the level ends; returns the hits.
    int Spin(int variant, string next)
    {
        var spin = Open<SceneSpin>("SceneSpin", variant);
        GameObject sun = Box("Sun", 0, 0);
        Host.Set(spin, "_world", new GameObject("World"));
        Host.Set(spin, "_sky", new GameObject("Sky"));
        Host.Set(spin, "_sun", sun);
        Host.Frame();
        // Variant 0 runs 10 s of game time and variant 1 runs 30 s.
        Assert.Equal(variant == 0 ? 10 : 30, Game.gameDuration);
        Miss();
        int hits = 0;
        // Capped at 5 hits so the loop ends even if the level never does; hits counts taps made
        // before Ending.
        for (; !Ending && hits < 5; hits++)
        {
            // Half a second lets the sun leave, then frames run until its x scale is back to 1,
            // which the test treats as showing.
            Run(0.5f);
            while (sun.transform.localScale.x < 1) Host.Frame();
            Tap(sun);
            // Each hit must turn the fade's private _whiteScreen sprite full white.
            Assert.Equal(Color.white, ((SpriteRenderer)Host.Get(level.GetComponent<SceneFadeInOut>(), "_whiteScreen")).color);
        }
        // The script's own score must equal the hits counted here.
        Assert.Equal((int)Host.Get(spin, "_scoreNum"), hits);
        Ends(next);
        return hits;
    }

    [Fact]
    public void L19_SceneSpin_HitTheSunOnceOrThreeToFourTimes()
    {
        // The 10 s variant fits one hit and leads to Run; the 30 s variant fits three or four and
        // leads to SceneHands.
        Assert.Equal(1, Spin(0, "Run"));
        Assert.InRange(Spin(1, "SceneHands"), 3, 4);
    }

    [Fact]
    public void L20_Callendar_DaysInOrderEndAndAWrongDayStartsAgain()
    {
        var cal = Open<Callendar>("Callendar");
        var days = new List<GameObject>();
        // Seven days two units apart, x -6 to 6.
        for (int i = 0; i < 7; i++) days.Add(Thing("Day" + i, -6 + 2 * i, 0));
        GameObject target = new GameObject("Target"), unlock = new GameObject("Unlock", typeof(SpriteRenderer));
        unlock.AddComponent<Unlock>();
        Host.Set(cal, "_dayList", days);
        Host.Set(cal, "_targetDay", target);
        Host.Set(cal, "_prefabUnlock", unlock);
        // Crane pickup at (0,3) holding the first true crane slot; TapAt(0,3) reaches it below.
        Host.Set(cal, "_prefabCrane", Pickup<Crane>("Crane", 0, 3, Game.craneState.IndexOf(true)));
        Host.Frame();
        // The target marker must sit on the goal day's position.
        int goal = (int)Host.Get(cal, "_targetDayID");
        Assert.Equal(days[goal].transform.position, target.transform.position);

        // Day 0 is a correct first tap and lights up.
        Tap(days[0]);
        Assert.True(days[0].GetComponent<SpriteRenderer>().enabled);
        // Skipping to day 2 is wrong: day 0 goes dark again and the screen shakes.
        Tap(days[2]);
        Assert.False(days[0].GetComponent<SpriteRenderer>().enabled);
        Assert.True(Game.isShaking);
        Run(0.6f);

        // Tapping the crane clears every crane slot and does not shake, so a pickup tap is not a
        // miss.
        TapAt(0, 3);
        Assert.DoesNotContain(true, Game.craneState);
        Assert.False(Game.isShaking);
        // Taps days 0 to goal-1 in order, e.g. goal 3 taps days 0, 1, 2; the animator's End must
        // then be set.
        for (int i = 0; i < goal; i++) Tap(days[i]);
        Assert.True(Anim.GetBool("End"));
        ScoreHolds();
        // The level's CoDelayGotoNextScene is called by message, then a second of frames passes
        // before Ends waits its own second.
        cal.SendMessage("CoDelayGotoNextScene");
        Run(1);
        Ends("Crane");
    }

    [Fact]
    public void L21_Crane_StopTheCranesInOrderAndAWrongOrderStartsAgain()
    {
        var scene = Open<CraneScene>("Crane");
        var cranes = new List<GameObject> { Box("Crane0", -4, 0), Box("Crane1", 0, 0), Box("Crane2", 4, 0) };
        Host.Set(scene, "_craneList", cranes);
        Host.Frame();
        // _rankCraneList holds the order the cranes must be stopped in.
        var order = (List<GameObject>)Host.Get(scene, "_rankCraneList");
        Tap(order[0]);
        // Rotation of the first stopped crane. After a wrong tap it must change again, which shows
        // the order was reset.
        Quaternion stopped = order[0].transform.localRotation;
        Tap(order[2]);
        Assert.True(Game.isShaking);
        Run(0.6f);
        Assert.NotEqual(stopped, order[0].transform.localRotation);

        // The full correct order, then 0.5 s before the fade wait.
        foreach (GameObject crane in order) Tap(crane);
        Run(0.5f);
        Ends("Run");
    }

    [Fact]
    public void L22_Letter_TopDownEndsAndAMissRebuildsTheStack()
    {
        var scene = Open<LetterScene>("Letter");
        var letters = new List<GameObject>();
        // All four letters sit at the origin, so each TapAt(0,0) lands on the stack instead of on
        // a chosen letter.
        for (int i = 0; i < 4; i++) letters.Add(Box("Letter" + i, 0, 0));
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(4, 0, 0);
        Host.Set(scene, "_letterList", letters);
        Host.Set(scene, "_target", target);
        Host.Set(scene, "_map", new GameObject("Map"));
        Host.Set(scene, "_hpBonus", Pickup<HPBonus>("HPBonus", -5, 2, 0));
        Host.Set(scene, "_prefabCoin", Pickup<Coin>("Coin", 5, 2, Game.coinState.IndexOf(true)));
        Host.Frame();
        // Opening this level sets picture slot 1.
        Assert.True(Game.pictureState[1]);
        var stack = (List<GameObject>)Host.Get(scene, "_rankLetterList");

        // One tap moves a letter under the target and out of _rankLetterList, 4 down to 3.
        TapAt(0, 0);
        Assert.Equal(1, target.transform.childCount);
        Assert.Equal(3, stack.Count);
        // A miss sends it back: target empty and the stack at 4 again.
        Miss();
        Assert.Equal(0, target.transform.childCount);
        Assert.Equal(4, stack.Count);

        // Four taps then move all four letters.
        for (int i = 0; i < 4; i++) TapAt(0, 0);
        Assert.Equal(4, target.transform.childCount);
        Run(0.5f);
        Ends("Run");
    }

    [Fact]
    public void L23_Run_TheGirlSetMovingPassesXFour()
    {
        var run = Open<Run>("Run");
        GameObject girl = Box("Girl", 3, 0);
        girl.AddComponent<Rigidbody>();
        Host.Set(run, "_girl", girl);
        Host.Frame();
        Miss();
        Tap(girl);
        // Two taps on the girl must give an x velocity of 1.25; starting at x 3, she must pass x 4
        // within a second.
        Tap(girl);
        Assert.Equal(1.25f, girl.GetComponent<Rigidbody>().velocity.x);
        Run(1);
        Assert.True(girl.transform.position.x > 4);
        Ends("Text");
    }

    [Fact]
    public void L24_DrawRain_DrawsOnceAndTapsShake()
    {
        Open<DrawRain>("DrawRain");
        Host.Frame();
        // Draw slot 1 is chosen on open as 0, 1 or 2 and shown through DrawId; the level also
        // records its ID as the draw's level.
        Assert.InRange(Game.drawState[1], 0, 2);
        Assert.Equal(Game.drawState[1], Anim.GetInteger("DrawId"));
        Assert.Equal(id, Game.levelIDForDraw);
        Miss();
    }

    [Fact]
    public void L25_PhoneCall_TheRingingThingCalls()
    {
        var call = Open<ScenePhoneCall>("PhoneCall");
        List<GameObject> things = new List<GameObject>(), phones = new List<GameObject>();
        for (int i = 0; i < 14; i++)
        {
            // Two rows of seven, x -6 to 6, at y 1 for the first seven and y -1 for the rest; each
            // thing has a phone at the same index.
            things.Add(Thing("Thing" + i, -6 + 2 * (i % 7), i < 7 ? 1 : -1));
            phones.Add(new GameObject("Phone" + i, typeof(SpriteRenderer)));
        }
        Host.Set(call, "_objList", things);
        Host.Set(call, "_phoneList", phones);
        Host.Set(call, "_hpBonus", Pickup<HPBonus>("HPBonus", -5, 3, 0));
        Host.Set(call, "_prefabCoin", Pickup<Coin>("Coin", 5, 3, Game.coinState.IndexOf(true)));
        Host.Frame();
        Assert.True(Game.pictureState[2]);
        // Every phone starts hidden.
        Assert.DoesNotContain(phones, p => p.activeSelf);

        // The HP bonus at (-5,3) must raise hp to 4.
        TapAt(-5, 3);
        Assert.Equal(4, Game.hp);
        int ringing = (int)Host.Get(call, "_currentId");
        // The thing after the ringing one, wrapping 13 to 0, is a wrong pick.
        Tap(things[(ringing + 1) % 14]);
        Assert.True(Game.isShaking);
        Run(0.6f);
        // Tapping the ringing one swaps it for its phone and stops the animator at speed 0. After
        // 1.1 s the speed is back to 1 with GotoCall set.
        Tap(things[ringing]);
        Assert.True(phones[ringing].activeSelf);
        Assert.False(things[ringing].activeSelf);
        Assert.Equal(0, Anim.speed);
        Run(1.1f);
        Assert.True(Anim.GetBool("GotoCall"));
        Assert.Equal(1, Anim.speed);
    }

    // Boy, trunk and phone at x -4, 0 and 4; a wrong pick's fade is wired to the level.
    void Rain()
    {
        var rain = Open<Rain>("Rain");
        Host.Set(rain, "_btnBoy", Thing("Boy", -4, 0));
        Host.Set(rain, "_btnTrunk", Thing("Trunk", 0, 0));
        Host.Set(rain, "_btnPhone", Thing("Phone", 4, 0));
        Host.Set(rain, "_prefabUmbrella", Pickup<Umbrella>("Umbrella", 0, 3, Game.umbrellaState.IndexOf(true)));
        // Rain gets a fade on its own object, and Host.Wire links its OnFadeOutEnd to the level's
        // handler so a finished fade reaches Rain.
        rain.fts = new GameObject("Fade", typeof(SpriteRenderer)).AddComponent<FadeToSprite>();
        Host.Wire(rain.fts.OnFadeOutEnd, rain, "OnFadeOutEnd");
        Host.Frame();
    }

    [Fact]
    public void L26_Rain_TheDrawnThingGoesOnAndAnotherIsAFadeLoss()
    {
        // Draw slot 1 set to 1 makes the trunk at x 0 the right pick in this test.
        Game.drawState[1] = 1;
        Rain();
        Miss();
        TapAt(0, 0);
        Assert.True(Anim.GetBool("NextLevel"));

        // A second Rain level replaces the first one's fields; here the boy is a wrong pick.
        Rain();
        TapAt(-4, 0);
        // A wrong pick stops time, and 2.2 s later the fade has led to GameOver with type
        // FadeOutWin.
        Assert.Equal(0, Time.timeScale);
        Run(2.2f);
        Assert.Equal("GameOver", Host.ActiveScene);
        Assert.Equal(GlobalObject.FinishType.FadeOutWin, Game.gameOverType);
    }

    [Fact]
    public void L27_DrawTunnel_DrawsAndHoldsACoin()
    {
        var draw = Open<DrawTunnel>("DrawTunnel");
        Host.Set(draw, "_coin", Pickup<Coin>("Coin", 3, 2, Game.coinState.IndexOf(true)));
        Host.Frame();
        Assert.InRange(Game.drawState[2], 0, 2);
        Assert.Equal(Game.drawState[2], Anim.GetInteger("DrawId"));
        // Tapping the coin takes it without a shake and clears every coin slot.
        TapAt(3, 2);
        Assert.False(Game.isShaking);
        Assert.DoesNotContain(true, Game.coinState);
        Miss();
    }

    [Fact]
    public void L28_City2_TapTheFlyingBirds()
    {
        var city = Open<City2>("City2");
        // Birds come from a prefab factory, each with a sprite, a box collider and a Bird script.
        Host.Set(city, "_prefabBird", Host.Prefab("Bird", () => new GameObject("Bird", typeof(SpriteRenderer), typeof(BoxCollider), typeof(Bird))));
        // 100 s of game time leaves room for every bird; the loop's 900 frames is the real cap.
        city.gameDuration = 100;
        Host.Frame();
        Miss();
        var birds = (List<GameObject>)Host.Get(city, "_birdList");
        int hits = 0;
        for (int f = 0; f < 900 && !Ending; f++)
        {
            // A bird is tapped only while visible below y 4, and frames are skipped during a shake
            // so no tap lands then.
            GameObject bird = birds.Find(b => b.GetComponent<SpriteRenderer>().enabled && b.transform.position.y < 4);
            if (bird == null || Game.isShaking) { Host.Frame(); continue; }
            Tap(bird);
            // A tap counts as a hit only if it hides the bird's sprite.
            if (!bird.GetComponent<SpriteRenderer>().enabled) hits++;
        }
        Assert.Equal((int)Host.Get(city, "_birdNum"), hits);
        ScoreHolds();
        Ends("Window");
    }

    [Fact]
    public void L29_Window_HitsFadeTheGirlOutAndAMissRestores()
    {
        var win = Open<SceneWindow>("Window");
        GameObject girl = new GameObject("Girl", typeof(SpriteRenderer)), boy = new GameObject("Boy", typeof(SpriteRenderer));
        GameObject window = Thing("Window", 0, 2, 3, 2);
        SpriteRenderer g = girl.GetComponent<SpriteRenderer>(), b = boy.GetComponent<SpriteRenderer>();
        // The boy starts invisible; each hit moves alpha from the girl to the boy.
        b.color = new Color(1, 1, 1, 0);
        Host.Set(win, "_girl", girl);
        Host.Set(win, "_boy", boy);
        Host.Set(win, "_hitArea", new List<GameObject> { window });
        Host.Frame();
        Tap(window);
        Tap(window);
        // Two hits: girl 1 to 0.7 and boy 0 to 0.3, 0.15 per hit.
        Assert.Equal(0.7f, g.color.a, 3);
        Assert.Equal(0.3f, b.color.a, 3);
        // A miss restores 1 and 0.
        Miss();
        Assert.Equal(1, g.color.a);
        Assert.Equal(0, b.color.a);

        int hits = 0;
        // From full alpha, eight hits must end the level (the cap is 10), after which the girl is
        // inactive.
        for (; !Ending && hits < 10; hits++) Tap(window);
        Assert.Equal(8, hits);
        Assert.False(girl.activeSelf);
        Ends("Bicycle");
    }

    /// <summary>
    /// Opens the Bicycle level with a bike at (0,-2,1) carrying a Rigidbody and BicycleGirl, plus
    /// two inactive tree templates at x -3 and 3, and returns the bike.
    /// </summary>
    GameObject Bicycle()
    {
        var scene = Open<Bicycle>("Bicycle");
        GameObject bike = Box("Bicycle", 0, -2), left = new GameObject("TreeLeft", typeof(SpriteRenderer)), right = new GameObject("TreeRight", typeof(SpriteRenderer));
        bike.transform.position = new Vector3(0, -2, 1);
        bike.AddComponent<Rigidbody>();
        bike.AddComponent<BicycleGirl>();
        left.transform.position = new Vector3(-3, 0, 0);
        right.transform.position = new Vector3(3, 0, 0);
        left.SetActive(false);
        right.SetActive(false);
        Host.Set(scene, "_bicycle", bike);
        Host.Set(scene, "_prefabTreeLeft", left);
        Host.Set(scene, "_prefabTreeRight", right);
        Host.Frame();
        return bike;
    }

    [Fact]
    public void L30_Bicycle_TapsSpeedItPastZeroAndOffTheRoadOrACollisionLoses()
    {
        GameObject bike = Bicycle();
        // One tap: x velocity below 0 and z velocity -1.5, so from z 1 the bike is at about -0.05
        // after 0.7 s.
        Tap(bike);
        Vector3 v = bike.GetComponent<Rigidbody>().velocity;
        Assert.True(v.x < 0);
        Assert.Equal(-1.5f, v.z);
        Run(0.7f);
        Assert.True(bike.transform.position.z < 0);
        Ends("Bicycle2");

        // With no tap, the level ends in GameOver with type 0 within 2.5 s.
        Bicycle();
        Run(2.5f);
        Assert.Equal("GameOver", Host.ActiveScene);
        Assert.Equal(0, Game.gameOverType);

        // A collision message alone must end it in GameOver after one frame.
        Bicycle().SendMessage("OnCollisionEnter", new Collision());
        Host.Frame();
        Assert.Equal("GameOver", Host.ActiveScene);
    }

    // Bicycle, car and second car at x -4, 0 and 4, each with its fading sprite under the fade.
    Bicycle2 Bicycle2()
    {
        var scene = Open<Bicycle2>("Bicycle2");
        Host.Set(scene, "_bicycle", Thing("Bicycle", -4, 0));
        Host.Set(scene, "_Car", Thing("Car", 0, 0));
        Host.Set(scene, "_Car2", Thing("Car2", 4, 0));
        scene.fts = new GameObject("Fade").AddComponent<FadeToSprite>();
        GameObject[] sprites = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            sprites[i] = new GameObject("FadeSprite" + i, typeof(SpriteRenderer));
            // Fade sprites are children of the fade and start inactive; the test expects a wrong
            // pick to show its own one.
            sprites[i].transform.SetParent(scene.fts.transform);
            sprites[i].SetActive(false);
        }
        scene.ftsBicycle = sprites[0]; scene.ftsCar = sprites[1]; scene.ftsCar2 = sprites[2];
        // SunShafts on the main camera; a wrong pick must disable it.
        scene.ss = Camera.main.gameObject.AddComponent<SunShafts>();
        Host.Wire(scene.fts.OnFadeOutEnd, scene, "OnFadeOutEnd");
        Host.Frame();
        return scene;
    }

    [Fact]
    public void L31_Bicycle2_TheDrawnOneGoesOnAndAnotherIsAFadeLoss()
    {
        // Draw slot 2 set to 0 makes the bicycle at x -4 the right pick in this test.
        Game.drawState[2] = 0;
        Bicycle2();
        Miss();
        TapAt(-4, 0);
        Assert.True(Anim.GetBool("NextLevel"));

        Bicycle2 scene = Bicycle2();
        // Car2 is wrong: shafts off, its fade sprite on, the car's off, then GameOver with type 0.
        TapAt(4, 0);
        Assert.False(scene.ss.enabled);
        Assert.True(scene.ftsCar2.activeSelf);
        Assert.False(scene.ftsCar.activeSelf);
        Run(2.2f);
        Assert.Equal("GameOver", Host.ActiveScene);
        Assert.Equal(0, Game.gameOverType);
    }

    [Fact]
    public void L32_DrawStars_KeepsAnEarlierDrawAndTapsShake()
    {
        // A draw already made, 2, must survive opening the level and be shown through DrawId.
        Game.drawState[3] = 2;
        Open<DrawStars>("DrawStars");
        Host.Frame();
        Assert.Equal(2, Game.drawState[3]);
        Assert.Equal(2, Anim.GetInteger("DrawId"));
        Miss();
    }
}
