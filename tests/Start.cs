using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the start, example/, as a player would: typed commands and a fresh data folder.</summary>
public class Start
{
    public readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public string output = "";

    public Start() { Directory.CreateDirectory(data); }

    public const string Login = "type Canvas/Login/PlayerNameInputField bob\nclick Canvas/Login/LoginButton\nwait 1\n";
    public const string ToGame = Login + "click Canvas/Start/StartButton\nwait 9\n";
    public const string Throw = "press Canvas/Game/DragArea 540 900\ndrag Canvas/Game/DragArea -39 -222\nrelease Canvas/Game/DragArea\n";

    public static string Repeat(string commands, int times) => string.Concat(Enumerable.Repeat(commands, times));

    /// <summary>Throws, each followed by a minute with the screen printed every second.</summary>
    public static string Rounds(int throws) => Repeat(Throw + Repeat("wait 1\nscreen\n", 60), throws);

    /// <summary>
    /// Types the commands; with a clock (faketime's), the program runs at that time, and the later
    /// commands are typed after four seconds of it.
    /// </summary>
    public string Run(string commands, int seed = 7, string clock = null, string later = "")
    {
        var example = Path.Combine(AppContext.BaseDirectory, "example.dll");
        var start = new ProcessStartInfo(clock == null ? "dotnet" : "faketime", (clock == null ? "" : "-m -f \"@" + clock + "\" dotnet ") + example)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardOutputEncoding = Encoding.UTF8,
        };
        start.Environment["GAME_DATA_PATH"] = data;
        start.Environment["GAME_RANDOM_SEED"] = seed.ToString();
        using var process = Process.Start(start);
        var stdin = new StreamWriter(process.StandardInput.BaseStream, new UTF8Encoding(false));
        stdin.Write(commands);
        stdin.Flush();
        if (clock != null) System.Threading.Thread.Sleep(4000);
        stdin.Write(later);
        stdin.Close();
        output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.DoesNotContain("Error:", output);
        return output;
    }

    public string[] Screens => output.Split("--- screen ---").Skip(1).ToArray();

    /// <summary>The last screen printed, or one before it by its place from the end.</summary>
    public string Screen(int fromEnd = 1) => Screens[^fromEnd];

    /// <summary>The last screen with the scoreboard full.</summary>
    public string LastBoard => Screens.Last(x => Regex.IsMatch(x, "MatchPlayerScore4: text \"\\d+\""));

    /// <summary>What the last screen shows at a path, as "text \"…\"" or "toggle on".</summary>
    public string At(string path, string screen = null) =>
        Regex.Match(screen ?? Screen(), "  " + Regex.Escape(path) + ": (.*)").Groups[1].Value;

    public string Player => File.ReadAllText(Path.Combine(data, "player.json"));

    public void WritePlayer(string fields) =>
        File.WriteAllText(Path.Combine(data, "player.json"),
            "{\"playersList\":[{\"name\":\"bob\",\"skinUnlocksList\":[true,false,false,false,false,false,false,false,false,false,false,false]," + fields + "}]}");
}
