/// <summary>
/// Enum with no members, so only its default value 0 exists.
/// </summary>
public enum CursorTypes
{
}
