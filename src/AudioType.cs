/// <summary>
/// Sound names; Levels names clip i after value i, so order matters.
/// </summary>
public enum AudioType
{
    UI_BUTTON,
    UI_BACK
}
