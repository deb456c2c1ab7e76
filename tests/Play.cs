using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Drives the game through the host's commands, as a user types them.
static class Play
{
    static readonly StringWriter log = new StringWriter();

    static Play()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.GetTempFileName());
        Environment.SetEnvironmentVariable("PHOTON_ROOMS", Directory.CreateTempSubdirectory().FullName);
        Console.SetOut(log);
    }

    /// A new launch, on fresh progress or on what was saved, past the boot scene.
    public static string Launch(bool keepProgress = false)
    {
        if (!keepProgress)
            PlayerPrefs.DeleteAll();
        Host.Launch();
        return Do("wait 2.1");
    }

    /// What was logged while the commands ran, then the screen after the last.
    public static string Do(params string[] commands)
    {
        log.GetStringBuilder().Clear();
        string screen = "";
        foreach (var command in commands)
            screen = Host.Do(command);
        return log + screen;
    }

    /// Spot i of a grid 2.5 apart on the left (or right) ground, as a drop's screen point.
    public static string Drop(int spot, bool right = false) => $"drop {(right ? 597 : 102) + 75 * (spot % 3)} {88 + 75 * (spot / 3)}";

    /// Item N of the first group's panel placed on each spot.
    public static string Place(int item, params int[] spots)
    {
        Do("group 0");
        foreach (var spot in spots)
            Do("pick " + item, Drop(spot));
        return Do("wait 0.1");
    }
}
