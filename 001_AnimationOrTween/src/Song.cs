/*
 * Holds one song's chart: rows of tunes, climax windows as start and end pairs, and the number of
 * tunes in each stretch outside the climaxes. Init must run after tunesLine and climaxTimes are
 * filled and before NormalTunesCount is read. MusicTune describes one note, and its private
 * constructor leaves the static Create methods as the way to build one from outside the class.
 * Init walks rows and climaxes in step, so both are expected in time order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class Song {
	public string audioFilePath;
	public float musicTime;
	/// <summary>
	/// Each entry is one beat row; Init reads only its first tune's time, so rows must not be
	/// empty.
	/// </summary>
	public List<MusicTune[]> tunesLine;
	public Queue<float[]> climaxTimes; // 開始時間、結束時間
	public int nodesCount;
    public int currentPhase;
	public string[] DancerAnimationIDs;
	
	private int[] normalTunesCount;
	
	public Song () {
		tunesLine = new List<MusicTune[]>();
		climaxTimes = new Queue<float[]>();
	}
	
	public void Init() {
		// Counts rows, not individual tunes.
		nodesCount = tunesLine.Count;
        
		// One count for each stretch before, between and after the climaxes.
		normalTunesCount = new int[climaxTimes.Count + 1];
		
		int phaseIndex = 0;
		int phaseCount = 0;
		
		float[][] clitmaxArray = climaxTimes.ToArray();
		
		// Climax (10,20) with row times 5, 8, 15, 25, 30: 5 and 8 count 2, 15 inside the window
		// stores 2, 25 stores 2 again, moves to the next stretch and starts at 1, and 30 makes it
		// 2; the result is [2, 2].
		foreach(MusicTune[] tunes in tunesLine) {
			if(phaseIndex >= clitmaxArray.Length) {
				phaseCount++;
			} else if(tunes[0].TuneTime <= clitmaxArray[phaseIndex][0]) {
				
				phaseCount++;
			} else if(tunes[0].TuneTime > clitmaxArray[phaseIndex][0] && tunes[0].TuneTime <= clitmaxArray[phaseIndex][1]) {
				normalTunesCount[phaseIndex] = phaseCount;
			} else if(tunes[0].TuneTime > clitmaxArray[phaseIndex][1]) {
				// The first note after a climax closes the count before it and is the next count's first.
				normalTunesCount[phaseIndex] = phaseCount;
				phaseIndex++;
				phaseCount = 1;
			}
		}
		// Stores the final stretch, which the loop never closes.
		normalTunesCount[phaseIndex] = phaseCount;
		foreach(int i in normalTunesCount) {
			Debug.Log("~~~~" + i);
		}
	}
	
	/// <summary>
	/// Null until Init runs; returns the array itself, not a copy.
	/// </summary>
	public int[] NormalTunesCount {
		get{
			return normalTunesCount;
		}
	}
	
	public override string ToString ()
	{
		StringBuilder sb = new StringBuilder(audioFilePath + ":\n\tClimax: ");
		foreach (float[] l in climaxTimes) {
			sb.Append(l[0] + ", " + l[1] + ";");
		}
		sb.Append("\n");
		
		foreach (MusicTune[] m in tunesLine) {
			sb.Append("\ttune: ");
			foreach (MusicTune t in m) {
				sb.Append(t + "\n");
			}
			sb.Append("\n");
		}
        return sb.ToString();
	}
}

public class MusicTune {

	public enum TuneType {
		normalNode = 0,
		longPressNode = 1,
		moveableTune = 2,
        /// <summary>
        /// Takes the value 3, following moveableTune.
        /// </summary>
        doubleNode
	}
	
	private TuneType type;
	private float tuneTime;
	private float cooldownTime;
	private int willPlayAtIndex;
	private MusicTune.BezierPath path;
	private Vector2 position;
	private int tuneSoundType;
    private int newComboType;
	
	public float userTime = -1;
    public float releaseTime = -1;
	
	private MusicTune() {
		
	}
	
	public TuneType Type {
		get {
			return type;
		}
		set {
			type = value;
		}
	}
	public float TuneTime {
		get {
			return tuneTime;
		}
		set {
			tuneTime = value;
		}
	}
	public float CooldownTime {
		get {
			return cooldownTime;
		}
		set {
			cooldownTime = value;
		}
	}
	public int WillPlayAtIndex {
		get {
			return willPlayAtIndex;
		}
		set {
			willPlayAtIndex = value;
		}
	}
	public MusicTune.BezierPath Path {
		get {
			return path;
		}
		set {
			path = value;
		}
	}
	public Vector2 Position {
		get {
			return position;
		}
		set {
			position = value;
		}
	}
	public int TuneSoundType {
		get {
			return tuneSoundType;
		}
		set {
			tuneSoundType = value;
		}
	}
    public int NewComboType {
        get {
            return newComboType;
        }
        set {
            newComboType = value;
        }
    }

	
	public static MusicTune CreateNormalTune(float tuneTime){
		return new MusicTune(){Type = TuneType.normalNode, TuneTime = tuneTime};
	}
	
	public static MusicTune CreateNormalTune(float tuneTime, Vector2 pos){
		
		MusicTune m = CreateNormalTune(tuneTime);
		m.Position = pos;
		return m;
	}
	
	public static MusicTune CreateLongPressTune(float tuneTime, float cooldownTime){
		return new MusicTune(){Type = TuneType.longPressNode, TuneTime = tuneTime, CooldownTime = cooldownTime};
	}
	
	public static MusicTune CreateLongPressTune(float tuneTime, float cooldownTime, Vector2 pos){
		MusicTune m = CreateLongPressTune(tuneTime, cooldownTime);
		m.Position = pos;
		return m;
	}
	
	public static MusicTune CreateMoveableTune(float tuneTime, BezierPath path){
		return new MusicTune(){Type = TuneType.moveableTune, TuneTime = tuneTime, Path=path};
	}
	
	public override string ToString ()
	{
		return string.Format ("[MusicTune: Type={0}, TuneTime={1}, CooldownTime={2}, WillPlayAtIndex={3}, Path={4}, Position={5}, TuneSoundType={6}]", Type, TuneTime, CooldownTime, WillPlayAtIndex, path, Position, TuneSoundType);
	}
	
	public class BezierPath{
		public Vector2[] points;
		public int repeatCount;
		public float duration;
		
		public override string ToString ()
		{
			string s = string.Empty;
			// Lists each point as (x, y), followed by the duration and repeat count.
			for(int i=0;i<points.Length;i++) {
				s += "(" + points[i].x + ", " + points[i].y + "), ";
			}
			return string.Format ("[BezierPath: points=[{0}], duration={1}, repeat={2}", s, duration, repeatCount);
		}
	}
	
}
