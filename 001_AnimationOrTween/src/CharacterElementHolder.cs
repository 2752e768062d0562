using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The main asset of the CharacterElementDatabase bundle: every element that can be worn.
/// </summary>
public class CharacterElementHolder : ScriptableObject
{
	public List<CharacterElement> content;
}
