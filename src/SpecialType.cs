/// <summary>
/// A hero's special power; None for a hero without one.
/// </summary>
public enum SpecialType
{
    None,
    Deadpool,
    WonderWoman,
    Witcher,
    Aquaman,
    Rick
}
