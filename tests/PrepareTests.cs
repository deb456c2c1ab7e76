/*
 * Checks the preparation phase through Play: the boot delay, the unit panel's items, prices and
 * slide, and how placing, undo and unlocking change money, army count and gold. Money starts at
 * 300 with a limit of 10 units. In group 0, item 0 costs 40, item 1 costs 25 and item 2 costs 60.
 */
using UnityEngine;
using Xunit;

public class PrepareTests
{
    [Fact]
    public void BootSceneLoadsTheGameSceneAfterTwoSeconds()
    {
        PlayerPrefs.DeleteAll();
        Host.Launch();
        // The game scene's money line is absent at 1.9 s and present at 2.1 s.
        Assert.DoesNotContain("money", Play.Do("wait 1.9"));
        var screen = Play.Do("wait 0.2");
        Assert.Contains("money: 300\narmy: 0/10\ngold: 0", screen);
    }

    [Fact]
    public void PanelListsTheGroupSortedWithPricesAndSlidesInOnlyInPrepare()
    {
        Play.Launch();
        var screen = Play.Do("group 0", "wait 1.2");
        Assert.Contains("unit panel y: 0", screen);
        Assert.Contains("hint: ", screen);
        Assert.Contains("item: [archer]\ncost: 40\nitem: [warrior]\ncost: 25\nitem: [mage]\ncost: 60", screen);
        Assert.Contains("item: [knight, grey]\ncost: 200\nlock: locked", Play.Do("group 1"));
        Play.Place(1, 0);
        // Once the battle has started, the panel is at y 240.
        Assert.Contains("unit panel y: 240", Play.Do("start", "wait 3.3"));
    }

    [Fact]
    public void PlacingChargesTheCostAndRefusesWhatTheRulesForbid()
    {
        Play.Launch();
        // One warrior at 25 leaves 275 and hides the hint.
        var screen = Play.Place(1, 0);
        Assert.Contains("money: 275\narmy: 1/10", screen);
        Assert.Contains("unit warrior player health 100 at (-11.0, 0.0, -6.0)", screen);
        Assert.DoesNotContain("hint: ", screen);
        // not picked (the last release ended the selection), too near, over the strip, off the ground
        screen = Play.Do(Play.Drop(1), "pick 1", Play.Drop(0), "pick 1", "drop 357 268", "pick 1", "drop 642 268");
        Assert.Contains("money: 275\narmy: 1/10", screen);
        Assert.DoesNotContain("Add unit", screen);

        // the level's enemies, spawned by start, do not count against the army limit
        Play.Place(1, 1, 2, 3, 4, 5, 6, 7, 8);
        Play.Do("start");
        // Nine warriors cost 9 × 25 = 225, leaving 75. Spot 9 brings the army to 10/10 with 50
        // money, and the limit refuses spot 10.
        Assert.Contains("money: 50\narmy: 10/10", Play.Place(1, 9, 10));

        Play.Launch();
        Play.Place(2, 0, 1, 2, 3);
        Play.Place(0, 4);
        // Four mages at 60 and an archer at 40 leave 300 − 280 = 20, too little for a 25 warrior,
        // so the army stays at 5.
        Assert.Contains("money: 20\narmy: 5/10", Play.Place(1, 5));
    }

    [Fact]
    public void UndoRefundsTheLastUnitUntilTheBattleStarts()
    {
        Play.Launch();
        Play.Place(1, 0);
        Play.Place(2, 1);
        // Undo removes the mage and refunds its 60.
        var screen = Play.Do("undo");
        Assert.Contains("money: 275\narmy: 1/10", screen);
        Assert.DoesNotContain("unit mage", screen);
        // After start, undo changes nothing.
        screen = Play.Do("start", "undo");
        Assert.Contains("money: 275", screen);
        Assert.Contains("unit warrior player", screen);
    }

    [Fact]
    public void UnlockingSpendsTheGoldWhenThereIsEnoughAndIsKept()
    {
        Play.Launch();
        Assert.Contains("unlockPrice: 200", Play.Do("group 1", "pick 0", "buy"));
        // Without gold, buy only shows the 200 price; with 250 gold it spends 200, leaves 50, and
        // the knight then costs 100.
        var screen = Play.Do("reward 250", "buy");
        Assert.Contains("gold: 50", screen);
        Assert.DoesNotContain("unlockPrice", screen);
        Assert.Contains("item: [knight]\ncost: 100\n", screen);
        Assert.DoesNotContain("lock: ", screen);
        // The unlock survives a relaunch on kept progress.
        Play.Launch(true);
        Assert.Contains("item: [knight]\ncost: 100", Play.Do("group 1"));
    }
}
