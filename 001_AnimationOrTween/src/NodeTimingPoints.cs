/// <summary>
/// Holds timing points kept sorted by time offset as they are added.
/// </summary>
public class NodeTimingPoints : NodeContent {
    public static string TAG_NODE_NAME = "TimingPoints";
    public NodeTimingPoints() {
        NodeName = TAG_NODE_NAME;
    }

    public enum NodeEvents_Key {
		NodeEvents_Key_Normal,	
	};

    	/// <summary>
	/// 由行字符串转换到NodeContent中
	/// </summary>
	/// <param name='lineContent'>
	/// Line content.
	/// </param>
	/// <param name='isAppend'>
	/// Is append.
	/// </param>
	public override void parse(string lineContent, bool isAppend = true)
	{
		base.parse(lineContent, true);
		if (lineContent == null || lineContent.Length == 0)
		{
			return;
		}
		ContentValue contentValueNew = new ContentTimingPoints();
		contentValueNew.ProcessText (lineContent);
		
		// Inserts before the first point with a later offset, so points with equal offsets keep
		// file order: adding 500 to offsets 0, 500, 1000 puts it at index 2. An empty list inserts
		// at 0.
		int index = 0;
		for (int i = 0; i < this.mListContent.Count; i++) {
				if (this.mListContent [i].mTimingPointsValues.mTimeOffset > contentValueNew.mTimingPointsValues.mTimeOffset) {
						index = i;
						break;
				} else if (i == this.mListContent.Count - 1) {
						index = this.mListContent.Count;
				}
		}
		this.mListContent.Insert(index, contentValueNew);
	}
	
	/// <summary>
	/// 判定是否相等
	/// </summary>
	/// <returns>
	/// The equals tag.
	/// </returns>
	/// <param name='tag'>
	/// If set to <c>true</c> tag.
	/// </param>
	public static bool isEqualsTag(string tag)
	{
		if (tag == null || tag.Length == 0)
		{
			return false;
		}
		
		// The header must match exactly, with brackets and no spaces.
		if (tag.Equals ("[" + TAG_NODE_NAME + "]"))
		{
			 return true;
		}
		return false;
	}

}
