using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh world and an empty data folder, with the example's prefabs.
public abstract class GameTest : IDisposable
{
    protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Host.Reset(dataFolder);
        Host.Language = SystemLanguage.English;
        Example.Prefabs();
    }

    protected static GlobalObject Game { get { return GlobalObject.Instance; } }

    // Runs frames for the given seconds.
    protected static void Run(float seconds)
    {
        Host.Frames((int)Math.Ceiling(seconds / Host.FrameTime));
    }

    // The home menu as HomeScene holds it, started for one frame: the secrets are dealt.
    protected static MenuButtons HomeScene()
    {
        Host.OpenScene("HomeScene");
        Example.MainCamera();
        GameObject canvas = Example.Ui("Canvas", null, typeof(Canvas));
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        MenuButtons menu = canvas.AddComponent<MenuButtons>();
        foreach (var f in typeof(MenuButtons).GetFields())
        {
            if (f.FieldType == typeof(Button))
                f.SetValue(menu, Example.Ui(f.Name, canvas.transform, typeof(Image), typeof(Button)).GetComponent<Button>());
            else if (f.FieldType == typeof(Text))
                f.SetValue(menu, Example.Ui(f.Name, canvas.transform, typeof(Text)).GetComponent<Text>());
            else if (f.FieldType == typeof(Sprite))
                f.SetValue(menu, new Sprite(f.Name, Vector2.one));
        }
        menu.UINode = canvas;
        Host.Frame();
        return menu;
    }

    // A level's scene as the host builds it: main camera, EventSystem and the HUD canvas, with
    // currentLevelID on the level's entry (the first with that name and variant).
    protected static GameButtons OpenLevel(string scene, int variant = 0)
    {
        int id = Game.levels.FindIndex(l => (string)l[0] == scene && (int)l[2] == variant);
        Game.currentLevelID = id;
        Host.OpenScene(scene);
        Example.MainCamera();
        GameObject canvas = Example.Ui("Canvas", null, typeof(Canvas));
        GameButtons hud = canvas.AddComponent<GameButtons>();
        hud.textRestTime = HudText("RestTime", canvas, new Vector2(60, Screen.height - 20));
        hud.textTap = HudText("Tap", canvas, new Vector2(Screen.width - 60, Screen.height - 20));
        hud.imageProgress = Example.Ui("Progress", canvas.transform, typeof(Image)).GetComponent<Image>();
        hud.imageProgress.rectTransform.position = new Vector3(Screen.width / 2f, Screen.height - 5, 0);
        hud.imageProgress.rectTransform.sizeDelta = new Vector2(400, 10);
        return hud;
    }

    static Text HudText(string name, GameObject canvas, Vector2 position)
    {
        Text text = Example.Ui(name, canvas.transform, typeof(Text)).GetComponent<Text>();
        text.rectTransform.position = position;
        text.rectTransform.sizeDelta = new Vector2(100, 40);
        return text;
    }

    // A scene object with a sprite of the given size and a box collider to match.
    protected static GameObject Thing(string name, float x, float y, float width = 1, float height = 1, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(name, new Vector2(width, height));
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return go;
    }

    // A won level's timer stops: its score holds.
    protected static void ScoreHolds()
    {
        int score = Game.score;
        Run(0.3f);
        Assert.NotEqual(0, score);
        Assert.Equal(score, Game.score);
    }

    // A tap on the object's position as the main camera shows it, then one frame.
    protected static void Tap(GameObject go) { Host.TapWorld(go.transform.position); }

    public void Dispose()
    {
        Host.Reset();
        try { Directory.Delete(dataFolder, true); } catch (IOException) { }
    }
}
