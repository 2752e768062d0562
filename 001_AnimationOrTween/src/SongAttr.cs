/// <summary>
/// Three song attributes: SongAttr_Sing 0, SongAttr_Dance 1, SongAttr_Show 2.
/// </summary>
public enum SongAttr
{
    SongAttr_Sing,

    SongAttr_Dance,

    SongAttr_Show
}
