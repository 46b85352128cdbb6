using System.Collections.Generic;

/// <summary>
/// A shooting range: its missions and challenges, the shuffled mission order and the player's progress.
/// </summary>
[System.Serializable]
public class RangeClass
{
    public List<MissionClass> missions;
    public List<ChallengeClass> challenges;
    public int[] indexList;
    public int lastMission;
    public int missionDifficulty;
    public int challengeDifficulty;
    public int challengeLevel;
    public int challengeScore;
    public int timeAttackScore;
    public int hostageScore;
    public int survivalScore;
}
