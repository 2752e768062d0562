/// <summary>
/// 节点中内容的某一行属性
/// </summary>
public class ContentValue
{
	//某行数据的类型
	public NodeValueType mValueType;

	//表示某行属性的数组
	public ArrayValues mArrayValues;
	//表示某行属性的键值对
	public KeyValues mKeyValues;
	//表示某行属性的物件句张
	public HitObjectsValues mHitObjectsValues;
	//表示某行属性的时间
	public TimingPointsValues mTimingPointsValues;
	
	/// <summary>
	/// 构造函数
	/// </summary>
	public ContentValue ()
	{
	}
	
	/// <summary>
	/// 设置节点的句柄
	/// </summary>
	/// <param name='type'>
	/// Type.
	/// </param>
	public void SetValueType (NodeValueType type)
	{
		this.mValueType = type;
	}	
	
	/// <summary>
	/// 由某种类型转换到另一种类型
	/// </summary>
	/// <param name='valueText'>
	/// Value text.
	/// </param>
	public virtual void ProcessText (string valueText)
	{
		// A line with exactly one colon is a key-value pair, such as "Title: Song" giving "Title"
		// and "Song". A line with no colon becomes a comma-split list. A line with more than one
		// colon sets nothing.
		string[] strArray = valueText.Split (':');
		if (strArray != null && strArray.Length == 2) {
			this.SetValueType (NodeValueType.NodeValueType_KeyValue);
			this.mKeyValues = new KeyValues (valueText.Trim (), strArray [0].Trim (), strArray [1].Trim ());
		} else if (strArray != null && strArray.Length == 1) {
			string[] dataArray = valueText.Split (',');
			this.SetValueType (NodeValueType.NodeValueType_StringArray);
			this.mArrayValues = new ArrayValues (valueText.Trim (), dataArray);
		}
	}
}
