/*
 * Keeps the list of ranges and the index of the selected one. On Awake it loads each range's
 * scores, challenge level, mission counter and mission order from UserPrefs, and SetRanges writes
 * them all back. Mission and challenge numbers are recomputed from each range's difficulty by
 * GenerateValue. When a range's mission counter reaches a multiple of its mission count,
 * NextMission reshuffles that range's mission order with a generator seeded by the range's
 * difficulty, stores the new order and saves everything. Saved keys are built as "Range" + index +
 * suffix, so a range's position in the list decides which saved data it receives.
 */
using UnityEngine;
using System.Collections.Generic;

public class RangeManager : MonoBehaviour
{
    public List<RangeClass> ranges;
    /// <summary>
    /// Index of the selected range, saved under the "Range" key. currentRange reads the list
    /// through it, so it must stay within 0..ranges.Count-1.
    /// </summary>
    public int current;

    private static RangeManager _ins;

    public RangeClass currentRange
    {
        get
        {
            return ranges[current];
        }
    }

    /// <summary>
    /// Lazily found singleton. The first access searches the scene and caches the result, and it
    /// stays null while no RangeManager exists.
    /// </summary>
    public static RangeManager ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType(typeof(RangeManager)) as RangeManager;
            }
            return _ins;
        }
    }

    private void Awake()
    {
        // The object survives scene loads, so saved progress is read once per Awake of this
        // object.
        DontDestroyOnLoad(gameObject);
        name = "RangeManager";

        // Defaults to the first range when nothing is saved.
        current = UserPrefs.GetInt("Range", 0);

        for (int i = 0; i < ranges.Count; i++) {
            ranges[i].challengeLevel = UserPrefs.GetInt("Range" + i + "_ChallengeLevel", 0);
            ranges[i].challengeScore = UserPrefs.GetInt("Range" + i + "_ChallengeScore", 0);
            ranges[i].timeAttackScore = UserPrefs.GetInt("Range" + i + "_TimeAttackScore", 0);
            ranges[i].hostageScore = UserPrefs.GetInt("Range" + i + "_HostageScore", 0);
            ranges[i].survivalScore = UserPrefs.GetInt("Range" + i + "_SurvivalScore", 0);
            ranges[i].lastMission = UserPrefs.GetInt("Range" + i + "_Mission", 0);
            ranges[i].indexList = GetMissionList(i);
        }
    }

    /// <summary>
    /// Counts a finished mission for rangeId. With 5 missions, lastMission going from 4 to 5 or
    /// from 9 to 10 triggers a new shuffled order. Every call then saves all ranges, not only
    /// rangeId.
    /// </summary>
    public void NextMission(int rangeId)
    {
        ranges[rangeId].lastMission++;
        if (ranges[rangeId].lastMission > 0 && ranges[rangeId].lastMission % ranges[rangeId].missions.Count == 0)
        {
            SetNextList(rangeId);
        }
        SetRanges();
    }

    /// <summary>
    /// Writes the selected index and every range's counters under the same keys Awake reads. It is
    /// the only save path in this class.
    /// </summary>
    public void SetRanges()
    {
        UserPrefs.SetInt("Range", current);
        for (int i = 0; i < ranges.Count; i++) {
            UserPrefs.SetInt("Range" + i + "_ChallengeLevel", ranges[i].challengeLevel);
            UserPrefs.SetInt("Range" + i + "_ChallengeScore", ranges[i].challengeScore);
            UserPrefs.SetInt("Range" + i + "_TimeAttackScore", ranges[i].timeAttackScore);
            UserPrefs.SetInt("Range" + i + "_HostageScore", ranges[i].hostageScore);
            UserPrefs.SetInt("Range" + i + "_SurvivalScore", ranges[i].survivalScore);
            UserPrefs.SetInt("Range" + i + "_Mission", ranges[i].lastMission);
        }
    }

    /// <summary>
    /// Returns the stored mission order for rangeId, where each missing key defaults to its own
    /// position (0, 1, 2, …). As a side effect it rewrites each mission's requirePower and prize
    /// values from missionDifficulty. XP and coin prizes round to multiples of 10, while power and
    /// cash are not rounded.
    /// </summary>
    private int[] GetMissionList(int rangeId)
    {
        int[] indexes = new int[ranges[rangeId].missions.Count];
        for (int i = 0; i < indexes.Length; i++)
        {
            indexes[i] = UserPrefs.GetInt("Range"+ rangeId + "_Index" + i, i);
            ranges[rangeId].missions[i].requirePower.value = GenerateValue(ranges[rangeId].missions[i].requirePower, ranges[rangeId].missionDifficulty, 0);
            ranges[rangeId].missions[i].prizeXp.value = GenerateValue(ranges[rangeId].missions[i].prizeXp, ranges[rangeId].missionDifficulty, 10);
            ranges[rangeId].missions[i].prizeCash.value = GenerateValue(ranges[rangeId].missions[i].prizeCash, ranges[rangeId].missionDifficulty, 0);
            ranges[rangeId].missions[i].prizeCoin.value = GenerateValue(ranges[rangeId].missions[i].prizeCoin, ranges[rangeId].missionDifficulty, 10);
        }
        return indexes;
    }

    /// <summary>
    /// Recomputes challenge targets and prizes for rangeId from challengeDifficulty. Unlike
    /// missions, this happens only when called, not in Awake. Event scores round to hundreds, while
    /// times and XP and coin prizes round to tens.
    /// </summary>
    public void GetChallences(int rangeId)
    {
        for (int i = 0; i < ranges[rangeId].challenges.Count; i++)
        {
            ranges[rangeId].challenges[i].eventScore.value = GenerateValue(ranges[rangeId].challenges[i].eventScore, ranges[rangeId].challengeDifficulty, 100);
            ranges[rangeId].challenges[i].eventTime.value = GenerateValue(ranges[rangeId].challenges[i].eventTime, ranges[rangeId].challengeDifficulty, 10);
            ranges[rangeId].challenges[i].prizeXp.value = GenerateValue(ranges[rangeId].challenges[i].prizeXp, ranges[rangeId].challengeDifficulty, 10);
            ranges[rangeId].challenges[i].prizeCash.value = GenerateValue(ranges[rangeId].challenges[i].prizeCash, ranges[rangeId].challengeDifficulty, 0);
            ranges[rangeId].challenges[i].prizeCoin.value = GenerateValue(ranges[rangeId].challenges[i].prizeCoin, ranges[rangeId].challengeDifficulty, 10);
        }
    }

    /// <summary>
    /// Scales start by difficulty, rounds to a multiple of round when round &gt; 0, then clamps at
    /// limit. limit is a ceiling for increases and a floor for decreases, and None keeps value. For
    /// LinearIncrease, start 50, factor 8 and difficulty 3 give 74, which rounds to 70. For
    /// LinearDecrease, start 100, factor 12 and difficulty 3 give 64, which rounds to 60.
    /// </summary>
    private int GenerateValue(ValueClass val, int difficulty, int round)
    {
        // Returned unchanged for ChangeTypes.None and for any change type not handled below.
        int newValue = val.value;
        if (val.changeType != ChangeTypes.None)
        {
            if (val.changeType == ChangeTypes.LinearIncrease)
            {
                newValue = val.start + (int)(val.changeFactor * difficulty);
                if (round > 0) newValue = Mathf.RoundToInt((float)newValue / round) * round;
                if (newValue > val.limit) newValue = val.limit;
            }
            else if (val.changeType == ChangeTypes.CurveIncrease)
            {
                // Exponential growth: start 10, factor 2 and difficulty 3 give 80 before rounding.
                // The int cast truncates the product toward zero.
                newValue = (int)(val.start * Mathf.Pow(val.changeFactor, difficulty));
                if (round > 0) newValue = Mathf.RoundToInt((float)newValue / round) * round;
                if (newValue > val.limit) newValue = val.limit;
            }
            else if (val.changeType == ChangeTypes.DifficultyIncrease)
            {
                // Computed exactly as LinearIncrease.
                newValue = val.start + (int)(val.changeFactor * difficulty);
                if (round > 0) newValue = Mathf.RoundToInt((float)newValue / round) * round;
                if (newValue > val.limit) newValue = val.limit;
            }
            else if (val.changeType == ChangeTypes.LinearDecrease)
            {
                newValue = val.start - (int)(val.changeFactor * difficulty);
                if (round > 0) newValue = Mathf.RoundToInt((float)newValue / round) * round;
                if (newValue < val.limit) newValue = val.limit;
            }
            else if (val.changeType == ChangeTypes.CurveDecrease)
            {
                // Exponential shrink: start 160, factor 2 and difficulty 3 give 20 before
                // rounding.
                newValue = (int)(val.start / Mathf.Pow(val.changeFactor, difficulty));
                if (round > 0) newValue = Mathf.RoundToInt((float)newValue / round) * round;
                if (newValue < val.limit) newValue = val.limit;
            }
            else if (val.changeType == ChangeTypes.DifficultyDecrease)
            {
                newValue = val.start - (int)(val.changeFactor * difficulty);
                if (round > 0) newValue = Mathf.RoundToInt((float)newValue / round) * round;
                if (newValue < val.limit) newValue = val.limit;
            }
        }
        return newValue;
    }

    /// <summary>
    /// Rebuilds rangeId's mission order. It starts from the identity order, shuffles it and saves
    /// each position under "Range{id}_Index{i}". It then reloads through GetMissionList, so
    /// indexList and the mission values match what is stored.
    /// </summary>
    public void SetNextList(int rangeId)
    {
        int[] indexes = DefaultMissionList(rangeId);
        // Seeding with missionDifficulty makes the shuffle repeat for the same difficulty. It also
        // reseeds Unity's shared generator, so later Random calls anywhere continue from this
        // seed.
        Random.seed = ranges[rangeId].missionDifficulty;

        // Each slot i swaps with a random slot at or after it, so every position ends up holding a
        // distinct original index.
        for (int i = 0; i < indexes.Length; i++)
        {
            // Integer Random.Range excludes its upper bound, so swap targets lie in i..Length-1.
            int randomSpot = Random.Range(i, indexes.Length);
            int temp = indexes[randomSpot];
            indexes[randomSpot] = indexes[i];
            indexes[i] = temp;
        }
        for (int i = 0; i < indexes.Length; i++)
        {
            UserPrefs.SetInt("Range" + rangeId + "_Index" + i, indexes[i]);
        }
        ranges[rangeId].indexList = GetMissionList(rangeId);
    }

    /// <summary>
    /// Identity order 0..missions.Count-1. An empty mission list yields an empty array.
    /// </summary>
    private int[] DefaultMissionList(int rangeId)
    {
        int[] temp = new int[ranges[rangeId].missions.Count];
        for (int i = 0; i < temp.Length; i++)
        {
            temp[i] = i;
        }
        return temp;
    }
}
