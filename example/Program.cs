// The start: does the engine's part around the game's scripts. It puts the prefabs the code loads
// under their Resources paths, builds the Startup scene and runs frames until the game quits or
// loads another scene, printing what happened.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Example
{
    public static void Main()
    {
        Host.Reset();
        Prefabs();
        StartupScene();
        Console.WriteLine("Startup scene built; channel " + Host.Channel + ", language " + Host.Language);
        float t = 0;
        while (!Application.isQuitting && Host.ActiveScene == "Startup" && t < 30)
        {
            Host.Frame();
            t += Host.FrameTime;
        }
        if (Application.isQuitting)
        {
            Host.Quit();
            Console.WriteLine("The game quit after " + t.ToString("F2") + " s: the expiry check in GlobalObject.initOnce stopped it.");
        }
        else
        {
            Console.WriteLine("Scene " + Host.ActiveScene + " loaded after " + t.ToString("F2") + " s.");
        }
    }

    // The prefabs the code loads, each from the components and children the code uses.
    public static void Prefabs()
    {
        Host.Prefab("Audio/prefabAudioSource", () => new GameObject("prefabAudioSource", typeof(AudioSource)));
        Host.Prefab("prefabWhiteScreen", () => new GameObject("prefabWhiteScreen", typeof(SpriteRenderer)));
        Host.Prefab("MessageBox/prefabMessageBox0", () => MessageBoxPrefab(false));
        Host.Prefab("MessageBox/prefabMessageBox1", () => MessageBoxPrefab(true));
        Host.Prefab("Shop/ShopCanvas", ShopPrefab);
    }

    static GameObject MessageBoxPrefab(bool withCancel)
    {
        GameObject go = Ui("prefabMessageBox", null, typeof(Canvas));
        MessageBox box = go.AddComponent<MessageBox>();
        box.textMessage = Ui("Message", go.transform, typeof(Text)).GetComponent<Text>();
        box.btnOK = Ui("ButtonOk", go.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
        box.textOK = Ui("Text", box.btnOK.transform, typeof(Text)).GetComponent<Text>();
        box.textCancel = null;
        if (withCancel)
        {
            box.btnCancel = Ui("ButtonCancel", go.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
            box.textCancel = Ui("Text", box.btnCancel.transform, typeof(Text)).GetComponent<Text>();
        }
        return go;
    }

    static GameObject ShopPrefab()
    {
        GameObject go = Ui("ShopCanvas", null, typeof(Canvas));
        Shop shop = go.AddComponent<Shop>();
        shop.tKey = Ui("Key", go.transform, typeof(Text)).GetComponent<Text>();
        string[] buttons = { "OnPrice1Clicked", "OnPrice2Clicked", "OnPrice3Clicked", "OnPrice4Clicked", "OnCloseClicked" };
        foreach (string method in buttons)
        {
            GameObject b = Ui(method.Replace("On", "").Replace("Clicked", ""), go.transform, typeof(Image), typeof(Button));
            Host.Wire(b.GetComponent<Button>().onClick, shop, method);
            if (method == "OnPrice4Clicked") shop.btnPrice4 = b;
        }
        return go;
    }

    // A UI object: a RectTransform under the parent, with the given components.
    public static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    // What every scene holds: a main camera with BlurOptimized and an EventSystem.
    public static Camera MainCamera()
    {
        var cam = new GameObject("Main Camera", typeof(Camera), typeof(BlurOptimized));
        cam.transform.position = new Vector3(0, 0, -10);
        new GameObject("EventSystem", typeof(EventSystem));
        return cam.GetComponent<Camera>();
    }

    public static GameStartup StartupScene()
    {
        Host.OpenScene("Startup");
        MainCamera();
        var startup = new GameObject("GameStartup").AddComponent<GameStartup>();
        startup.Logo_cn = new GameObject("Logo_cn", typeof(SpriteRenderer));
        startup.Logo_en = new GameObject("Logo_en", typeof(SpriteRenderer));
        startup.Warning = new GameObject("Warning", typeof(SpriteRenderer));
        startup.Logo_cn.SetActive(false);
        startup.Logo_en.SetActive(false);
        startup.Warning.SetActive(false);
        return startup;
    }
}
