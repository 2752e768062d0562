/*
 * A ScriptableObject asset that only stores an array of strings in content.
 */
using UnityEngine;

public class StringHolder : ScriptableObject
{
    public string[] content;
}
