/*
 * Covers levels L1 to L16 one at a time: each test opens the level scene, builds its objects with
 * Thing, Poly or Pickup, creates the level script through Level<T> with private fields wired by
 * name, then taps and runs frames and checks Animator parameters, HUD text, collectible lists,
 * levelCompletion entries and the scene loaded next. Miss and OneTarget wrap the common check that
 * a tap on nothing shakes and is counted. Six, Fields and TakeAll build the six collectibles on
 * the slots the home menu dealt, wire them, and check that tapping each raises hp and clears the
 * lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class L01To16Tests : GameTest
{
    [Fact]
    public void L1_ClockThenLampWinsAndAMissShakes()
    {
        HomeScene();
        GameButtons hud = OpenLevel("SceneGetUp0");
        var level = new GameObject("SceneGetUp0", typeof(Animator), typeof(AudioSource));
        GameObject clock = Thing("Clock", -3, 1), lamp = Thing("Lamp", 3, 1);
        GameObject arrowClock = new GameObject("ArrowClock"), arrowLamp = new GameObject("ArrowLamp");
        arrowClock.SetActive(false);
        var script = level.AddComponent<SceneGetUp0>();
        Host.Set(script, "_clock", clock); Host.Set(script, "_light", lamp); Host.Set(script, "_canvas", hud.gameObject);
        Host.Set(script, "_arrowClock", arrowClock); Host.Set(script, "_arrowLamp", arrowLamp);
        Host.Frame();
        // The level shows the clock's arrow on its first frame.
        Assert.True(arrowClock.activeSelf);

        // Clock and lamp sit at y 1, so a tap at (0, -3) misses; 0.6 s is enough for the shake to
        // end.
        Host.TapWorld(new Vector3(0, -3, 0));
        Assert.True(Game.isShaking);
        Assert.Equal("1", hud.textTap.text);
        Run(0.6f);
        Assert.False(Game.isShaking);

        Tap(clock);
        Assert.True(level.GetComponent<Animator>().GetBool("TurnOffClock"));
        Tap(lamp);
        Assert.True(level.GetComponent<Animator>().GetBool("TurnOnLight"));
        // The miss, the clock and the lamp make three counted taps.
        Assert.Equal("3", hud.textTap.text);
        Assert.Equal("0:9", hud.textRestTime.text);
    }

    [Fact]
    public void L2_CurtainDragsAndAMissShakes()
    {
        HomeScene();
        GameButtons hud = OpenLevel("SceneGetUp1");
        GameObject curtain = Thing("Curtain", 3, 0, 2, 4), arrow = new GameObject("Arrow");
        arrow.SetActive(false);
        var level = Level<SceneGetUp1>(hud, "_btnCutain", curtain, "_arrowCurtain", arrow);
        OneTarget(hud, level, curtain, "DragCurtain");
        Assert.True(arrow.activeSelf);
    }

    [Fact]
    public void L3_TurnsTheTutorialOffAndTakesTheBonusAndTheFlower()
    {
        HomeScene();
        GameButtons hud = OpenLevel("SceneGetUp2");
        GameObject hpText = Example.Ui("Hp", hud.transform, typeof(Text)), tip = Example.Ui("Tip", hud.transform, typeof(Text));
        GameObject arrow = new GameObject("Arrow"), tutorial = new GameObject("Tutorial");
        arrow.SetActive(false); tutorial.SetActive(false);
        // The bonus takes slot 0 and the flower the first flower slot the menu dealt; IndexOf
        // gives -1 if no slot is true.
        GameObject bonus = Pickup<HPBonus>(-3, 0, 0), flower = Pickup<Flower>(3, 0, Game.flowerState.IndexOf(true));
        var level = Level<GetUp2>(hud, "_hpBonus", bonus, "_hpText", hpText, "_hpTutorialText", tip,
            "_arrowBonus", arrow, "_hpTutorial", tutorial, "_prefabFlower", flower);
        // On its first frame the level turns the global tutorial flag off and shows its own arrow,
        // tutorial and tip instead.
        Host.Frame();
        Assert.False(Game.tutorialOn);
        Assert.True(arrow.activeSelf && tutorial.activeSelf);
        Assert.Equal("Tap the bonus to get an extra life", tip.GetComponent<Text>().text);
        Tap(bonus);
        Assert.Equal(4, Game.hp);
        Assert.Equal(1, Anim(level).GetInteger("TutorialOn"));
        Assert.False(arrow.activeSelf);
        level.ShowChange(); // the bonus clip's event
        Assert.Equal(" X 4", hpText.GetComponent<Text>().text);
        Tap(flower);
        Assert.DoesNotContain(true, Game.flowerState);
        Miss(hud, new Vector3(0, -3, 0));
    }

    [Fact]
    public void L4_ThreeBirdsEndTheLevelAndTheBalloonIsTaken()
    {
        HomeScene();
        GameButtons hud = OpenLevel("SceneCity");
        GameObject bird = Host.Prefab("Bird", () => new GameObject("Bird", typeof(Bird), typeof(BoxCollider)));
        GameObject balloon = Pickup<Ballon>(0, 0, 0);
        var level = Level<SceneCity>(hud, "_bird", bird, "_prefabBallon", balloon);
        level.gameObject.AddComponent<SceneFadeInOut>();
        Host.Frame();
        Miss(hud, new Vector3(0, -4.8f, 0));
        Tap(balloon);
        Assert.False(Game.isShaking || Game.ballonState[0]);
        int birds = 0;
        // Birds come over time: each pass taps the first untouched Bird if there is one, else runs
        // a frame; the 3000-frame cap stops the loop if fewer than three ever come.
        for (int frame = 0; birds < 3 && frame < 3000; frame++)
        {
            Bird b = Object.FindObjectsOfType<Bird>().FirstOrDefault(x => !x.isTouched);
            if (b) { Tap(b.gameObject); birds++; } else Host.Frame();
        }
        // The fade then carries the ended level to Text, with levelCompletion[5] set.
        Run(0.6f);
        Assert.Equal("Text", Host.ActiveScene);
        Assert.True(Game.levelCompletion[5]);
    }

    [Fact]
    public void L5_TextShowsTheLinesAndTheCompletionThenFadesOut()
    {
        HomeScene();
        // Marks entries 2 to 14, thirteen levels, as complete for the completion line.
        for (int i = 2; i < 15; i++) Game.levelCompletion[i] = true;
        OpenLevel("Text", 1);
        GameObject poetry = new GameObject("Poetry", typeof(TextMesh)), completion = new GameObject("Completion", typeof(TextMesh));
        var level = Level<SceneText>(null, "_poetry", poetry, "_completion", completion);
        Host.Frame();
        Assert.Equal("Completion ： 17%", completion.GetComponent<TextMesh>().text);
        Assert.Equal("Warm tea in her hands", poetry.GetComponent<TextMesh>().text);
        // The second line shows by 2.1 s; the third, with FadeOut set, by 7.6 s in all.
        Run(2.1f);
        Assert.Equal("She draws what she dreams", poetry.GetComponent<TextMesh>().text);
        Assert.False(Anim(level).GetBool("FadeOut"));
        Run(5.5f);
        Assert.Equal("Someone holds her hand", poetry.GetComponent<TextMesh>().text);
        Assert.True(Anim(level).GetBool("FadeOut"));
    }

    [Fact]
    public void L6_SwitchThenTeapotAndTheMilk()
    {
        HomeScene();
        GameButtons hud = OpenLevel("Kitchen");
        GameObject light = Thing("Switch", -3, 0), pot = Thing("Teapot", 3, 0), milk = Pickup<Milk>(0, 3, Game.milkState.IndexOf(true));
        light.AddComponent<AudioSource>(); pot.AddComponent<AudioSource>();
        // With the teapot's collider off, a tap on it is a miss; after the switch the same teapot
        // sets GetTeapot. Miss, switch, teapot and milk make four taps.
        pot.GetComponent<BoxCollider2D>().enabled = false;
        var level = Level<Kitchen>(hud, "_btnSwitch", light, "_btnTeapot", pot, "_prefabMilk", milk);
        Host.Frame();
        Miss(hud, pot.transform.position);
        Tap(light);
        Assert.True(Anim(level).GetBool("TurnOff"));
        Tap(pot);
        Assert.True(Anim(level).GetBool("GetTeapot"));
        Tap(milk);
        Assert.DoesNotContain(true, Game.milkState);
        Assert.Equal("4", hud.textTap.text);
    }

    [Fact]
    public void L7_GlassFillsOnlyInTheStartStateAndThePickupsAreTaken()
    {
        HomeScene();
        GameButtons hud = OpenLevel("Drink");
        GameObject glass = Thing("Glass", 0, -1, 1, 2);
        GameObject[] six = Six();
        var level = Level<SceneDrink>(hud, Fields(six, "_btnGlass", glass));
        Host.Frame();
        // Outside the animStart state a glass tap neither fills it nor counts as a miss;
        // Animator.Play then puts the level in that state.
        Tap(glass);
        Assert.False(Anim(level).GetBool("Water") || Game.isShaking);
        Anim(level).Play("animStart");
        Tap(glass);
        Assert.True(Anim(level).GetBool("Water"));
        TakeAll(six);
        Miss(hud, new Vector3(0, -4, 0));
    }

    [Fact]
    public void L8_Work0SetsTheFirstPictureAndThePickupsAreTaken()
    {
        HomeScene();
        GameButtons hud = OpenLevel("Work0");
        GameObject[] six = Six();
        Level<Work0>(hud, Fields(six, "_work0", new GameObject("Work")));
        Host.Frame();
        Assert.True(Game.pictureState[0]);
        Miss(hud, Vector3.zero);
        TakeAll(six);
    }

    [Fact]
    public void L9_DrawDragDrawsTheFirstDrawingAndTheMarkerIsTaken()
    {
        HomeScene();
        GameButtons hud = OpenLevel("DrawDrag");
        GameObject marker = Pickup<Marker>(3, 3, Game.markerState.IndexOf(true));
        var level = Level<DrawDrag>(hud, "_maker", marker);
        Host.Frame();
        // The level picks drawing 0 or 1, keeps it in drawState[0] and passes the same value to
        // the Animator as DrawId.
        Assert.InRange(Game.drawState[0], 0, 1);
        Assert.Equal(Game.drawState[0], Anim(level).GetInteger("DrawId"));
        Tap(marker);
        Assert.DoesNotContain(true, Game.markerState);
        Miss(hud, Vector3.zero);
    }

    [Fact]
    public void L10_TheDrawnFigureIsChosenAndTheOtherLosesByFade()
    {
        HomeScene();
        Game.drawState[0] = 0; // DrawDrag drew the girl
        // The level runs twice, first tapping the drawn girl, then the boy; Choose mirrors whether
        // the pick was right.
        foreach (bool right in new[] { true, false })
        {
            GameButtons hud = OpenLevel("SceneDrag0");
            GameObject boy = Thing("Boy", -3, 0, 2, 4), girl = Thing("Girl", 3, 0, 2, 4);
            var fade = new GameObject("Fade", typeof(SpriteRenderer)).AddComponent<FadeToSprite>();
            var level = Level<Drag0>(hud, "_btnBoy", boy, "_btnGirl", girl, "fts", fade);
            // Wires the fade's end event to the level as the editor would, so the wrong pick can
            // lead on to GameOver.
            Host.Wire(fade.OnFadeOutEnd, level, "OnFadeOutEnd");
            Host.Frame();
            Tap(right ? girl : boy);
            Assert.Equal(right, Anim(level).GetBool("Choose"));
        }
        // The wrong pick leaves time stopped; after 2.5 s of frames GameOver is active,
        // gameOverType is 0 and timeScale is back to 1.
        Assert.Equal(0, Time.timeScale);
        Run(2.5f);
        Assert.Equal("GameOver", Host.ActiveScene);
        Assert.Equal(0, Game.gameOverType);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void L11_DragIsTheOneTarget()
    {
        HomeScene();
        GameButtons hud = OpenLevel("SceneDrag1");
        GameObject drag = Thing("Drag", 3, 0, 2, 3);
        OneTarget(hud, Level<Drag1>(hud, "_btnDrag", drag), drag, "Drag");
        ScoreHolds();
    }

    [Fact]
    public void L12_SnuggleTouchAreaFinishesTheDrag()
    {
        HomeScene();
        GameButtons hud = OpenLevel("SceneSnuggle");
        GameObject area = Thing("TouchArea", 3, 0, 2, 3);
        OneTarget(hud, Level<Snuggle>(hud, "_touchArea", area), area, "DragFinish");
    }

    [Fact]
    public void L13_GraspOnlyWhileItsColliderIsOn()
    {
        HomeScene();
        GameButtons hud = OpenLevel("Grasp");
        GameObject hand = Poly("Hand", 3, 0);
        hand.GetComponent<PolygonCollider2D>().enabled = false;
        var level = Level<Grasp>(hud, "_grasp0", hand);
        Host.Frame();
        Miss(hud, hand.transform.position);
        hand.GetComponent<PolygonCollider2D>().enabled = true; // the clip opens the hand
        Tap(hand);
        Assert.True(Anim(level).GetBool("Grasp"));
        ScoreHolds();
    }

    [Fact]
    public void L14_AllBalloonsButTwoFlyAndTheLevelEnds()
    {
        HomeScene();
        GameButtons hud = OpenLevel("Balloon");
        // Six balloons 2.5 apart, from x -6.25 to 6.25, at y -2.
        List<GameObject> balloons = Enumerable.Range(0, 6).Select(i => Poly("Balloon", 2.5f * i - 6.25f, -2)).ToList();
        Level<Balloon>(hud, "_BalloonList", balloons).gameObject.AddComponent<SceneFadeInOut>();
        Host.Frame();
        int flown = 0;
        // A balloon tap with no shake counts as flown; taps stop once the scene has left Balloon,
        // and 1.5 s between taps lets each flight finish.
        foreach (GameObject b in balloons)
            if (Host.ActiveScene == "Balloon")
            {
                Tap(b);
                if (!Game.isShaking) flown++;
                Run(1.5f);
            }
        Assert.Equal(4, flown);
        Assert.True(Game.levelCompletion[16]);
        Assert.Equal("Cry", Host.ActiveScene); // Rose and Milk wait for their pickups
    }

    [Fact]
    public void L15_OpenRosesEndTheLevel()
    {
        HomeScene();
        GameButtons hud = OpenLevel("Rose");
        List<GameObject> roses = Enumerable.Range(0, 5).Select(i => Poly("Rose", 3 * i - 6, -1)).ToList();
        // The HP bonus is placed on slot 7 and the crane and letter on slot 0; milkState is then
        // cleared as if the milk had been taken.
        var level = Level<FlowerScene>(hud, "_RoseList", roses, "_hpBonus", Pickup<HPBonus>(-4, 3, 7),
            "_prefabCrane", Pickup<Crane>(0, 3, 0), "_prefabLetter", Pickup<Letter>(4, 3, 0));
        level.gameObject.AddComponent<SceneFadeInOut>();
        Game.milkState = new List<bool> { false, false, false }; // the milk was taken
        Host.Frame();
        Miss(hud, new Vector3(0, -4, 0));
        // Each tap opens one more rose where it can; an open rose is never counted again.
        List<Animator> blooms = roses.Select(r => r.GetComponent<Animator>()).ToList();
        // Puts OneMore into the Random class's private static rng so every range pick lands on its
        // second value; the finally block sets a new System.Random back even when an assertion
        // fails.
        FieldInfo rng = typeof(Random).GetField("rng", BindingFlags.NonPublic | BindingFlags.Static);
        rng.SetValue(null, new OneMore());
        try
        {
            Tap(roses[0]);
            Assert.True(roses[0].GetComponent<Animator>().GetBool("Bloom"));
            Run(1.7f);
            // Only roses whose collider is still on are tapped, and only while Rose is active,
            // with 1.7 s for each bloom.
            foreach (GameObject r in roses)
                if (Host.ActiveScene == "Rose" && r.GetComponent<PolygonCollider2D>().enabled) { Tap(r); Run(1.7f); }
        }
        finally { rng.SetValue(null, new System.Random()); }
        Assert.All(blooms, b => Assert.True(b.GetBool("Bloom")));
        Assert.True(Game.levelCompletion[17]);
        Assert.Equal("Milk", Host.ActiveScene);
    }

    [Fact]
    public void L16_DrinkUnderTheSunWithTheMilkBesideEndsTheLevel()
    {
        HomeScene();
        GameButtons hud = OpenLevel("Milk");
        // Four slots 3 apart from x -4.5 to 4.5 at y -2; the drink starts on the first and the
        // milk on the last.
        List<GameObject> slots = Enumerable.Range(0, 4).Select(i => new GameObject("Slot")).ToList();
        for (int i = 0; i < 4; i++) slots[i].transform.position = new Vector3(3 * i - 4.5f, -2, 0);
        List<GameObject> suns = Enumerable.Range(0, 3).Select(i => new GameObject("Sun")).ToList();
        suns.ForEach(s => s.SetActive(false));
        GameObject drink = Thing("Drink", -4.5f, -2), milk = Thing("Milk", 4.5f, -2);
        var level = Level<MilkScene>(hud, "_posList", slots, "_sunList", suns, "_drink", drink, "_milk", milk,
            "_river", new GameObject("River"), "_prefabCrane", Pickup<Crane>(0, 3, Game.craneState.IndexOf(true)));
        level.gameObject.AddComponent<SceneFadeInOut>();
        Host.Frame();
        // The level activates one of the three suns; slots[sun] and slots[sun + 1] are where the
        // drink and milk must end, so one sun must be active after the first frame.
        int sun = suns.FindIndex(s => s.activeSelf);
        Miss(hud, new Vector3(0, 1, 0));
        // At most four taps: the drink is tapped while it is left of the sun's slot, otherwise the
        // milk. With sun 1, the drink at x -4.5 is left of -1.5 and is tapped first.
        for (int taps = 0; taps < 4 && (drink.transform.position != slots[sun].transform.position
            || milk.transform.position != slots[sun + 1].transform.position); taps++)
            Tap(drink.transform.position.x < slots[sun].transform.position.x ? drink : milk);
        Run(1.2f);
        Assert.True(Game.levelCompletion[18]);
        Assert.Equal("Cry", Host.ActiveScene);
    }

    // The level's object (Animator, AudioSource) with its script, fields set as the editor does.
    static T Level<T>(GameButtons hud, params object[] fields) where T : MonoBehaviour
    {
        // Animator and AudioSource are on the object before T is added.
        var script = new GameObject(typeof(T).Name, typeof(Animator), typeof(AudioSource)).AddComponent<T>();
        // _canvas is wired only when a HUD is given; L5 passes null.
        if (hud) Host.Set(script, "_canvas", hud.gameObject);
        // The rest come as name, value pairs: even positions hold field names, odd ones their
        // values, so an odd count indexes past the end.
        for (int i = 0; i < fields.Length; i += 2) Host.Set(script, (string)fields[i], fields[i + 1]);
        return script;
    }

    static Animator Anim(Component c) { return c.GetComponent<Animator>(); }

    class OneMore : System.Random
    {
        /// <summary>
        /// Returns the second value of any range wider than one, else min: Next(0, 5) gives 1 and
        /// Next(3, 4) gives 3. Only the two-argument Next is overridden.
        /// </summary>
        public override int Next(int min, int max) { return max - min > 1 ? min + 1 : min; }
    }

    // A tap on nothing: shakes and is counted; then the shake runs out.
    static void Miss(GameButtons hud, Vector3 p)
    {
        // Reads the counter before the tap so the HUD must show one more; the 0.6 s run lets the
        // shake end before the next tap.
        int taps = Game.tap;
        Host.TapWorld(p);
        Assert.True(Game.isShaking);
        Assert.Equal((taps + 1).ToString(), hud.textTap.text);
        Run(0.6f);
    }

    // A level with one target: a miss, then the target sets the Animator bool.
    static void OneTarget(GameButtons hud, MonoBehaviour level, GameObject target, string parameter)
    {
        // One frame starts the level; the miss at (-5, -3) and the target tap then make the count
        // of 2.
        Host.Frame();
        Miss(hud, new Vector3(-5, -3, 0));
        Tap(target);
        Assert.True(Anim(level).GetBool(parameter));
        Assert.Equal("2", hud.textTap.text);
    }

    // A collectible on a slot of its list: a sprite with a box collider.
    static GameObject Pickup<T>(float x, float y, int id) where T : MonoBehaviour
    {
        // The Id is set to the given slot, which is -1 when IndexOf found no true entry.
        var go = new GameObject(typeof(T).Name, typeof(SpriteRenderer), typeof(BoxCollider));
        go.transform.position = new Vector3(x, y, 0);
        T c = go.AddComponent<T>();
        Host.Set(c, "Id", id);
        // An HP bonus uses its own object as icon.
        if (c is HPBonus b) b.icon = go;
        return go;
    }

    // A sprite with an Animator and a polygon collider around its position.
    static GameObject Poly(string name, float x, float y)
    {
        var go = new GameObject(name, typeof(SpriteRenderer), typeof(Animator));
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(0, 1) };
        return go;
    }

    // The six pickups of Drink and Work0, each on a slot the menu dealt.
    static GameObject[] Six()
    {
        GlobalObject g = Game;
        // Each Id is the first true slot of its list; the HP bonus search starts at index 1, so
        // slot 0 is skipped.
        return new[] { Pickup<HPBonus>(-5, 3, g.hpBonusState.IndexOf(true, 1)), Pickup<Marker>(-3, 3, g.markerState.IndexOf(true)),
            Pickup<Crane>(-1, 3, g.craneState.IndexOf(true)), Pickup<Milk>(1, 3, g.milkState.IndexOf(true)),
            Pickup<Flower>(3, 3, g.flowerState.IndexOf(true)), Pickup<Letter>(5, 3, g.letterState.IndexOf(true)) };
    }

    static object[] Fields(GameObject[] six, params object[] more)
    {
        string[] names = { "_hpBonus", "_prefabMarker", "_prefabCrane", "_prefabMilk", "_prefabFlower", "_prefabLetter" };
        // Pairs each name with the pickup at the same index, flattens them and appends the extras:
        // Fields(six, "_btnGlass", glass) gives _hpBonus, six[0], _prefabMarker, six[1] and so on,
        // ending with _btnGlass, glass. The names must keep Six's order.
        return names.Zip(six, (n, p) => new object[] { n, p }).SelectMany(x => x).Concat(more).ToArray();
    }

    // Taps each pickup: hp + 1 and every list cleared.
    static void TakeAll(GameObject[] six)
    {
        // 0.6 s after each tap lets any fade or shake end; hpBonusState itself is not checked,
        // only hp.
        foreach (GameObject p in six) { Tap(p); Run(0.6f); }
        Assert.Equal(4, Game.hp);
        GlobalObject g = Game;
        Assert.All(new[] { g.markerState, g.craneState, g.milkState, g.flowerState, g.letterState }, l => Assert.DoesNotContain(true, l));
    }
}
