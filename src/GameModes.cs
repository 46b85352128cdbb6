/// <summary>
/// Game mode; Mission is its only member and also the default.
/// </summary>
public enum GameModes
{
    Mission
}
