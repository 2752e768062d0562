/// <summary>
/// Holds the lines of the "[Animation]" section.
/// </summary>
public class NodeAnimation : NodeContent {
  public static string TAG_NODE_NAME = "Animation";
	public NodeAnimation() {
        NodeName = TAG_NODE_NAME;
    }
	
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
		// Append is always passed, so earlier lines are never cleared.
		base.parse(lineContent, true);
		if (lineContent == null || lineContent.Length == 0)
		{
			return;
		}
		ContentValue contentValue = new ContentValue();
		contentValue.ProcessText (lineContent);
		this.mListContent.Add(contentValue);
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
