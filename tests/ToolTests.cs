/*
 * Checks the tool and debug commands: camera drag and touch display, the frame-time readout,
 * writing a new level from placed units, and the keys that drop bodies and reload the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolTests
{
    [Fact]
    public void DraggingTheCameraStickMovesTheCameraAndShowsTheTouch()
    {
        Play.Launch();
        var screen = Play.Do("drag 100 100 130 130 1");
        Assert.Contains("camera: (2.5, 17.3, 2.5)", screen);
        Assert.Contains("touchLeft: Left Touch: x: 0.5 y: 0.5\ntouchRight: Right Touch: x: 0 y: 0", screen);
        // A drag starting elsewhere leaves the camera where it was and the left touch at zero.
        screen = Play.Do("drag 300 300 330 330 1");
        Assert.Contains("camera: (2.5, 17.3, 2.5)", screen);
        Assert.Contains("touchLeft: Left Touch: x: 0 y: 0", screen);
    }

    [Fact]
    public void FpsShowsTheSmoothedFrameTime()
    {
        Play.Launch();
        // 16.7 ms per frame is 1000 / 16.7 ≈ 60 fps.
        Assert.Contains("fps: 16.7 ms (60 fps)", Play.Do("wait 3"));
    }

    [Fact]
    public void RightSideAndSaveWriteANewLevel()
    {
        Play.Launch();
        Play.Place(1, 0);
        // Switching to the right side clears the placed warrior and resets money to 300.
        Assert.Contains("money: 300\narmy: 0/10\ngold: 0\nside: right", Play.Do("right"));
        Assert.Contains("New level 2: 1 units", Play.Do("group 0", "pick 1", Play.Drop(0, true), "save"));
        // The saved level is appended at index 2, and its unit keeps the position of right spot 0.
        Assert.Equal(3, LevelManager.instance.levels.Count);
        Assert.Equal("(5.5, 0.0, -6.0)", LevelManager.instance.levelData[2].units[0].pos.ToString());
    }

    [Fact]
    public void DebugKeysDropTheBodiesAndReloadTheScene()
    {
        Play.Launch();
        Play.Place(1, 0);
        var unit = Object.FindObjectsOfType<UnitController>().Single();
        Play.Do("key F");
        // Key F moves the unit's rigidbody to local y −19.
        Assert.Equal(-19f, unit.rigidbody.transform.localPosition.y);
        var screen = Play.Do("key L");
        Assert.Contains("money: 300", screen);
        // Key L reloads the scene: the unit is gone and its 25 is refunded.
        Assert.DoesNotContain("unit warrior", screen);
    }
}
