/*
 * Asset that holds a list of strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class DictionaryHolder : ScriptableObject {
    public List<string> content;
}
