/*
 * Checks gameplay shared by all levels: the HUD timer, progress bar and tap counter, the shake and
 * blur after a miss, music play time, scene fades and the choice of the next scene, and
 * collectible pickups. Each test deals the collectible slots through the home menu, opens a level,
 * wires the level script's private fields by name with Host.Set, then taps, runs frames and
 * asserts on GlobalObject state and UI text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class GameplayTests : GameTest
{
    // Work0 as the host builds it, with its pickups (Id 0): HP bonus, marker, flower, crane, milk, letter.
    static GameObject[] Work0(GameButtons hud)
    {
        // Index 0 of the result is the level object and indices 1 to 6 are the pickups in a row at
        // y 3, from x -6 to 4; fields[i] is wired to p[i + 1], so the two lists must keep the same
        // order.
        var level = new GameObject("Work0");
        var script = level.AddComponent<Work0>();
        Host.Set(script, "_canvas", hud.gameObject);
        var p = new GameObject[] { level, Pickup<HPBonus>(-6), Pickup<Marker>(-4), Pickup<Flower>(-2), Pickup<Crane>(0), Pickup<Milk>(2), Pickup<Letter>(4) };
        string[] fields = { "_hpBonus", "_prefabMarker", "_prefabFlower", "_prefabCrane", "_prefabMilk", "_prefabLetter" };
        for (int i = 0; i < fields.Length; i++) Host.Set(script, fields[i], p[i + 1]);
        // The HP bonus gets a child sprite as its icon, which G10 watches fade to clear.
        p[1].GetComponent<HPBonus>().icon = new GameObject("Icon", typeof(SpriteRenderer));
        p[1].GetComponent<HPBonus>().icon.transform.SetParent(p[1].transform, false);
        return p;
    }

    static GameObject Pickup<T>(float x) where T : Component
    {
        // No Id is set here, and the collider is the 3D BoxCollider.
        var go = new GameObject(typeof(T).Name, typeof(SpriteRenderer), typeof(BoxCollider), typeof(T));
        go.transform.position = new Vector3(x, 3, 0);
        return go;
    }

    /// <summary>
    /// Sets every slot false, as if each slot's collectible had been taken; in G10 a true slot
    /// shows its pickup, and a taken one turns false.
    /// </summary>
    static void Take(List<bool> state) { for (int i = 0; i < state.Count; i++) state[i] = false; }

    // The level's scene ends as its script ends it; returns the scene that loads next.
    static string End(string scene, int variant = 0)
    {
        OpenLevel(scene, variant);
        // Marking the fade as ending and running 1.5 s lets it finish and load the scene the level
        // picks from the collectible lists as they stand.
        new GameObject(scene).AddComponent<SceneFadeInOut>().sceneEnding = true;
        Run(1.5f);
        return Host.ActiveScene;
    }

    [Fact]
    public void G6_HudShowsRestTimeProgressAndTapsAndGameOverEndsTheRound()
    {
        HomeScene();
        GameButtons hud = OpenLevel("Memory");
        Host.Set(new GameObject("Memory").AddComponent<Memory>(), "_canvas", hud.gameObject);
        // After 2.5 s the HUD should read 0:7 with a fill near three quarters; the range absorbs
        // the frames Run rounds up. The tap at the origin hits nothing and is the first counted
        // tap.
        Run(2.5f);
        Host.TapWorld(Vector3.zero);
        Assert.Equal("0:7", hud.textRestTime.text);
        Assert.InRange(hud.imageProgress.fillAmount, 0.7f, 0.76f);
        Assert.Equal("1", hud.textTap.text);

        Game.gameOverType = 1;
        hud.OnGameOver();
        Host.Frame();
        Assert.Equal("GameOver", Host.ActiveScene);
        Assert.Equal(0, Game.gameOverType);
    }

    [Fact]
    public void G7_MissSwellsAndBlursThenRestoresAndTapsDuringTheShakeAreIgnored()
    {
        HomeScene();
        GameButtons hud = OpenLevel("Work0");
        GameObject level = Work0(hud)[0];
        var blur = Camera.main.GetComponent<BlurOptimized>();
        Host.Frame();
        // The pickups sit at y 3, so a tap at (0, -3) is a miss: it stretches the level in y and
        // blurs the camera.
        Host.TapWorld(new Vector3(0, -3, 0));
        Host.Frame();
        Assert.True(Game.isShaking);
        Assert.True(level.transform.localScale.y > 1 && blur.blurSize > 0);

        // A second miss three frames into the shake is ignored, so the count stays 1; eleven
        // frames later the scale and blur are back at rest.
        Host.Frames(3);
        Host.TapWorld(new Vector3(0, -3, 0));
        Assert.Equal("1", hud.textTap.text);
        Host.Frames(11);
        Assert.False(Game.isShaking);
        Assert.Equal(Vector3.one, level.transform.localScale);
        Assert.Equal(0, blur.blurSize);
    }

    [Fact]
    public void G8_PlayTimeCountsFromPlayToStopAndMusicOffLeavesTheSource()
    {
        Host.Resource("Audio/background", new AudioClip { name = "background" });
        Host.Resource("Audio/Bonus", new AudioClip { name = "Bonus" });
        var bgm = (AudioSource)Host.Get(Game, "audioBGM");
        var fx = (AudioSource)Host.Get(Game, "audioEffect");
        // The first second runs before any music and is not counted; then 1 s played, 1 s paused
        // and 1 s after resume should give timeSpend near 2, with nothing added after StopBGM.
        Run(1);
        Game.PlayBGM("background", 0, true);
        Run(1);
        Game.pauseBGM();
        Assert.False(bgm.isPlaying);
        Run(1);
        Game.resumeBGM();
        Assert.True(bgm.isPlaying);
        Run(1);
        Game.StopBGM();
        Run(1);
        Assert.False(bgm.isPlaying);
        Assert.InRange(Game.timeSpend, 1.9f, 2.1f);
        Assert.Equal(0, Game.timeElapsed);

        Game.PlayEffect("Bonus", 0.5f);
        Assert.True(fx.isPlaying && fx.clip.name == "Bonus" && fx.volume == 0.5f);
        Game.StopEffect();
        Assert.False(fx.isPlaying);

        // With music off the source stays stopped and its volume at 1, yet the span up to StopBGM
        // is still timed; timeSpend near 1 shows it holds the latest span, not a total.
        Game.musicOn = false;
        Game.PlayBGM("background", 0, true);
        Game.SetBGMVolume(0.3f);
        Run(1);
        Game.StopBGM();
        Assert.False(bgm.isPlaying);
        Assert.Equal(1, bgm.volume);
        Assert.InRange(Game.timeSpend, 0.9f, 1.1f);
    }

    [Fact]
    public void G9_AnEndedLevelIsCompleteAndTheNextLoadsAfterTheFades()
    {
        HomeScene();
        GameButtons hud = OpenLevel("Cry");
        int id = Game.currentLevelID;
        var level = new GameObject("Cry");
        var cry = level.AddComponent<Cry>();
        var fade = level.AddComponent<SceneFadeInOut>();
        GameObject tear = Thing("Tear", 2, 0);
        Host.Set(cry, "_tearDrop", tear);
        Host.Set(cry, "_canvas", hud.gameObject);
        var white = Camera.main.GetComponentInChildren<SpriteRenderer>();
        Run(0.6f);
        Assert.Equal(Color.black, white.color);
        fade.flashScreen();
        Assert.Equal(Color.white, white.color);
        Run(0.6f);
        Assert.Equal(Color.black, white.color);

        Tap(tear);
        Host.Frame();
        Assert.True(white.color.r < 0.5f); // the fade-out starts from black
        Run(1);
        Assert.Equal("Cry2", Host.ActiveScene);
        Assert.True(Game.levelCompletion[id]);
        Assert.Equal(0, Game.score);
    }

    [Fact]
    public void G9_HiddenLevelsLoadOnlyOnceTheirCollectibleWasTaken()
    {
        HomeScene();
        // The lists carry over between End calls: Text 1 leads to Rose once flowers are taken and
        // to Balloon once balloons are too; Text 5 and SceneSpin 1 change their next scene only
        // after every coin or umbrella slot is false.
        Take(Game.flowerState);
        Assert.Equal("Rose", End("Text", 1));
        Take(Game.ballonState);
        Assert.Equal("Balloon", End("Text", 1));

        Game.coinState[1] = true;
        Assert.Equal("DrawWash", End("Text", 5));
        Take(Game.coinState);
        Assert.Equal("DrawStars", End("Text", 5));
        Game.umbrellaState[2] = true;
        Assert.Equal("SceneHands", End("SceneSpin", 1));
        Take(Game.umbrellaState);
        Assert.Equal("RainSnow", End("SceneSpin", 1));

        // Pictures count the other way: true marks an earned picture, and Clothing leads to
        // Picture only once slot 3 joins slots 0 to 2.
        Game.pictureState[0] = Game.pictureState[1] = Game.pictureState[2] = true;
        Assert.Equal("DrawHands", End("Clothing"));
        Game.pictureState[3] = true;
        Assert.Equal("Picture", End("Clothing"));
    }

    [Fact]
    public void G10_PickupsShowWhenDealtAndATapCollectsThemOncePerRun()
    {
        Host.Resource("Audio/Bonus", new AudioClip { name = "Bonus" });
        HomeScene();
        // With the pickups at Id 0, slot 0 of each list decides: the marker is hidden, while the
        // flower and the HP bonus are shown.
        Game.markerState[0] = false;
        Game.flowerState[0] = true;
        GameObject[] p = Work0(OpenLevel("Work0"));
        Host.Frame();
        Assert.False(p[2].activeSelf);
        Assert.True(p[1].activeSelf && p[3].activeSelf);

        // A tap on the flower plays the Bonus effect and clears its slot; the HP bonus tap raises
        // hp to 4 without a shake, and both fade to clear within 0.3 s.
        Tap(p[3]);
        var fx = (AudioSource)Host.Get(Game, "audioEffect");
        Assert.True(fx.isPlaying && fx.clip.name == "Bonus");
        Assert.DoesNotContain(true, Game.flowerState);
        Tap(p[1]);
        Assert.Equal(4, Game.hp);
        Assert.False(Game.isShaking);
        Run(0.3f);
        Assert.Equal(Color.clear, p[3].GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.clear, p[1].GetComponent<HPBonus>().icon.GetComponent<SpriteRenderer>().color);

        // Reopening Work0 in the same run leaves the HP bonus inactive, so it is taken once per
        // run.
        p = Work0(OpenLevel("Work0"));
        Host.Frame();
        Assert.False(p[1].activeSelf);
    }
}
