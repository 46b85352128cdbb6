/// <summary>
/// Four difficulty modes, ordered from Easy up to Extreme.
/// </summary>
public enum DifficultyModes
{
    Easy,
    Normal,
    Hard,
    Extreme
}
