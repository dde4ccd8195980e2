// Runs the start program as a player would: a scene, a save folder, typed commands; gives back what it printed.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

static class Play
{
    public static string NewSaveFolder()
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Run(string save, string commands, params string[] args)
    {
        var player = typeof(Program).Assembly.Location;
        var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        psi.ArgumentList.Add(player);
        psi.ArgumentList.Add("--save");
        psi.ArgumentList.Add(save);
        foreach (var a in args) psi.ArgumentList.Add(a);
        using var p = Process.Start(psi);
        p.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
        p.StandardInput.Close();
        var err = p.StandardError.ReadToEndAsync();
        var output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output + err.Result;
    }

    // a run played a batch of commands at a time, as a player looks at the screen before each move:
    // each answer is read up to a marker
    public class Session : IDisposable
    {
        readonly Process p;
        int marks;
        public readonly StringWriter Log = new StringWriter();

        public Session(string save, params string[] args)
        {
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            foreach (var a in new[] { typeof(Program).Assembly.Location, "--save", save }.Concat(args))
                psi.ArgumentList.Add(a);
            p = Process.Start(psi);
        }

        public string Do(string commands, bool log = true)
        {
            var mark = "end_of_answer_" + ++marks;
            p.StandardInput.Write(commands.Replace("; ", "\n") + "\nshow " + mark + "\n");
            p.StandardInput.Flush();
            var sb = new StringBuilder();
            for (string line; (line = p.StandardOutput.ReadLine()) != null && line != "no object " + mark;)
                if (line != "> show " + mark) sb.AppendLine(line);
            if (log) Log.Write(sb);
            return sb.ToString();
        }

        public void Dispose()
        {
            p.StandardInput.WriteLine("quit");
            p.WaitForExit();
        }
    }
}
