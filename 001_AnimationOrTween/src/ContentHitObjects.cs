/*
 * Parses one comma-separated hit-object line into the inherited mHitObjectsValues field and tags
 * the row with a node type. The field count picks the kind. Five to seven fields give a spinner
 * when field 3 is 12, and a circle otherwise. Eight or more fields give a slider, whose path is in
 * field 5. Every branch sets the object type, adds the first point and fills start time, type and
 * audio values before any path points, so the start point is always stored first; a line with
 * fewer than five fields leaves the object unset.
 */
using UnityEngine;
	/// <summary>
	/// 内容句柄类
	/// </summary>
public class ContentHitObjects:ContentValue
{	
		/// <summary>
		/// 构造函数
		/// </summary>
		public ContentHitObjects ()
		{
		}
		
			public override void ProcessText (string valueText)
		{
				// The field count decides the branch below, e.g. "256,192,1000,1,0" has five
				// fields and becomes a circle.
				string[] dataArray = valueText.Split (',');
				if (dataArray.Length == 5 || dataArray.Length == 6 || dataArray.Length == 7) { //适合所有HitObjectType_Point类型,LN尾部表达
						int typeValue = int.Parse (dataArray [3]);
						//类型12:转盘
						if (typeValue == 12) {
								
								// A spinner is stored as an Arc-type object with one point, and
								// its end time is read from field 5.
								this.SetValueType (NodeValueType.NodeValueType_HitObjects_Spinner);
								this.mHitObjectsValues = new HitObjectsValues (valueText);
								this.mHitObjectsValues.SetObjectType (HitObjectsValues.HitObjectType.HitObjectType_Arc);
								this.mHitObjectsValues.AddPoint (int.Parse (dataArray [0]), int.Parse (dataArray [1]));
								// Times are parsed as 64-bit integers, so values past the int
								// range still fit.
								this.mHitObjectsValues.mStartTime=System.Int64.Parse(dataArray[2]);
								this.mHitObjectsValues.mTypeValue = typeValue;
								this.mHitObjectsValues.mAudioValue=int.Parse(dataArray[4]);
								//dataArray 5 位置比较奇怪
								this.mHitObjectsValues.mEndTime=System.Int64.Parse(dataArray[5]);
								
						} else {
								
								// Any other type value, e.g. 1, gives a single-point object, and
								// fields after index 4 are not read.
								this.SetValueType (NodeValueType.NodeValueType_HitObjects_Circle);
								this.mHitObjectsValues = new HitObjectsValues (valueText);
								this.mHitObjectsValues.SetObjectType (HitObjectsValues.HitObjectType.HitObjectType_Point);
								this.mHitObjectsValues.AddPoint (int.Parse (dataArray [0]), int.Parse (dataArray [1]));
								this.mHitObjectsValues.mStartTime=System.Int64.Parse(dataArray[2]);
								this.mHitObjectsValues.mTypeValue = typeValue;
								this.mHitObjectsValues.mAudioValue=int.Parse(dataArray[4]);
						}
			
				} else if (dataArray.Length >= 8) { //slider类型
			
						// Eight or more fields: field 5 is the path, field 6 the repeat count and
						// field 7 the length.
						this.SetValueType (NodeValueType.NodeValueType_HitObjects_Slider);
						this.mHitObjectsValues = new HitObjectsValues (valueText);
						this.mHitObjectsValues.SetObjectType (HitObjectsValues.HitObjectType.HitObjectType_Slider);
						this.mHitObjectsValues.AddPoint (int.Parse (dataArray [0]), int.Parse (dataArray [1]));
						this.mHitObjectsValues.mStartTime=System.Int64.Parse(dataArray[2]);
						this.mHitObjectsValues.mTypeValue = int.Parse (dataArray [3]);
						this.mHitObjectsValues.mAudioValue=int.Parse(dataArray[4]);
						// The first path entry is a tag letter and the rest are "x:y" pairs, e.g.
						// "B|100:200|300:400" gives three entries.
						string[] pointStr = dataArray [5].Split ('|');
						// A path with no '|' adds no points, but the repeat count and length below
						// are still read.
						if (pointStr.Length >= 2) {
								if (pointStr [0].Equals ("C")) {
										// For a C path, every pair is appended after the start
										// point and then turned into a Catmull-Rom curve; entries
										// without exactly one ':' are skipped.
										for (int i=1; i<pointStr.Length; i++) {
												string[] pointTemp = pointStr [i].Split (':');
												if (pointTemp != null && pointTemp.Length == 2) {
														this.mHitObjectsValues.AddPoint (int.Parse (pointTemp [0]), int.Parse (pointTemp [1]));
												}	
										}
										this.mHitObjectsValues.mLineType = HitObjectsValues.LineType.LineType_C;
										this.mHitObjectsValues.MakeCatmullRom ();							
								} else if (pointStr.Length == 2 || pointStr [0].Equals ("L")) {
										string[] pointTemp = pointStr [pointStr.Length - 1].Split (':');
										this.mHitObjectsValues.AddPoint (int.Parse (pointTemp [0]), int.Parse (pointTemp [1]));
										this.mHitObjectsValues.mLineType = HitObjectsValues.LineType.LineType_L;
										this.mHitObjectsValues.MakePointsLine ();
								} else if (pointStr.Length == 3 && !pointStr [0].Equals ("B")) {
										
										//point的个数不超过三个，可以认为是一种圆
										for (int i=1; i<pointStr.Length; i++) {
												string[] pointTemp = pointStr [i].Split (':');
												if (pointTemp != null && pointTemp.Length == 2) {
														this.mHitObjectsValues.AddPoint (int.Parse (pointTemp [0]), int.Parse (pointTemp [1]));
												}	
										}
										if (this.mHitObjectsValues.checkIsPointsLine ()) {
												this.mHitObjectsValues.mLineType = HitObjectsValues.LineType.LineType_L;
												this.mHitObjectsValues.MakePointsLine ();
										} else {
												this.mHitObjectsValues.mLineType = HitObjectsValues.LineType.LineType_P;
												this.mHitObjectsValues.MakePointsArc ();
										}
					
								} else if (pointStr.Length >= 3) {
										for (int i=1; i<pointStr.Length; i++) {
												string[] pointTemp = pointStr [i].Split (':');
												if (pointTemp != null && pointTemp.Length == 2) {
														this.mHitObjectsValues.AddPoint (int.Parse (pointTemp [0]), int.Parse (pointTemp [1]));
												}	
										}
										this.mHitObjectsValues.mLineType = HitObjectsValues.LineType.LineType_B;
										this.mHitObjectsValues.MakePointsSlider ();
								}	
						}
			
						//slider的距离和重复次数
						this.mHitObjectsValues.mRepeatTimes = int.Parse (dataArray [6]);
						// The length is parsed with the invariant culture, so a '.' decimal point
						// is read the same on every device locale.
						this.mHitObjectsValues.mSliderLength = float.Parse (dataArray [7], System.Globalization.CultureInfo.InvariantCulture);
			
				}
		}
}
