/// <summary>
/// Five scaled values of one range challenge: score, time and three prizes.
/// </summary>
[System.Serializable]
public class ChallengeClass
{
    public ValueClass eventScore;
    public ValueClass eventTime;
    public ValueClass prizeXp;
    public ValueClass prizeCash;
    public ValueClass prizeCoin;
}
