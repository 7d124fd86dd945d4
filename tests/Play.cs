// Runs the host example as a player would: a new process in a save folder, fed typed commands.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

public static class Play
{
    public static string NewSaveDir() => Directory.CreateTempSubdirectory("game-").FullName;

    /// <summary>Starts the game in saveDir, types the commands and gives what it printed.</summary>
    public static string RunIn(string saveDir, params string[] commands)
    {
        var dll = Path.Combine(AppContext.BaseDirectory, "Example.dll");
        var input = Path.Combine(saveDir, "commands.txt");
        File.WriteAllLines(input, commands);
        var info = new ProcessStartInfo("/bin/sh")
        {
            ArgumentList = { "-c", $"dotnet \"{dll}\" \"{saveDir}\" < \"{input}\"" },
            RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
        };
        using var p = Process.Start(info);
        var err = p.StandardError.ReadToEndAsync();
        var output = p.StandardOutput.ReadToEndAsync();
        if (!p.WaitForExit(120_000)) { p.Kill(); throw new TimeoutException(string.Join("; ", commands)); }
        return output.Result + err.Result;
    }

    public static string Run(params string[] commands) => RunIn(NewSaveDir(), commands);

    /// <summary>The value after "key: " in the last show block of the output.</summary>
    public static string Last(string output, string key) =>
        output.Split('\n').Where(l => l.StartsWith(key + ": ")).Select(l => l.Substring(key.Length + 2).Trim()).LastOrDefault();
}

public static class Saved
{
    /// <summary>A save folder of a player who has launched before and finished the tutorial.</summary>
    public static string Returning(params string[] prefs)
    {
        var dir = Play.NewSaveDir();
        File.WriteAllLines(Path.Combine(dir, "PlayerPrefs.txt"), new[] { "NotAFirstLaunch\t1", "TutorialDone\tTrue" }.Concat(prefs));
        return dir;
    }

    public static string Prefs(string dir) => File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt"));

    /// <summary>The number after "name=" (or the x of "name=(x, y)") in the last place it is printed.</summary>
    public static float Number(string output, string name)
    {
        var at = output.LastIndexOf(" " + name + "=");
        var text = new string(output.Substring(at + name.Length + 2).TrimStart('(').TakeWhile(c => char.IsDigit(c) || c == '-' || c == '.').ToArray());
        return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
    }
}
