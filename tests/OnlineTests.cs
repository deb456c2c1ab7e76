/*
 * Runs a second copy of the program as a child process and has it meet the in-process game online
 * through a shared rooms folder. The tests check side choice, readiness, results, and undo after a
 * reload. The child inherits this process's environment, so Play.Launch must run first. Play's
 * static constructor sets the rooms folder that both copies share, while the child is given its
 * own progress file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

public class OnlineTests
{
    /// The program itself, started as the opponent with its own progress, in the same rooms folder.
    sealed class Opponent : IDisposable
    {
        readonly Process process;

        public Opponent()
        {
            // Starts the program's own assembly under dotnet, with standard input and output
            // redirected so commands can be typed and screens read.
            var start = new ProcessStartInfo("dotnet", typeof(Host).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.Environment["UNITY_PLAYERPREFS"] = Path.GetTempFileName();
            process = Process.Start(start);
            // Consumes the startup screen, so the first Do reads only its own command's output.
            Read();
        }

        /// Types the commands and reads the screen after the last (each ends with a blank line).
        public string Do(params string[] commands)
        {
            var screen = "";
            foreach (var command in commands)
            {
                process.StandardInput.WriteLine(command);
                // Only the screen after the last command is kept.
                screen = Read();
            }
            return screen;
        }

        string Read()
        {
            var screen = new StringBuilder();
            string line;
            // Stops at a blank line or at the end of the stream. Each line waits at most 60 s,
            // after which .Result throws instead of hanging the test.
            while (!string.IsNullOrEmpty(line = process.StandardOutput.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(60)).Result))
                screen.AppendLine(line);
            return screen.ToString();
        }

        public void Dispose()
        {
            // Asks the copy to quit and waits up to 10 s for it to exit.
            process.StandardInput.WriteLine("quit");
            process.WaitForExit(10000);
        }
    }

    [Fact]
    public void TwoCopiesMeetFightAndEachShowsTheResult()
    {
        Play.Launch();
        using var opponent = new Opponent();
        // Both copies pass the boot scene first, and the opponent's side decides which side this
        // copy must take.
        bool opponentLeft = opponent.Do("wait 2.1", "online").Contains("side: left");
        Play.Do("online");
        Play.Place(1, 0);
        // Changing side clears the placed warrior and restores 300 money and a 10-unit army; a
        // second side command toggles back when both copies landed on the same side.
        var screen = Play.Do("side");
        Assert.Contains("money: 300\narmy: 0/10", screen);
        if (screen.Contains(opponentLeft ? "side: left" : "side: right"))
            Play.Do("side");
        bool left = !opponentLeft;

        // Each copy drops on its own side: Drop's flag selects the right ground, so the opponent
        // passes the local left and the local copy passes its negation.
        opponent.Do("group 0", "pick 1", Play.Drop(0, left), "start", "wait 1");
        Play.Do("group 0");
        foreach (var spot in new[] { 0, 1, 2 })
            Play.Do("pick 1", Play.Drop(spot, !left));
        // The local copy fields three warriors against one, and after its start it shows that it
        // is waiting for the opponent.
        Assert.Contains("waitingText: Waiting for the opponent\nready: opponent not ready", Play.Do("start", "wait 1"));

        Assert.Contains("result: Defeat\nresultGold: +0", opponent.Do("wait 30"));
        screen = Play.Do("wait 30");
        // Online results pay +0 to both winner and loser, so gold stays at 0.
        Assert.Contains("result: Victory\nresultGold: +0", screen);
        Assert.Contains("gold: 0\n", screen);
    }

    [Fact]
    public void UndoAfterAReloadLeavesTheOpponentsArmy()
    {
        Play.Launch();
        using var opponent = new Opponent();
        bool opponentLeft = opponent.Do("wait 2.1", "online").Contains("side: left");
        if (Play.Do("online").Contains(opponentLeft ? "side: left" : "side: right"))
            Play.Do("side");
        // The local copy places and starts, then key L reloads the scene before the opponent's
        // army arrives.
        Play.Do("group 0", "pick 1", Play.Drop(0, opponentLeft), "start", "wait 1", "key L");
        opponent.Do("group 0", "pick 1", Play.Drop(0, !opponentLeft), "start", "wait 0.5");
        Assert.Contains("unit warrior enemy", Play.Do("wait 0.5"));
        var screen = Play.Do("undo");
        Assert.Contains("money: 300\n", screen);
        // Undo after the reload restores the 300 money but leaves the opponent's warrior on the
        // field.
        Assert.Contains("unit warrior enemy", screen);
    }
}
