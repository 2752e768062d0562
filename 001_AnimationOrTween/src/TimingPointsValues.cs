/*
 * Holds one timing-point row of a chart, parsed from its eight comma fields by SetValues;
 * calcMoveTime reads the offset, the beat length in mBMP and the inherited flag.
 */
using UnityEngine;

public class TimingPointsValues : StringValue {
    //Format (time, beatLength, meter, sampleSet, sampleIndex, volume, uninherited, effects)
    public long mTimeOffset;
    public float mBMP;
    public int mBeatNum;
    public enum SoundSample{
        Normal = 1,
        Soft = 2,
        Drum = 3
    }
    public SoundSample mSoundSample;
    public bool mIsCustomSound;
    public int mSoundValue;
    public bool mIsInherited;
    public int mKiaiTime;//0 false ; 1 true
    public TimingPointsValues(string c):base(c){

    }

    public void SetValues(string[] vs){
        // Rows without exactly eight fields leave every value at its default.
        if(vs.Length == 8){
            // Parsed as a float and truncated, so "1234.7" becomes 1234.
            mTimeOffset = (long)float.Parse(vs[0], System.Globalization.CultureInfo.InvariantCulture);

            mBMP = float.Parse(vs[1], System.Globalization.CultureInfo.InvariantCulture);
            mBeatNum = int.Parse(vs[2]);

            mSoundSample = this.GetSoundSample( int.Parse(vs[3]) );
            mIsCustomSound = int.Parse(vs[4])==0? false:true;

            mSoundValue = int.Parse(vs[5]);

            // Inverts the uninherited field: 1 means not inherited, and any other number means
            // inherited.
            mIsInherited = int.Parse(vs[6])==1? false:true;

            mKiaiTime = int.Parse(vs[7]);
        }
    }

    public SoundSample GetSoundSample(int valueNum){
        if(valueNum == 1){
            return SoundSample.Normal;
        }else if(valueNum == 2){
            return SoundSample.Soft;
        }else if(valueNum == 3){
            return SoundSample.Drum;
        }

        // Values outside 1 to 3 fall back to Normal.
        return SoundSample.Normal;
    }
}
