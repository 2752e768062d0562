/// <summary>
/// Turns one comma-separated timing line into a TimingPointsValues and tags the row as a timing
/// point; the constructor gets the raw text, SetValues the split fields.
/// </summary>
internal class ContentTimingPoints : ContentValue
{
	/// <summary>
	/// 构造函数
	/// </summary>
	public ContentTimingPoints ()
	{
	}
		
		/// <summary>
		/// 设置时间
		/// </summary>
		public override void ProcessText (string valueText)
		{
				this.SetValueType (NodeValueType.NodeValueType_TimingPoints);
				string[] dataArray = valueText.Split (',');
				this.mTimingPointsValues = new TimingPointsValues (valueText);
				this.mTimingPointsValues.SetValues (dataArray);
		}
	
}
