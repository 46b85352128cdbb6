/// <summary>
/// Control schemes, in the same order as the settings' control items.
/// </summary>
public enum Controls
{
    Touch,
    Sensor,
    Mouse
}
