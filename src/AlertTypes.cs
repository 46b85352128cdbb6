/// <summary>
/// Alert kind passed to MessageBox.Show together with the box type.
/// </summary>
public enum AlertTypes
{
    Info,
    Question
}
