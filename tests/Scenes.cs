using System;
using System.IO;
using UnityEngine;

// Builds the scenes' objects the way the scenes hold them, and acts through the real input path.
static partial class Scenes
{
    /// <summary>A fresh engine with the camera and the Canvas every scene holds; the game's data back at its start.</summary>
    public static void Reset()
    {
        Host.Reset();
        UnlockManager.full_version = "full_version"; UnlockManager.all_content = "all_content";
        UnlockManager.all_level = "all_level"; UnlockManager.no_ads = "no_ads"; UnlockManager.all_caracter = "all_caracter";
        GameManager g = GameManager.Instance;
        g.sLv = -1; g.curBabyId = 0; g.isChangeCloth = false; g.canClick = true;
        g.savedBoy1 = g.savedBoy2 = g.savedGirl1 = g.savedGirl2 = null;
        Camera();
    }

    /// <summary>Builds a scene's objects when the game loads it (engine scenes are not part of the project).</summary>
    public static void OnLoad(string scene, Action build)
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (s, m) => { if (s.name == scene) { Camera(); build(); } };
    }

    static void Camera()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        GameObject canvas = new GameObject("Canvas");
        canvas.tag = "Canvas";
        canvas.AddComponent<Canvas>();
    }

    public static GameObject Obj(string name, Transform parent = null, Vector3 pos = default)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = pos;
        return go;
    }

    /// <summary>A sprite with a 1x1 box collider, as the scenes' tappable and draggable objects are.</summary>
    public static GameObject Sprite(string name, Transform parent = null, Vector3 pos = default)
    {
        GameObject go = Obj(name, parent, pos);
        go.AddComponent<SpriteRenderer>().sprite = Resources.Load<UnityEngine.Sprite>(name);
        go.AddComponent<BoxCollider2D>();
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

    public static void Frames(int n = 1) { for (int i = 0; i < n; i++) Host.Frame(); }

    static Vector2 Screen(Vector3 world) => UnityEngine.Camera.main.WorldToScreenPoint(world);

    public static void Tap(Vector3 world)
    {
        Host.Touch(Screen(world), TouchPhase.Began); Host.Frame();
        Host.Touch(Screen(world), TouchPhase.Ended); Host.Frame();
    }

    public static void Tap(GameObject go) => Tap(go.transform.position);

    /// <summary>Presses at from, moves in steps to to, and releases there.</summary>
    public static void Drag(Vector3 from, Vector3 to, int steps = 10)
    {
        Host.Touch(Screen(from), TouchPhase.Began); Host.Frame();
        for (int i = 1; i <= steps; i++)
        {
            Host.Touch(Screen(from + (to - from) * ((float)i / steps)), TouchPhase.Moved); Host.Frame();
        }
        Host.Touch(Screen(to), TouchPhase.Ended); Host.Frame();
    }

    /// <summary>What the program printed while act ran (Application.OpenURL and Quit print).</summary>
    public static string Output(Action act)
    {
        TextWriter old = Console.Out;
        StringWriter sw = new StringWriter();
        Console.SetOut(sw);
        try { act(); } finally { Console.SetOut(old); }
        return sw.ToString();
    }
}
