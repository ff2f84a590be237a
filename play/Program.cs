// The start: makes the first scene's object with the application class and runs the engine
// stand-in's frames, fed by input lines on stdin (click NAME, key NAME, wait SECONDS, screen).
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
    static void Main()
    {
        System.Reflection.Assembly.Load("Game");
        GameObject app = new GameObject("EOA4Application");
        app.AddComponent("EOA4Application");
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
                    if (target == null) Console.WriteLine("no active object " + arg);
                    else EngineLoop.Click(target);
                    EngineLoop.Frame();
                    break;
                case "key":
                    EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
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

    static void Screen()
    {
        foreach (GameObject go in EngineLoop.ActiveObjects())
        {
            string path = EngineLoop.PathOf(go);
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && label.enabled && !string.IsNullOrEmpty(label.text)) Console.WriteLine(path + ": \"" + label.text + "\"");
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) Console.WriteLine(path + ": sprite " + sprite.spriteName);
            UIButton button = go.GetComponent<UIButton>();
            if (button != null) Console.WriteLine(path + ": button" + (button.isEnabled ? "" : " (disabled)"));
            UIToggle toggle = go.GetComponent<UIToggle>();
            if (toggle != null) Console.WriteLine(path + ": toggle " + (toggle.value ? "on" : "off"));
            UIProgressBar bar = go.GetComponent<UIProgressBar>();
            if (bar != null) Console.WriteLine(path + ": " + (bar is UISlider ? "slider " : "bar ") + bar.value.ToString("0.##", CultureInfo.InvariantCulture));
            UIPopupList popup = go.GetComponent<UIPopupList>();
            if (popup != null) Console.WriteLine(path + ": popup " + popup.value);
        }
    }
}
