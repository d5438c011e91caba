// Does the host's part for the scripts: loads one scene (built in code, see Scenes.cs), runs the stand-in
// engine and takes typed commands, one a line, until its input ends or the game's die() is called.
using System;
using System.Globalization;
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1 || Scenes.Load(args[0]) == null)
        {
            Console.WriteLine("usage: dotnet run --project example -- <StartScreen|FlowerGame|ColorizeFlowerWater|IceSequence|MagnetClicker|ShapeMatcher>");
            return 1;
        }
        EngineLoop.Step();
        string line;
        while (!Result().HasValue && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
        if (Result().HasValue)
        {
            Console.WriteLine(Result().Value);
        }
        return 0;
    }

    /// <summary>
    /// One command: show, click PATH, hover PATH, leave PATH or wait SECONDS.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        float seconds;
        if (words[0] == "show")
        {
            Show();
        }
        else if (words[0] == "click" && words.Length == 2)
        {
            Send(words[1], "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton");
        }
        else if (words[0] == "hover" && words.Length == 2)
        {
            Send(words[1], "OnMouseEnter");
        }
        else if (words[0] == "leave" && words.Length == 2)
        {
            Send(words[1], "OnMouseExit");
        }
        else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
        {
            for (int i = 0; i < (int)Math.Round(seconds / EngineLoop.FrameTime) && !Result().HasValue; i++)
            {
                EngineLoop.Step();
            }
        }
        else if (words[0] != "")
        {
            Console.WriteLine("unknown command: " + line + " (show, click PATH, hover PATH, leave PATH, wait SECONDS)");
        }
    }

    /// <summary>
    /// The result of the scene's game once its die() has been called.
    /// </summary>
    private static DieState? Result()
    {
        foreach (MainGameScript game in UnityEngine.Object.FindObjectsOfType<MainGameScript>())
        {
            if (game.Result.HasValue)
            {
                return game.Result;
            }
        }
        return null;
    }

    private static void Send(string path, params string[] messages)
    {
        GameObject target = GameObject.Find(path);
        if (target == null)
        {
            Console.WriteLine("no active object at " + path);
            return;
        }
        foreach (string message in messages)
        {
            target.SendMessage(message);
        }
    }

    /// <summary>
    /// The screen: every active object with its position and what its components show.
    /// </summary>
    private static void Show()
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            string line = PathOf(t) + " " + t.position;
            SpriteRenderer sprite = t.GetComponent<SpriteRenderer>();
            if (sprite != null && (sprite.color.r < 1f || sprite.color.g < 1f || sprite.color.b < 1f || sprite.color.a < 1f))
            {
                line += " colour " + sprite.color;
            }
            Animator animator = t.GetComponent<Animator>();
            if (animator != null)
            {
                line += " animator " + (animator.enabled ? "on" : "off") + (animator.state == null ? "" : " playing " + animator.state);
            }
            ActualFontSize fontSize = t.GetComponent<ActualFontSize>();
            if (fontSize != null)
            {
                line += " font size " + fontSize.FontSize;
            }
            Console.WriteLine(line);
        }
    }

    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
