/// <summary>
/// Button layout of the message popup: Yes and No, or Ok alone.
/// </summary>
public enum MessageBoxTypes
{
    YesNo,
    OnlyOk
}
