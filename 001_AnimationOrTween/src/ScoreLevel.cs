/// <summary>
/// Level_D through Level_S take the values 0 to 4, and Level_Undefine sits apart at 100.
/// </summary>
public enum ScoreLevel
{
    Level_Undefine = 100,

    Level_D = 0,

    Level_C = 1,

    Level_B = 2,

    Level_A = 3,

    Level_S = 4
}
