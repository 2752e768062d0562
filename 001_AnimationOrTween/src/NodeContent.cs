using UnityEngine;
using System.Collections.Generic;

	/// <summary>
	/// 节点类
	/// </summary>
public class NodeContent
{
	//节点的内容
	private string mNodeName;
	//节点的内容列表
	protected List<ContentValue> mListContent;
	//当前值游标
	protected int mCurCursor;
	

		
	
		/// <summary>
		/// 构造函数，初始节点列表和游标
		/// </summary>
		public NodeContent ()
		{
				this.mListContent = new List<ContentValue> ();
				// The cursor starts at -1, so HasNext is false until ResetCursor moves it to 0.
				this.mCurCursor = -1;
		}
			
		/// <summary>
		/// 获取或者设置节点的内容
		/// </summary>
		/// <value>
		/// The name of the node.
		/// </value>
		public string NodeName {
				get { return this.mNodeName; }
				set { this.mNodeName = value; }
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
		public virtual void parse (string lineContent, bool isAppend = true)
		{
				// Only clears the list when not appending; subclasses add the line after this.
				if (!isAppend) {
						this.mListContent.Clear ();
				}
		}
	
		/// <summary>
		/// 获取整个节点的列表
		/// </summary>
		/// <returns>
		/// The list content.
		/// </returns>
		public List<ContentValue> getListContent ()
		{
				return this.mListContent;
		}
		
		/// <summary>
		/// Gets the key values by key.
		/// </summary>
		/// <returns>
		/// The key values by key.
		/// </returns>
		/// <param name='key'>
		/// Key.
		/// </param>
		public virtual KeyValues GetKeyValuesByKey (string key)
		{
				if (key == null || key.Length == 0) {
						return null;
				}
				
				// Searches from the end, so when a key appears more than once the last line wins.
				for (int i = this.mListContent.Count - 1; i >= 0; i--) {
						ContentValue cv = this.mListContent [i];
						if (cv != null && cv.mValueType == NodeValueType.NodeValueType_KeyValue && cv.mKeyValues != null && cv.mKeyValues.mKey.Equals (key)) {
								return cv.mKeyValues;
						}		
				}
				return null;
		}	
		
		/// <summary>
		/// Gets the string value by key.
		/// </summary>
		/// <returns>
		/// The string value by key.
		/// </returns>
		/// <param name='key'>
		/// Key.
		/// </param>
		public virtual string GetStringValueByKey (string key)
		{
				// A missing key gives an empty string, while an empty key gives null.
				if (key == null || key.Length == 0) {
						return null;
				}
				KeyValues kv = GetKeyValuesByKey (key);
				if (kv != null) {
						return kv.mValue;   
				}
				return "";
		}
	
		/// <summary>
		/// Gets the int value by key.
		/// </summary>
		/// <returns>
		/// The int value by key.
		/// </returns>
		/// <param name='key'>
		/// Key.
		/// </param>
		public int GetIntValueByKey (string key)
		{
				// A missing key reads as 0; a value that is not a number throws.
				string str = GetStringValueByKey (key);
				if (str != null && str.Length > 0) {
						return int.Parse (str);
				}
				return 0;
		}

		/// <summary>
		/// Gets the float value by key.
		/// </summary>
		/// <returns>
		/// The float value by key.
		/// </returns>
		/// <param name='key'>
		/// Key.
		/// </param>
		public float GetFloatValueByKey (string key)
		{
				string str = GetStringValueByKey (key);
				if (str != null && str.Length > 0) {
						return float.Parse (str, System.Globalization.CultureInfo.InvariantCulture);
				}
				return 0;
		}

		/// <summary>
		/// Gets the color value by key.
		/// </summary>
		/// <returns>
		/// The color value by key.
		/// </returns>
		/// <param name='key'>
		/// Key.
		/// </param>
		public Color GetColorValueByKey (string key)
		{
				// An empty or missing key gives fully transparent black.
				if (key == null || key.Length == 0) {
						return new Color (0, 0, 0, 0);
				}
				
				KeyValues kv = GetKeyValuesByKey (key);
				if (kv != null) {
						return kv.getColorValue ();   
				}
				return new Color (0, 0, 0, 0);
		}	
		
		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <returns>
		/// The count.
		/// </returns>
		public int GetCount ()
		{
				return this.mListContent.Count;	
		}
		
		/// <summary>
		/// 设置游标
		/// </summary>
		/// <param name='index'>
		/// Index.
		/// </param>
		public void SetCursor (int index)
		{
				this.mCurCursor = index;
		}
		
		/// <summary>
		/// 获得游标
		/// </summary>
		/// <returns>
		/// The cursor.
		/// </returns>
		public int GetCursor ()
		{
				return this.mCurCursor;	
		}
		
		/// <summary>
		/// 重置游标
		/// </summary>
		public void ResetCursor ()
		{
				this.SetCursor (0);	
		}	
		
		/// <summary>
		/// 判断是否还存在下一个元素
		/// </summary>
		/// <returns>
		/// The next.
		/// </returns>
		public bool HasNext ()
		{
				// True only while the cursor is inside the list, so an empty list never has a next
				// item.
				if (this.GetCursor () >= 0 && this.GetCursor () < this.GetCount ()) {
						return true;
				}
				return false;
		}	
		
		/// <summary>
		/// 获取游标当前的下一个元素
		/// </summary>
		/// <returns>
		/// The next.
		/// </returns>
		public ContentValue Next ()
		{
				ContentValue next = null;
				if (this.HasNext ()) {
						next = this.mListContent [this.GetCursor ()];
						this.SetCursor (this.GetCursor () + 1);	
				}			
				return next;
		}
		
		/// <summary>
		/// 根据位置，获取节点列表某一项
		/// </summary>
		/// <returns>
		/// The content value.
		/// </returns>
		/// <param name='index'>
		/// Index.
		/// </param>
		public ContentValue GetContentValue (int index)
		{
				return this.mListContent [index];
		}
		
		/// <summary>
		/// 获取当前游标项
		/// </summary>
		/// <returns>
		/// The index cursor value.
		/// </returns>
		public ContentValue GetCurrentCursorValue ()
		{
				// Throws when the cursor is outside the list, including the starting -1.
				return this.mListContent [this.GetCursor ()];
		}
	
}
