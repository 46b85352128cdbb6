/*
 * Covers the saved player profile: the launch count and generated name across two program runs,
 * and coin gains feeding achievements. Also covers the difficulty and referrer properties, slot
 * unlocks driven by rank, and the pause while an interstitial ad is shown. Returns collects the "=
 * value" lines the program prints for each query line, in input order.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ProfileTests
{
    private static string[] Returns(string output)
    {
        // Multiline anchors match whole output lines only. Group 1 is the text after "= ".
        MatchCollection m = Regex.Matches(output, "^= (.*)$", RegexOptions.Multiline);
        string[] values = new string[m.Count];
        for (int i = 0; i < m.Count; i++)
        {
            values[i] = m[i].Groups[1].Value;
        }
        return values;
    }

    // A restart counts one launch more and keeps the generated name; cash and coin defaults.
    [Fact]
    public void ProfileSurvivesRestart()
    {
        string dir = System.IO.Directory.CreateTempSubdirectory().FullName;
        string[] first = Returns(Fresh.Run(dir, "MainManager.launchCount", "MainManager.playerName", "MainManager.playerCash", "MainManager.playerCoin"));
        string[] second = Returns(Fresh.Run(dir, "MainManager.launchCount", "MainManager.playerName"));
        // A first run reports one launch, cash 10, coin 1000, and a name that is "Soldier" plus a
        // six-digit number with no leading zero. A second run in the same directory reports two
        // launches and the same name.
        Assert.Equal(new string[] { "1", first[1], "10", "1000" }, first);
        Assert.Matches("^Soldier [1-9][0-9]{5}$", first[1]);
        Assert.Equal(new string[] { "2", first[1] }, second);
    }

    // Gains count for the three achievements, spends do not; difficulty mapping; referrer kept once known.
    [Fact]
    public void CoinsDifficultyAndReferrer()
    {
        Fresh.Start();
        // 1000 + 250 - 400 leaves 850. Each of the three achievements gets 250 steps, the gain
        // alone; the spend adds none.
        MainManager.playerCoin += 250;
        MainManager.playerCoin -= 400;
        Assert.Equal(850, PlayerPrefs.GetInt("PlayerCoin", 0));
        Assert.Equal(3, Prime31.PlayGameServices.achievementSteps.Count);
        foreach (int steps in Prime31.PlayGameServices.achievementSteps.Values)
        {
            Assert.Equal(250, steps);
        }

        // Stored values 0 to 3 map to the four modes in order, and an out-of-range 7 reads as
        // Extreme.
        DifficultyModes[] modes = { DifficultyModes.Easy, DifficultyModes.Normal, DifficultyModes.Hard, DifficultyModes.Extreme, DifficultyModes.Extreme };
        int[] stored = { 0, 1, 2, 3, 7 };
        for (int i = 0; i < stored.Length; i++)
        {
            PlayerPrefs.SetInt("PlayerDiff", stored[i]);
            Assert.Equal(modes[i], MainManager.playerDiff);
        }
        MainManager.playerDiff = DifficultyModes.Hard;
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerDiff", 0));

        // With no referrer known the property is empty and nothing is saved. Once one is reported
        // it is saved, so clearing the source afterwards still returns it.
        Assert.Equal(string.Empty, MainManager.referrer);
        Assert.False(PlayerPrefs.HasKey("Referrer"));
        GarnodorTools.Tools.referrer = "utm_source=friend";
        string known = MainManager.referrer;
        GarnodorTools.Tools.referrer = string.Empty;
        Assert.Equal("utm_source=friend", known);
        Assert.Equal(known, MainManager.referrer);
    }

    // A new rank reaches CheckRank; slots unlock at 0, 10 and 20, saved, each unlock raising equipmentsChanged.
    [Fact]
    public void RankUnlocksSlots()
    {
        Fresh.Start();
        int changed = 0;
        MainManager.equipmentsChanged += delegate () { changed++; };
        // Running totals of the event: 1 after rank 9, 3 after rank 10, and 8 after rank 20. Slot
        // 1 opens at rank 10 with its lock saved as 0, and slot 2 opens at 20.
        Rank.rank = 9;
        Assert.Equal(1, changed);
        Assert.False(MainManager.equipments[0].locked);
        Assert.True(MainManager.equipments[1].locked);
        Rank.rank = 10;
        Assert.Equal(3, changed);
        Assert.False(MainManager.equipments[1].locked);
        Assert.Equal(0, PlayerPrefs.GetInt("Equipment1_Locked", 1));
        Rank.rank = 19;
        Assert.True(MainManager.equipments[2].locked);
        Rank.rank = 20;
        Assert.False(MainManager.equipments[2].locked);
        Assert.Equal(8, changed);
    }

    // An interstitial shown pauses audio and time; closed, it resumes them.
    [Fact]
    public void AdPausesGame()
    {
        Fresh.Start();
        // The finally block restores pause and time scale so that a failed assertion does not
        // leave the shared static state paused for later cases.
        try
        {
            HZInterstitialAd.show();
            Assert.True(AudioListener.pause);
            Assert.Equal(0f, Time.timeScale);
            HZInterstitialAd.close();
            Assert.False(AudioListener.pause);
            Assert.Equal(1f, Time.timeScale);
        }
        finally
        {
            AudioListener.pause = false;
            Time.timeScale = 1f;
        }
    }
}
