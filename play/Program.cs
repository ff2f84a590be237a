// The start: makes the first scene's objects with the application class and runs the engine
// stand-in's frames, fed by input lines on stdin (click NAME, key NAME or key MouseN for a mouse
// button, wait SECONDS, screen).
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    static void Main()
    {
        MakeFirstScene();
        EngineLoop.Frame();

        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "click":
                    GameObject target = FindActive(arg);
                    UIButton button = target == null ? null : Shown<UIButton>(target);
                    if (target == null) Console.WriteLine("no active object " + arg);
                    else if (button != null && !button.isEnabled) Console.WriteLine("disabled " + arg); // NGUI's camera does not hit it
                    else EngineLoop.Click(target);
                    EngineLoop.Frame();
                    break;
                case "key":
                    KeyCode key;
                    int mouse;
                    if (arg.StartsWith("Mouse", StringComparison.OrdinalIgnoreCase) && int.TryParse(arg.Substring(5), out mouse)) EngineLoop.PressMouse(mouse); // Mouse1 = right button
                    else if (Enum.TryParse(arg, true, out key)) EngineLoop.PressKey(key);
                    else { Console.WriteLine("unknown key " + arg); break; }
                    EngineLoop.Run(2 * EngineLoop.FrameTime);
                    break;
                case "wait":
                    EngineLoop.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    Screen();
                    break;
                default:
                    Console.WriteLine("unknown command " + words[0]);
                    break;
            }
        }
    }

    // The first scene's objects: the application, the mouse cursor that the loading screen and
    // the battle set (its cursor images are blank art, one entry a CursorType), and the audio
    // sources the music system finds, one a controller, with the listener.
    // A test may set the application's inspector fields (setup) before it wakes, as a scene would.
    public static EOA4Application MakeFirstScene(Action<EOA4Application> setup = null)
    {
        GameObject sources = new GameObject("AudioSources");
        foreach (Type controller in new[] { typeof(BackgroundMusicController), typeof(EnvironmentMusicController), typeof(SpeechController),
            typeof(SoundEffectController), typeof(MovieMusicController), typeof(UISoundEffectController) })
        {
            GameObject source = new GameObject(controller.Name);
            source.transform.parent = sources.transform;
            source.AddComponent<AudioSource>();
            source.AddComponent(controller);
        }
        new GameObject("AudioListener");

        GameObject cursor = new GameObject("GameMouseCursor");
        GameMouseCursor mouse = cursor.AddComponent<GameMouseCursor>();
        mouse.AllCursorData = new CursorData[Enum.GetValues(typeof(CursorType)).Length];
        for (int i = 0; i < mouse.AllCursorData.Length; i++)
        {
            mouse.AllCursorData[i] = new CursorData();
            mouse.AllCursorData[i].image = new[] { new Texture2D(32, 32, TextureFormat.ARGB32, false, false) };
        }
        GameObject go = new GameObject("EOA4Application");
        go.SetActive(setup == null);
        EOA4Application app = go.AddComponent<EOA4Application>();
        if (setup != null)
        {
            setup(app);
            go.SetActive(true);
        }
        return app;
    }

    // An active object by name, or by the end of its path ("a/b").
    static GameObject FindActive(string name)
    {
        foreach (GameObject go in EngineLoop.ActiveObjects())
        {
            string path = EngineLoop.PathOf(go);
            if (go.name == name || path == name || path.EndsWith("/" + name)) return go;
        }
        return null;
    }

    // The widget the object holds, without making one on a blank placeholder.
    static T Shown<T>(GameObject go) where T : Component
    {
        T[] all = go.GetComponents<T>();
        return all.Length > 0 ? all[0] : null;
    }

    static void Screen()
    {
        foreach (GameObject go in EngineLoop.ActiveObjects())
        {
            string path = EngineLoop.PathOf(go);
            UILabel label = Shown<UILabel>(go);
            if (label != null && label.enabled && !string.IsNullOrEmpty(label.text)) Console.WriteLine(path + ": \"" + label.text + "\"");
            UISprite sprite = Shown<UISprite>(go);
            if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) Console.WriteLine(path + ": sprite " + sprite.spriteName);
            UIButton button = Shown<UIButton>(go);
            if (button != null) Console.WriteLine(path + ": button" + (button.isEnabled ? "" : " (disabled)"));
            UIToggle toggle = Shown<UIToggle>(go);
            if (toggle != null) Console.WriteLine(path + ": toggle " + (toggle.value ? "on" : "off"));
            UIProgressBar bar = Shown<UIProgressBar>(go);
            if (bar != null) Console.WriteLine(path + ": " + (bar is UISlider ? "slider " : "bar ") + bar.value.ToString("0.##", CultureInfo.InvariantCulture));
            UIPopupList popup = Shown<UIPopupList>(go);
            if (popup != null) Console.WriteLine(path + ": popup " + popup.value);
        }
    }
}
