/// <summary>
/// Six final grades, from SS at 0 down to D at 5.
/// </summary>
public enum SongFinalResult
{
    SS,

    S,

    A,

    B,

    C,

    D

}
