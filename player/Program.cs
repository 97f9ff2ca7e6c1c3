// The player: does Unity's part for the game. Loads the main scene on a SCREEN_SIZE screen, runs the
// loop paced in real time (60 frames a second) and executes commands read from stdin between frames.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// The stdin thread adds lines and the main loop takes at most one per frame. The
    /// BlockingCollection lets the two threads share the queue without locks.
    /// </summary>
    static readonly BlockingCollection<string> s_Commands = new BlockingCollection<string>();
    /// <summary>
    /// This is a game time (Host.Time) before which no command is taken. For example, "wait 2" at
    /// time 5 holds commands until time 7, while frames keep running.
    /// </summary>
    static float s_WaitUntil;
    /// <summary>
    /// Set by the quit command. It is checked right after Execute, so the frame that quits is not
    /// run.
    /// </summary>
    static bool s_Quit;

    static int Main()
    {
        // Stdin is read on a background thread so the frame loop never blocks on input. At end of
        // input it queues "quit", so the player stops once the earlier lines have run.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) s_Commands.Add(line);
            s_Commands.Add("quit");
        }) { IsBackground = true }.Start();

        // The value is WIDTHxHEIGHT: "720x1280" gives width 720 and height 1280. An unset variable
        // means 1080x1920, and a malformed one throws before the scene loads.
        string[] size = (Environment.GetEnvironmentVariable("SCREEN_SIZE") ?? "1080x1920").Split('x');
        Host.SetScreen(int.Parse(size[0]), int.Parse(size[1]));
        Host.LoadScene("Main");
        Stopwatch clock = Stopwatch.StartNew();
        for (long frame = 1; !s_Quit && !Host.QuitRequested; frame++)
        {
            string cmd;
            // While a wait runs, later commands stay queued. Trim also drops a trailing carriage
            // return from Windows line ends.
            if (Host.Time >= s_WaitUntil && s_Commands.TryTake(out cmd)) Execute(cmd.Trim());
            if (s_Quit) break;
            Host.Frame();
            // Frame n is due n*1000/60 ms after start. For example, frame 3 is due at 50 ms, so
            // with 42 ms elapsed it sleeps 8. A late frame gets no sleep, so the pace catches up
            // instead of drifting.
            int ms = (int)(frame * 1000 / 60 - clock.ElapsedMilliseconds);
            if (ms > 0) Thread.Sleep(ms);
        }
        Host.Unload();
        return 0;
    }

    /// <summary>
    /// Dispatches on the name plus the word count, so "touch 100 200" becomes "touch/3". A known
    /// name with the wrong count falls to default and is reported as unknown. Any exception, such
    /// as a bad number or a missing component, becomes an error line instead of ending the loop.
    /// </summary>
    static void Execute(string cmd)
    {
        // Blank lines and lines starting with # are skipped without being echoed.
        if (cmd.Length == 0 || cmd.StartsWith("#")) return;
        Console.WriteLine("> " + cmd);
        List<string> a = Split(cmd);
        try
        {
            switch (a[0] + "/" + a.Count)
            {
                case "touch/3": Host.TouchDown(F(a[1]), F(a[2])); break;
                case "move/3": Host.TouchMove(F(a[1]), F(a[2])); break;
                case "up/1": Host.TouchUp(); break;
                case "click/2": if (!Host.Click(a[1])) Error("no object at " + a[1]); break;
                // The optional fourth word becomes the message argument; without it the argument
                // is null.
                case "send/3": case "send/4":
                    if (!Host.SendMessage(a[1], a[2], a.Count > 3 ? a[3] : null)) Error("no object at " + a[1]);
                    break;
                case "wait/2": s_WaitUntil = Host.Time + F(a[1]); break;
                case "dump/1": case "dump/2": Console.Write(Host.Dump(a.Count > 1 ? a[1] : null)); break;
                case "quit/1": s_Quit = true; break;
                default:
                    // The words after the path are joined with single spaces. Repeated spaces
                    // collapse unless they are quoted, because Split drops empty words.
                    if (a[0] == "type" && a.Count >= 2) Find(a[1]).GetComponent<InputField>().text = string.Join(" ", a.Skip(2));
                    else if (a[0] == "set" && a.Count == 5) Set(Find(a[1]), a[2], a[3], a[4]);
                    else Error("unknown command: " + cmd);
                    break;
            }
        }
        catch (Exception e)
        {
            Error(e.Message);
        }
    }

    static void Error(string msg)
    {
        // Errors go to stdout, interleaved with the "> " echoes.
        Console.WriteLine("error: " + msg);
    }

    static float F(string s)
    {
        // InvariantCulture makes "0.5" parse the same whatever the machine's locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // Words split at spaces; "double quotes" keep a word with spaces together.
    static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        string cur = null;
        bool quoted = false;
        foreach (char c in line)
        {
            // A quote toggles quoting and starts a word even when nothing follows, so "" gives an
            // empty word. For example, type a "b  c" gives [type, a, b  c].
            if (c == '"') { quoted = !quoted; cur = cur ?? ""; }
            else if (c == ' ' && !quoted) { if (cur != null) words.Add(cur); cur = null; }
            else cur += c;
        }
        // The last word has no space after it, so it is added here.
        if (cur != null) words.Add(cur);
        return words;
    }

    static GameObject Find(string path)
    {
        GameObject go = Host.Resolve(path);
        // Throwing turns a bad path into the "no object at" error line printed by Execute's catch.
        if (go == null) throw new Exception("no object at " + path);
        return go;
    }

    // Sets a public field of the component named className on go from text, as the inspector does.
    static void Set(GameObject go, string className, string field, string value)
    {
        // Every loaded assembly is searched for a Component type with this short name, and the
        // first match wins. Two components with the same name in different namespaces therefore
        // resolve to whichever comes first.
        Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(asm => asm.GetTypes())
            .FirstOrDefault(t => t.Name == className && typeof(Component).IsAssignableFrom(t));
        Component comp = type == null ? null : go.GetComponent(type);
        if (comp == null) throw new Exception("no component " + className + " on " + go.name);
        // Only public instance fields are reached, not properties.
        FieldInfo f = comp.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance);
        if (f == null) throw new Exception("no public field " + field + " in " + className);
        object v;
        // Enum members are parsed by name, case-sensitive. A Vector3 is read as "x,y,z", such as
        // "1,0.5,2", and fewer than three parts throws. Other types go through Convert.ChangeType,
        // so "1.5" sets a float and "true" a bool.
        if (f.FieldType.IsEnum) v = Enum.Parse(f.FieldType, value);
        else if (f.FieldType == typeof(Vector3))
        {
            float[] p = value.Split(',').Select(F).ToArray();
            v = new Vector3(p[0], p[1], p[2]);
        }
        else v = Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture);
        f.SetValue(comp, v);
    }
}
