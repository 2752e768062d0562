/// <summary>
/// One entry of TDebug's "value info" window: a watched object and the name it is shown under.
/// Two entries are equal when they watch the same object under the same name, so TDebug.AddInfo
/// does not list a value twice.
/// </summary>
public class InfoValue
{
	public string name;
	private System.Object obj;

	public InfoValue(System.Object obj, string name)
	{
		this.obj = obj;
		this.name = name;
	}

	public System.Object Get()
	{
		return obj;
	}

	public override bool Equals(System.Object other)
	{
		InfoValue iv = other as InfoValue;
		return iv != null && name == iv.name && System.Object.Equals(obj, iv.obj);
	}
}
