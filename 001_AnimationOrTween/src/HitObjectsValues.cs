/*
 * Holds one parsed hit object from a chart: its control points, timing fields and the curve points
 * built from them. AddPoint keeps two parallel lists, raw file coordinates and their NGUI-space
 * conversions. The MakePoints methods build a curve from the raw points and convert the whole
 * result into mArrayMakePoints. calcMoveTime, run once timing points and difficulty are known,
 * turns mSliderLength and mRepeatTimes into a move time and a per-tick time.
 */
using System.Collections.Generic;
using UnityEngine;

public class HitObjectsValues : StringValue{

    public enum HitObjectType{
        HitObjectType_Point = 0,
        /// <summary>
        /// Circle shares value 0 with Point, so the two compare equal.
        /// </summary>
        HitObjectType_Circle = HitObjectType_Point,
        HitObjectType_Arc = 1,
        HitObjectType_Slider = 2
    }

    public enum LineType{
        LineType_L,
        LineType_C,
        LineType_B,
        LineType_P
    }

    public HitObjectType mType;
    /// <summary>
    /// Raw chart coordinates, always the same length as mListOrigPoints because AddPoint appends to
    /// both.
    /// </summary>
    private List<Vector3> mListFilePoints;
    public List<Vector3> mListOrigPoints;
    public long mStartTime;
    public int mTypeValue;
    public int mAudioValue;
    public long mEndTime;

    public LineType mLineType;
    public int mRepeatTimes;
    public float mSliderLength;
    public long mMoveTime;
    public float mTickTime;

    public Vector3[] mArrayMakePoints;

    public HitObjectsValues(string c):base(c){
        mListFilePoints = new List<Vector3>();
        mListOrigPoints = new List<Vector3>();
        // A zero length makes calcMoveTime return early, leaving mMoveTime and mTickTime at 0.
        mSliderLength = 0;
    }

    public void SetObjectType(HitObjectType type){
        mType = type;
    }

    public HitObjectType GetObjectType(){
        return mType ;
    }

    public List<Vector3> GetListOrigPoints(){
        return mListOrigPoints;
    }

    public void AddPoint(int x,int y){
        Vector3 tmpV3 = new Vector3(x,y,0);
        mListFilePoints.Add(tmpV3);
        mListOrigPoints.Add(MyUtil.OsuTransformNguiV3(tmpV3));
    }

    public Vector3 GetPointByIndex(int index){
        return GetListOrigPoints()[index];
    }

    public void MakePointsLine(){
        if(mListOrigPoints!=null && mListOrigPoints.Count >= 2){
            // Only the first and last control points are used; the count test reads
            // mListOrigPoints but indexes mListFilePoints, which holds because both lists grow
            // together.
            mArrayMakePoints = DrawGraphics.DrawLine(mListFilePoints[0],
                                                     mListFilePoints[mListOrigPoints.Count-1],2);
            mArrayMakePoints = MyUtil.OsuTransformNguiV3( mArrayMakePoints );
        }
    }

    public void MakePointsArc(){
        if(mListOrigPoints!=null && mListOrigPoints.Count >= 3){
            // Uses exactly the first three control points; any later points are ignored.
            mArrayMakePoints = DrawGraphics.DrawCircleCurves(mListFilePoints[0],
                                                             mListFilePoints[1],mListFilePoints[2]);
            mArrayMakePoints = MyUtil.OsuTransformNguiV3( mArrayMakePoints );
        }
    }

    public void MakePointsSlider(){
        if(mListOrigPoints!=null && mListOrigPoints.Count >= 3){
            mArrayMakePoints = DrawGraphics.DrawBezier(mListFilePoints,100);
            mArrayMakePoints = MyUtil.OsuTransformNguiV3( mArrayMakePoints );
        }
    }

    public void MakeCatmullRom(){
        if(mListOrigPoints!=null && mListOrigPoints.Count >= 3){
            mArrayMakePoints = DrawGraphics.DrawCatmullRom(mListFilePoints,20);
            mArrayMakePoints = MyUtil.OsuTransformNguiV3( mArrayMakePoints );
        }
    }

    public void calcMoveTime(List<ContentValue> listTimingPoints,float sliderMultiplier,float sliderTickRate){
        if(listTimingPoints == null){
            return ;
        }
        if(mSliderLength == 0 || sliderMultiplier == 0){
            return ;
        }

        //calc move time
        int tmpTP = 0;//tp => timing points
        // With offsets in ascending order, tmpBMP follows the beat length of the latest
        // uninherited point not after mStartTime, while tmpTP ends at the last point of either
        // kind not after it; reaching the end of the list selects the last index.
        float tmpBMP = listTimingPoints[0].mTimingPointsValues.mBMP;
        for(int i=1; i<listTimingPoints.Count; i++){
            bool isInherited = listTimingPoints[i].mTimingPointsValues.mIsInherited;
            if(isInherited){
                if(listTimingPoints[i].mTimingPointsValues.mTimeOffset > mStartTime){
                    tmpTP = i-1;
                    break;
                }
            }else{
                if(listTimingPoints[i].mTimingPointsValues.mTimeOffset > mStartTime){
                    tmpTP = i-1;
                    break;
                }
                tmpBMP = listTimingPoints[i].mTimingPointsValues.mBMP;
            }
            if(i == (listTimingPoints.Count -1)){
                tmpTP = i;
                break;
            }
        }
        //has timingpoint
        if(listTimingPoints[tmpTP] != null){
            TimingPointsValues tpv = listTimingPoints[tmpTP].mTimingPointsValues;
            if(tpv.mIsInherited){
                // An inherited point stores a negative percentage: -50 gives -100 / -50 = 2, so a
                // 500 ms beat becomes 250.
                tmpBMP = tmpBMP / ( -100 / tpv.mBMP );
            }else{
                tmpBMP = tpv.mBMP;
            }
            // Example: length 140, multiplier 1.4, beat length 500 and 2 repeats give 140 * (500 /
            // 100) / 1.4 * 2 = 1000.
            mMoveTime = (long)( ((mSliderLength * (tmpBMP/100)) / (sliderMultiplier)) * mRepeatTimes );
        }else{
            mMoveTime = (long)mSliderLength;
        }

        // With the example above and tick rate 1: 1000 / (140 / 140 * 1 * 2) * 0.001 = 0.5.
        mTickTime = mMoveTime / (mSliderLength / (sliderMultiplier*100) * sliderTickRate * mRepeatTimes)*0.001f;

    }

    /// <summary>
    /// Tests whether the three points lie on a line by cross-multiplying the outer points' x and y
    /// offsets from the middle point, so upright and level lines count too.
    /// </summary>
    public bool checkIsPointsLine(){
        if(mListOrigPoints!=null && mListOrigPoints.Count == 3){
            float def_x = (mListFilePoints[2].x - mListFilePoints[1].x) * (mListFilePoints[0].y - mListFilePoints[1].y);
            float def_y = (mListFilePoints[2].y - mListFilePoints[1].y) * (mListFilePoints[0].x - mListFilePoints[1].x);
            // Exact comparison works here because AddPoint stores whole-number coordinates, so
            // both products are whole numbers.
            if(def_x == def_y){
                return true;
            }
        }

        return false;
    }
}
