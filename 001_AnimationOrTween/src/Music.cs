using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Music
{
    int version;
    string audioFileName;
    string _sampleSet;

    public SongDiff songDiff;
    SongAttr preferAttr;
	
	public float SoundEffectValue {
		get {return soundEffectValue;}
	}
	
	public int Version {
		get{ return version; }
	}
	
	public string AudioFileName {
		get{ return audioFileName; }
	}
	
	public string SampleSet {
		get{ return _sampleSet; }
		set { _sampleSet = value ; }
	}
	
	public string FileAddin { get; set; }

	public SongAttr PreferAttr {
		get { return preferAttr; }
		set { preferAttr = value; }
	}
    int[] attrValues;
    int[] scoreLevels;

	List<HitObjectsValues> hitObjectsValues;
    List<GroupLValues> climaxValues;
    List<BreakPeriods> breakPeriods;
    /// <summary>
    /// Defaults to 1; nothing in this class changes it.
    /// </summary>
    int songStar = 1;

    /// <summary>
    /// Stays 1.0 unless the chart has a timing point, whose sound value is read as a percentage: 70
    /// becomes 0.7.
    /// </summary>
    float soundEffectValue = 1.0f;

    NotesParser mNotesParser;
    public Music(NotesParser notesParser)
	{
        mNotesParser = notesParser;
        // The texture map starts empty, and this class never adds to it.
        textures = new Dictionary<string, Texture>();
	}

    public AudioClip audioMusic;

    string[] dancerAnimationIDs;

    public int[] AttrValues
    {
        get { return attrValues; }
        set { attrValues = value; }
    }

    public int[] ScoreLevels
    {
        get { return scoreLevels; }
        set { scoreLevels = value; }
    }

    public int SongStar
    {
        get { return songStar; }
        set { songStar = value; }
    }

    public List<HitObjectsValues> HitObjectsValues
    {
        get
        {
            return hitObjectsValues;
        }
    }

    public List<GroupLValues> ClimaxValues
    {
        get
        {
            return climaxValues;
        }
    }


    public List<BreakPeriods> BreakPeriods
    {
        get
        {
            return breakPeriods;
        }
    }


    public string[] DancerAnimationIDs {
        get { return this.dancerAnimationIDs; }
        set { dancerAnimationIDs = value; }
    }

    public string TitleImage { get; set; }

    public string SongImage { get; set; }

    public Dictionary<string, UnityEngine.Texture> textures;

    public IEnumerator LoadConfigFile(string pathOSU, string pathCFG)
    {
        Debug.Log("pathOSU:" + pathOSU + " pathCFG:" + pathCFG);

        // A null or empty chart path ends the coroutine with every value left unset.
        if (pathOSU == null || pathOSU.Length == 0)
        {
            Debug.LogWarning("File is null!");
            yield break;
        }

        bool isLoadSuccess = false;
        // On mobile the parser receives the paths rather than downloaded data; pathCFG is not
        // checked here on any platform.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            isLoadSuccess = mNotesParser.LoadConfigFile(pathOSU, pathCFG);
        }
        else
        {
            WWW wwwOSU = new WWW(pathOSU);
            yield return wwwOSU;
            if (wwwOSU.error != null)
            {
                Debug.LogError("Load Failed wwwOSU, error:" + wwwOSU.error + pathOSU);
                yield break;
            }
            else
            {
                // The config is fetched only after the chart succeeds. Either error ends the
                // coroutine before mNotesParser is cleared.
                WWW wwwCFG = new WWW(pathCFG);
                yield return wwwCFG;
                if (wwwCFG.error != null)
                {
                    Debug.LogError("Load Failed wwwCFG, error:" + wwwCFG.error + pathCFG);
                    yield break;
                }
                else
                {
                    isLoadSuccess = mNotesParser.LoadConfigFile(wwwOSU, wwwCFG);
                }
            }
        }


        Debug.Log("isLoadSuccess: " + isLoadSuccess);
        if (isLoadSuccess)
        {
            version = mNotesParser.GetNotesVersion();
            audioFileName = mNotesParser.GetNodeContent("General").GetStringValueByKey("AudioFilename");
            NodeContent nodeContentHitObjects = mNotesParser.GetNodeContent("HitObjects");
            // The cursor is reset so that reading starts at the first hit object.
            nodeContentHitObjects.ResetCursor();
            hitObjectsValues = new List<HitObjectsValues>();
            while (nodeContentHitObjects.HasNext())
            {
                ContentValue cvHitObjects = nodeContentHitObjects.Next();
                hitObjectsValues.Add(cvHitObjects.mHitObjectsValues);
			}

			_sampleSet = mNotesParser.GetNodeContent("General").GetStringValueByKey("SampleSet");
            TitleImage = mNotesParser.GetNodeContent("General").GetStringValueByKey("TitleImage");
            SongImage = mNotesParser.GetNodeContent("General").GetStringValueByKey("SongImage");
            // A list such as "a,,b" yields {"a", "", "b"}, and LoadPlayerModel skips a character
            // whose entry is empty when adding dance clips.
            DancerAnimationIDs = mNotesParser.GetNodeContent("General").GetStringValueByKey("DancerAnimationIDs").Split(',');

            NodeContent nodeContentClimax = mNotesParser.GetNodeContent("ClimaxMode");
            if (nodeContentClimax != null) nodeContentClimax.ResetCursor();
            climaxValues = new List<GroupLValues>();
            // Only entries with exactly two values are kept. long.Parse throws on a non-number,
            // and nothing here catches it, so the coroutine stops.
            while (nodeContentClimax != null && nodeContentClimax.HasNext())
            {
                ContentValue cvHitObjects = nodeContentClimax.Next();
                if (cvHitObjects.mArrayValues != null
                    && cvHitObjects.mArrayValues.mValue != null
                    && cvHitObjects.mArrayValues.mValue.Length == 2)
                {
                    GroupLValues groupLValues = new GroupLValues();
                    groupLValues.mValues1 = long.Parse(cvHitObjects.mArrayValues.mValue[0]);
                    groupLValues.mValues2 = long.Parse(cvHitObjects.mArrayValues.mValue[1]);
                    climaxValues.Add(groupLValues);
                }
            }

            //Events
            NodeContent nodeContentEvents = mNotesParser.GetNodeContent("Events");
            // Breaks start as an empty list even when the Events node is absent, as the climax list
            // does.
            breakPeriods = new List<BreakPeriods>();
            if (nodeContentEvents != null)
            {
                nodeContentEvents.ResetCursor();
                while (nodeContentEvents.HasNext())
                {
                    ContentValue cvEvents = nodeContentEvents.Next();
                    if (cvEvents != null
                        && cvEvents.mArrayValues != null
                        && cvEvents.mArrayValues.mValue != null
                        && cvEvents.mArrayValues.mValue.Length == 3)
                    {
                        // A bad number drops only that break and keeps the breaks already added.
                        try
                        {
                            BreakPeriods breakPeriodsValues = new BreakPeriods();
                            breakPeriodsValues.mValues1 = int.Parse(cvEvents.mArrayValues.mValue[0]);
                            breakPeriodsValues.mStartTime = long.Parse(cvEvents.mArrayValues.mValue[1]);
                            breakPeriodsValues.mEndTime = long.Parse(cvEvents.mArrayValues.mValue[2]);
                            breakPeriods.Add(breakPeriodsValues);
                        }
                        catch
                        {
                            Debug.Log("break period format error!");
                        }
                    }
                }
            }

            //TimingPoints
            NodeContent nodeContentTimingPoints = mNotesParser.GetNodeContent(NodeTimingPoints.TAG_NODE_NAME);
            if (nodeContentTimingPoints != null)
            {
                nodeContentTimingPoints.ResetCursor();
                // Only the first timing point is read.
                if (nodeContentTimingPoints.HasNext())
                {
                    ContentTimingPoints contentValueTimingPoints = (ContentTimingPoints)nodeContentTimingPoints.Next();
                    soundEffectValue = contentValueTimingPoints.mTimingPointsValues.mSoundValue / 100f;
                }
            }
        }
        // Runs whether or not parsing succeeded.
        mNotesParser = null;
    }
}
