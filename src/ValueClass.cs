/// <summary>
/// A mission or challenge value: fixed (None) or scaled from start by changeFactor up or down to limit.
/// </summary>
[System.Serializable]
public class ValueClass
{
    public ChangeTypes changeType;
    public int value;
    public int start;
    public float changeFactor;
    public int limit;
}
