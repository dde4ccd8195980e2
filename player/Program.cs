// The start program: it does Unity's part and no more. It loads the first scene through the scene
// table, runs frames on the stand-in's clock, and takes typed commands on standard input:
//   frames N | call OBJECT METHOD [ARG] | tap OBJECT | tap X Y | drag X1 Y1 X2 Y2 | show [OBJECT [DEPTH]] | quit
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandIn;

public static class Program
{
    /// <summary>
    /// Arguments are read left to right. --save, --seed and --pref each take the next argument as
    /// their value. Any other word becomes the scene name, and the last such word wins. For
    /// example, "fight_map_1 --seed 7" gives scene fight_map_1 with seed 7.
    /// </summary>
    public static int Main(string[] args)
    {
        string scene = "gridmove", save = Path.Combine(Directory.GetCurrentDirectory(), "saves");
        bool verbose = false;
        int seed = 1;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--save": save = args[++i]; break;
                case "--seed": seed = int.Parse(args[++i]); break;
                case "--verbose": verbose = true; break;
                case "--pref":
                    var kv = args[++i].Split('=');
                    Prefs.Add((kv[0], int.Parse(kv[1])));
                    break;
                default: scene = args[i]; break;
            }
        }
        Run(scene, save, Console.In, Console.Out, verbose, seed);
        return 0;
    }

    /// <summary>
    /// Main fills this from each --pref key=int pair, and Run applies the pairs in the order they
    /// were given.
    /// </summary>
    static readonly System.Collections.Generic.List<(string key, int value)> Prefs = new();

    public static void Run(string scene, string saveFolder, TextReader input, TextWriter output, bool verbose = false, int seed = 1)
    {
        // Number parsing and printing use the invariant culture, so "tap 1.5 2" reads the same on
        // any machine locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Directory.CreateDirectory(saveFolder);
        string data = Path.Combine(AppContext.BaseDirectory, "assets");
        // The log callback drops every line unless verbose is set, the line starts with "Error",
        // or it starts with "[".
        Host.Configure(data, Path.GetFullPath(saveFolder), SceneTable.Build, SceneTable.MayBePlaceholder, line =>
        {
            if (verbose || line.StartsWith("Error") || line.StartsWith("[")) output.WriteLine(line);
        }, seed);
        // Prefs are set after Host.Configure and before the first LoadScene, so they are already
        // in place when the scene loads.
        foreach (var (key, value) in Prefs) PlayerPrefs.SetInt(key, value);
        Host.LoadScene(scene);
        string line;
        // Blank lines and lines starting with # are skipped. Every other line is echoed with "> "
        // before it runs. The loop ends at end of input or on quit.
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            output.WriteLine("> " + line);
            if (!Command(line, output)) break;
        }
    }

    /// <summary>
    /// Words are split on runs of spaces. This returns false only for quit, which stops Run's loop.
    /// </summary>
    static bool Command(string line, TextWriter output)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject Obj(string name)
        {
            var go = Host.Find(name);
            if (go == null) output.WriteLine("no object " + name);
            return go;
        }
        switch (w[0])
        {
            case "quit": return false;
            case "frames":
                // "frames" with no count runs one frame, then prints the frame number and the
                // loaded scenes joined by " + ".
                int n = w.Length > 1 ? int.Parse(w[1]) : 1;
                for (int i = 0; i < n; i++) Host.Frame();
                output.WriteLine($"[frame {Host.FrameCount}, scene {string.Join(" + ", Host.LoadedScenes)}]");
                break;
            case "call":
                if (w.Length < 3) { output.WriteLine("call OBJECT METHOD [ARG]"); break; }
                var target = Obj(w[1]);
                if (target == null) break;
                // Everything after the method name is passed as one argument, rejoined with single
                // spaces, so "call A M x  y" passes "x y".
                if (!Host.Call(target, w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null))
                    output.WriteLine($"{w[1]} has no {w[2]}");
                break;
            case "tap":
                // Two numbers tap a screen point, and one word taps the named object. Any other
                // form does nothing.
                if (w.Length == 3 && float.TryParse(w[1], out var x) && float.TryParse(w[2], out var y)) Host.Tap(new Vector2(x, y));
                else if (w.Length == 2 && Obj(w[1]) is GameObject t) Host.Tap(t);
                break;
            case "drag":
                var f = w.Skip(1).Select(float.Parse).ToArray();
                Host.Drag(new Vector2(f[0], f[1]), new Vector2(f[2], f[3]));
                break;
            case "show":
                if (w.Length == 1)
                {
                    // Without a name, every active root is described at depth 0. With a name, the
                    // depth defaults to 2.
                    foreach (var r in Host.Roots().Where(r => r.activeInHierarchy)) output.Write(Host.Describe(r, 0, 0));
                }
                else if (Obj(w[1]) is GameObject s) output.Write(Host.Describe(s, 0, w.Length > 2 ? int.Parse(w[2]) : 2));
                break;
            default:
                output.WriteLine("commands: frames N | call OBJECT METHOD [ARG] | tap OBJECT | tap X Y | drag X1 Y1 X2 Y2 | show [OBJECT [DEPTH]] | quit");
                break;
        }
        return true;
    }
}
