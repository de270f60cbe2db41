/// <summary>
/// A third enum with the same four members, 0 to 3.
/// </summary>
public enum ModeC
{
    First = 0,
    Second = 1,
    Third = 2,
    Fourth = 3,
}
