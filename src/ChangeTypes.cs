/// <summary>
/// Change rule stored in each ValueClass, chosen per value in Levels.Range.
/// </summary>
public enum ChangeTypes
{
    None,
    LinearIncrease,
    CurveIncrease,
    DifficultyIncrease,
    LinearDecrease,
    CurveDecrease,
    DifficultyDecrease
}
