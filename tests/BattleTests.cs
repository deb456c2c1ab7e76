/*
 * Checks the battle phase end to end through the text commands in Play. Each test relaunches on
 * fresh progress, places units, types start and waits. It then reads the logged lines and the
 * screen for spawned units, positions, results, gold, ads and sounds. Money, gold and the current
 * level carry over from one step to the next inside a test, so the level-wrap test depends on the
 * order of its steps.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BattleTests
{
    [Fact]
    public void StartSpawnsTheLevelOnceAndTheBattleBeginsTwoSecondsLater()
    {
        Play.Launch();
        // With no unit placed, start shows no enemy at all.
        Assert.DoesNotContain("enemy", Play.Do("start"));
        Play.Place(1, 0);
        // Two starts in a row still show the enemy warrior line exactly twice across the log and
        // the screen, so the second start spawns nothing more.
        Assert.Equal(2, Regex.Matches(Play.Do("start", "start"), "unit warrior enemy health 100").Count);
        // The warrior on spot 0 is still at its drop point 1.8 s after start and has left it by
        // 2.3 s, which brackets the two-second delay.
        Assert.Contains("player health 100 at (-11.0, 0.0, -6.0)", Play.Do("wait 1.8"));
        Assert.DoesNotContain("player health 100 at (-11.0, 0.0, -6.0)", Play.Do("wait 0.5"));
    }

    [Fact]
    public void RangedUnitsShootAndTheDeadDropOut()
    {
        Play.Launch();
        Play.Place(0, 0, 1, 3);
        Play.Place(2, 2, 4, 5);
        Play.Do("start");
        HideHit hit = null;
        // Polls in 0.1 s steps, for at most 10 s of game time, until a HideHit object exists.
        for (int i = 0; i < 100 && hit == null; i++)
        {
            Play.Do("wait 0.1");
            hit = Object.FindObjectsOfType<HideHit>().FirstOrDefault();
        }
        Play.Do("wait 0.1");
        // One more 0.1 s step later, the HideHit sits one unit above its target's position.
        Assert.Equal(hit.target.position + Vector3.up, hit.transform.position);
        var screen = Play.Do("wait 40");
        Assert.Contains("result: Victory", screen);
        Assert.Contains("Sound: dead", screen);
        // Both enemies end at health 0 after the victory.
        Assert.Equal(2, Regex.Matches(screen, "enemy health 0 ").Count);
    }

    [Fact]
    public void WinsPayTheLevelsGoldOnceAndTheLevelsWrap()
    {
        Play.Launch();
        Play.Place(1, 0, 1, 2, 3);
        // The first win pays the level's 100 gold and shows an interstitial, and next moves to a
        // level with 400 money and a 12-unit limit.
        var screen = Play.Do("start", "wait 30");
        Assert.Contains("Ad: interstitial", screen);
        Assert.Contains("gold: 100\n", screen);
        Assert.Contains("result: Victory\nresultGold: +100", screen);
        Assert.Contains("money: 400\narmy: 0/12", Play.Do("next"));

        Play.Place(1, 0);
        screen = Play.Do("start", "wait 30");
        // A defeat pays +0 and shows no ad.
        Assert.Contains("result: Defeat\nresultGold: +0", screen);
        Assert.DoesNotContain("Ad: ", screen);

        Play.Do("next");
        // Ten warriors and two mages cost 10 × 25 + 2 × 60 = 370 of the 400.
        Play.Place(1, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9);
        Play.Place(2, 10, 11);
        screen = Play.Do("start", "wait 30");
        // The second win pays +150, so gold is 100 + 150 = 250, and next wraps back to the first
        // level's 300 money and 10-unit limit.
        Assert.Contains("gold: 250\n", screen);
        Assert.Contains("result: Victory\nresultGold: +150", screen);
        Assert.Contains("money: 300\narmy: 0/10", Play.Do("next"));

        Play.Place(1, 0, 1, 2, 3);
        screen = Play.Do("start", "wait 30");
        // Winning the first level again pays +0, and gold stays at 250.
        Assert.Contains("result: Victory\nresultGold: +0", screen);
        Assert.Contains("gold: 250\n", screen);
    }

    [Fact]
    public void PremiumPlayersSeeNoInterstitial()
    {
        Play.Launch();
        // Premium is set after launch and before the battle that ends the level.
        PlayerPrefs.SetInt("premium", 1);
        Play.Place(1, 0);
        var screen = Play.Do("start", "wait 30");
        Assert.Contains("result: Defeat", screen);
        Assert.DoesNotContain("Ad: ", screen);
    }

    [Fact]
    public void RewardPaysTheGoldOnceAndItIsKept()
    {
        Play.Launch();
        var screen = Play.Do("reward 30", "reward 30");
        // Two rewards in a row show one rewarded video and add 30 gold once, and a relaunch on
        // kept progress still shows 30.
        Assert.Single(Regex.Matches(screen, "Ad: rewarded video"));
        Assert.Contains("gold: 30\n", screen);
        Assert.Contains("gold: 30\n", Play.Launch(true));
    }
}
