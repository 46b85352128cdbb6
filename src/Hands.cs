/// <summary>
/// Handedness; Left mirrors the touch buttons in GameManager.SetControlButtons.
/// </summary>
public enum Hands
{
    Right,
    Left
}
