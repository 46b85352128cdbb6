/// <summary>
/// Enum with no members; a value of it can only be 0.
/// </summary>
public enum MenuPages
{
}
