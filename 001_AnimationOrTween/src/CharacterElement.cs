/// <summary>
/// One entry of the element database: a part's name, as the avatar configs write it (for example
/// "10081_woman_hair-0"), and the file of the asset bundle that holds it ("10081_woman_hair.assetbundle").
/// </summary>
[System.Serializable]
public class CharacterElement
{
	public string name;
	public string bundleName;
}
