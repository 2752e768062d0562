/// <summary>
/// Difficulty levels numbered Diff_Easy 0, Diff_Normal 1 and Diff_Hard 2.
/// </summary>
public enum SongDiff
{
    Diff_Easy,

    Diff_Normal,

    Diff_Hard
}
