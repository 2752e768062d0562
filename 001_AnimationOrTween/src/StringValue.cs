/*
 * Small value holders for parsed chart lines, each keeping the raw line in mContent. KeyValues
 * holds a key/value line and reads its value as a colour or a list of animation IDs. ArrayValues
 * holds comma fields and reads the first two as a time interval. The remaining classes are plain
 * number pairs and triples.
 */
using System;
using UnityEngine;

public class StringValue
{
    public string mContent;//Record the original content
    public StringValue(string c){
        this.mContent = c;
    }

    public string GetContent(){
        return mContent;
    }
}

public class KeyValues : StringValue{
    public string mKey;
    public string mValue;

    public KeyValues(string c,string k,string v):base(c){
        this.mKey = k;
        this.mValue = v;
    }

    public void SetKey(string k){
        this.mKey = k;
    }

    public void SetValue(string v){
        this.mValue = v;
    }

    /// <summary>
    /// Components are bytes (0..255), as the chart's [Colours] section stores them, so "255,128,0"
    /// gives 1, 0.5, 0; any other count gives transparent black.
    /// </summary>
    public Color getColorValue(){
        string[] s = mValue.Split(new char[]{','});
        if(s.Length == 3){
            return new Color(int.Parse(s[0])/255f,int.Parse(s[1])/255f,int.Parse(s[2])/255f);
        }else if(s.Length == 4){
            // With four parts, the fourth byte becomes alpha.
            return new Color(int.Parse(s[0])/255f,int.Parse(s[1])/255f,int.Parse(s[2])/255f,int.Parse(s[3])/255f);
        }
        return new Color(0,0,0,0);

    }

    /// <summary>
    /// Split always returns at least one element, so an empty value gives a single empty ID and
    /// "a,b" gives two.
    /// </summary>
    public string[] getAnimationIDs(){
        string[] s = mValue.Split(new char[]{','});
        if(s == null || s.Length == 0){
            return new string[]{string.Empty};
        }
        return s;
    }
}

public class ArrayValues : StringValue{
    public string[] mValue;
    public ArrayValues(string c,string[] vs):base(c){
        this.mValue = vs;
    }
    public void SetValues(string[] vs){
        this.mValue = vs;
    }
    public string GetStringValue(int index){
        // A null array and an out-of-range index both give an empty string, so callers can read
        // optional fields without bounds checks.
        if(this.mValue == null){
            return string.Empty;
        }
        if(index <0 || index>=mValue.Length ){
            return string.Empty;
        }
        return mValue[index];
    }
    /// <summary>
    /// Fields 0 and 1 give start and end, so "100,200" becomes (100, 200); a missing field stays 0.
    /// </summary>
    public TimeInterval GetTimeInterval(){
        long startT = 0;
        long endT = 0;
        try{
            string t = this.GetStringValue(0);
            if(t!=null && t.Length > 0){
                startT = long.Parse(t);
            }
            string tmpstr = this.GetStringValue(1);
            if(tmpstr!=null && tmpstr.Length > 0){
                endT = long.Parse(tmpstr);
            }
        }catch(Exception e){
            Debug.LogError(e.Message);
        }

        return new TimeInterval(startT,endT);
    }
}

public class TimeInterval{
    public long mStartTime;
    public long mEndTime;

    public TimeInterval(){
           mStartTime = 0;
           mEndTime = 0;
        }

    public TimeInterval(long startTime,long endTime){
           mStartTime = startTime;
           mEndTime = endTime;
        }
}

public class BreakPeriods{
    public int mValues1;
    public long mStartTime;
    public long mEndTime;
    public BreakPeriods(){
        mValues1 = 0;
        mStartTime = 0;
        mEndTime = 0;
    }
    public BreakPeriods(int v,long start,long end){
        mValues1 = v;
        mStartTime = start;
        mEndTime = end;
    }
}

public class GroupLValues{
    public long mValues1;
    public long mValues2;
    public GroupLValues(){
        mValues1 = 0;
        mValues2 = 0;
    }
    public GroupLValues(long v1,long v2){
        mValues1 = v1;
        mValues2 = v2;
    }
}
