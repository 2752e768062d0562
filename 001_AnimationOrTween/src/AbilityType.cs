/// <summary>
/// Three ability kinds, numbered Show 0, Dance 1, Sing 2.
/// </summary>
public enum AbilityType
{
    Show,
    Dance,
    Sing
}
