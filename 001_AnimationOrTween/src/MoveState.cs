/// <summary>
/// Movement phases in declared order, from WaitMove at 0 through Done at 3.
/// </summary>
public enum MoveState
{
    WaitMove,

    Move,

    MoveOut,

    Done
}
