/*
 * Covers RangeManager in the Menu level. It loads saved range progress and scales mission and
 * challenge values by difficulty. It also advances missions, reshuffling a range's four-mission
 * order after each full pass.
 */
using UnityEngine;
using Xunit;

public class RangeTests
{
    // Awake loads saved progress and scales missions by difficulty; None keeps its value.
    [Fact]
    public void MenuLoadsProgressAndScalesMissions()
    {
        Fresh.Start();
        // Saved before loading: current range 1, range 1's mission and survival score, and two
        // entries of range 0's order. Entries 1 and 2 keep their positions, so the order loads as
        // 3, 1, 2, 0.
        PlayerPrefs.SetInt("Range", 1);
        PlayerPrefs.SetInt("Range1_Mission", 7);
        PlayerPrefs.SetInt("Range1_SurvivalScore", 900);
        PlayerPrefs.SetInt("Range0_Index0", 3);
        PlayerPrefs.SetInt("Range0_Index3", 0);
        Application.LoadLevel("Menu");
        Levels.RunUntilIdle();
        RangeManager rm = RangeManager.ins;
        Assert.Equal(1, rm.current);
        Assert.Equal(7, rm.ranges[1].lastMission);
        Assert.Equal(900, rm.ranges[1].survivalScore);
        Assert.Equal(new int[] { 3, 1, 2, 0 }, rm.ranges[0].indexList);
        MissionClass m = rm.ranges[0].missions[3];
        Assert.Equal(new int[] { 370, 240, 4, 300 }, new int[] { m.requirePower.value, m.prizeXp.value, m.prizeCash.value, m.prizeCoin.value });
        m = rm.ranges[1].missions[5];
        Assert.Equal(new int[] { 510, 680, 6, 420 }, new int[] { m.requirePower.value, m.prizeXp.value, m.prizeCash.value, m.prizeCoin.value });
    }

    // GetChallences scales challenges by difficulty, rounds and clamps at the limits.
    [Fact]
    public void ChallengesScaleRoundAndClamp()
    {
        Fresh.Load("Menu");
        RangeClass r = RangeManager.ins.ranges[1];
        // Challenge 1's time is changed to a curve decrease so the rescale covers that branch. It
        // gives 60 at the saved difficulty and stops at the 30 limit once the difficulty is 40.
        r.challenges[1].eventTime.changeType = ChangeTypes.CurveDecrease;
        r.challenges[1].eventTime.changeFactor = 1.2f;
        RangeManager.ins.GetChallences(1);
        ChallengeClass c = r.challenges[0];
        Assert.Equal(new int[] { 2000, 70, 620, 5, 580 }, new int[] { c.eventScore.value, c.eventTime.value, c.prizeXp.value, c.prizeCash.value, c.prizeCoin.value });
        Assert.Equal(2500, r.challenges[1].eventScore.value);
        Assert.Equal(60, r.challenges[1].eventTime.value);
        // A difficulty of 40 drives the scaled values of challenge 0 to their limits. The cash
        // prize stays 5 at both difficulties.
        r.challengeDifficulty = 40;
        RangeManager.ins.GetChallences(1);
        Assert.Equal(new int[] { 10000, 30, 5000, 5, 400 }, new int[] { c.eventScore.value, c.eventTime.value, c.prizeXp.value, c.prizeCash.value, c.prizeCoin.value });
        Assert.Equal(30, r.challenges[1].eventTime.value);
    }

    // NextMission saves and reshuffles after each full pass, in the same order for the same difficulty.
    [Fact]
    public void NextMissionSavesAndReshufflesEachPass()
    {
        Fresh.Load("Menu");
        RangeManager rm = RangeManager.ins;
        RangeClass r = rm.ranges[0];
        r.missionDifficulty = 2;
        // Three advances at difficulty 2 save the mission counter as 3 and keep the default order.
        // The fourth completes the pass and reshuffles into a new permutation, whose first entry
        // is saved.
        for (int i = 0; i < 3; i++)
        {
            rm.NextMission(0);
        }
        Assert.Equal(3, PlayerPrefs.GetInt("Range0_Mission", -1));
        Assert.Equal(new int[] { 0, 1, 2, 3 }, r.indexList);
        rm.NextMission(0);
        int[] order = r.indexList;
        Assert.NotEqual(new int[] { 0, 1, 2, 3 }, order);
        int[] sorted = (int[])order.Clone();
        System.Array.Sort(sorted);
        Assert.Equal(new int[] { 0, 1, 2, 3 }, sorted);
        Assert.Equal(order[0], PlayerPrefs.GetInt("Range0_Index0", -1));
        // With the list cleared and an unrelated random draw in between, the next full pass still
        // produces the same order. The shuffle therefore depends on the difficulty and not on the
        // shared random state. The counter reaches 8 after two passes of four.
        r.indexList = null;
        Random.Range(0, 100);
        for (int i = 0; i < 3; i++)
        {
            rm.NextMission(0);
        }
        Assert.Null(r.indexList);
        rm.NextMission(0);
        Assert.Equal(order, r.indexList);
        Assert.Equal(8, PlayerPrefs.GetInt("Range0_Mission", -1));
    }
}
