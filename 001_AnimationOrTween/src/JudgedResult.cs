/// <summary>
/// Three judgement values, numbered miss 0, good 1 and prefect 2.
/// </summary>
public enum JudgedResult
{
    miss,

    good,

    prefect

}
