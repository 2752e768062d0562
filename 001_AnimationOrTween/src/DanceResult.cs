/// <summary>
/// Dance grades in declared order, from none at 0 to fantastic at 5.
/// </summary>
public enum DanceResult
{
    none,

    miss,

    good,

    perfect,

    awsome,

    fantastic

}
