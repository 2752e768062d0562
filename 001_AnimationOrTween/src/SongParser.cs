using UnityEngine;
using System;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// Singleton parser; parseSong clears its section and comment flags first.
/// </summary>
public class SongParser {
	private static SongParser parser;
	private SongParser() {}

	/// <summary>
	/// Matches groups of five integers, with optional commas and optional `;` between groups; every
	/// number lands in group 1's captures, in order.
	/// </summary>
	private Regex normalNodeRegex = new Regex(@"^(?:(?:(\d+),?){5};?)+$");
	private Regex longPressNodeRegex = new Regex(@"^(?:(?:(\d+),?){6};?)+$");
	/// <summary>
	/// Five integers, a letter L, C or B, one or more `|x:y` points (groups 3 and 4), then three
	/// integers; group 5 is read as the repeat count and group 7 as the end time in ms.
	/// </summary>
	private Regex moveableNodeRegex = new Regex(@"^(?:(\d+),){5}([LCB])(?:\|(\d+)\:(\d+))+,(\d+),(\d+),(\d+)$");
	/// <summary>
	/// The target rectangle spans x from -250 to 350 (600 wide) and y from 150 down to -250 (400
	/// tall).
	/// </summary>
	private static Vector2 upLeftCorner = new Vector2(-250,150);
	private static Vector2 downRightCorner = new Vector2(350,-250);

	private bool parsingTunes = false;
	private bool parsingClimax = false;
	private bool multiLineComments = false;

	public static SongParser getInstance() {
		if(parser == null) {
			parser = new SongParser();
		}
		return parser;
	}
	private void logCaptureCollection(CaptureCollection cc) {
		string s = string.Empty;
		foreach(Capture c in cc){
			s += c + ", ";
		}
		Debug.Log (s);
	}

	private MusicTune[] parseMoveableTune(string line){
		MusicTune[] tunes = new MusicTune[1];
		Match m = moveableNodeRegex.Match(line);
		MusicTune.BezierPath bPath = new MusicTune.BezierPath();
		CaptureCollection ccX = m.Groups[3].Captures;
		CaptureCollection ccY = m.Groups[4].Captures;
		// Slot 0 is reserved for the start position, which is filled in after tune.Position is
		// computed.
		bPath.points = new Vector2[ccX.Count+1];
		bPath.repeatCount = int.Parse(m.Groups[5].Captures[0].Value);
		for(int i = 1; i < ccX.Count+1; i++){
			Vector2 currentPosition = convertOsuPositionToJalvoniaPosition(float.Parse(ccX[i-1].Value), float.Parse(ccY[i-1].Value));
			bPath.points[i] = currentPosition;
		}
		ccX = m.Groups[1].Captures;
		// Start 1500 ms and end 3500 ms give a duration of 2 s.
		bPath.duration = float.Parse(m.Groups[7].Captures[0].Value)/1000 - float.Parse(ccX[2].Value)/1000;
		MusicTune tune =  MusicTune.CreateMoveableTune(float.Parse(ccX[2].Value)/1000, bPath);
		tune.NewComboType = int.Parse(ccX[3].Value);
		tune.TuneSoundType = int.Parse( ccX[4].Value);
		tune.Position = convertOsuPositionToJalvoniaPosition(float.Parse(ccX[0].Value), float.Parse(ccX[1].Value));
		
		bPath.points[0] = tune.Position;
		// The integer Range excludes its maximum, so the index is 0, 1 or 2.
		tune.WillPlayAtIndex = UnityEngine.Random.Range(0, 3);
		tunes[0] = tune;
		return tunes;
	}
	private MusicTune[] parseNormalTune(string line) {
		Match m = normalNodeRegex.Match(line);
		CaptureCollection ccX = m.Groups[1].Captures;
		// Tune i reads its fields at 5*i + k, so the second tune's time is capture 7.
		MusicTune[] tunes = new MusicTune[ccX.Count/5];
		for(int i = 0; i < ccX.Count/5; i++){
			MusicTune tune =  MusicTune.CreateNormalTune(float.Parse(ccX[0*5+2 + 5*i].Value)/1000);
			tune.TuneSoundType = int.Parse(ccX[0*5+4 + 5*i].Value);
			tune.Position = convertOsuPositionToJalvoniaPosition(float.Parse(ccX[0*5+0 + 5*i].Value), float.Parse(ccX[0*5+1 + 5*i].Value));
			// Here the index comes from field 3 instead of being random.
			tune.WillPlayAtIndex = int.Parse(ccX[3 + 5*i].Value);
			tunes[i] = tune;
		}
		return tunes;
	}

	public Song parseSong(string text) {
		Song song = new Song();
		string line;
		StringReader reader = new StringReader(text);
		// Reset is needed because the single shared instance keeps these flags from any earlier
		// parse.
		parsingTunes = parsingClimax = multiLineComments = false;

		while((line = reader.ReadLine()) != null) {
			if(line.Trim().StartsWith("/*") && !line.Trim().EndsWith("*/")) {
				multiLineComments = true;
				Debug.Log("~~");
				continue; 
			}
			else if(line.Trim().EndsWith("*/")) {
				multiLineComments = false;
				continue;
			}
			if(multiLineComments) continue;
			if(line.Trim().StartsWith("//")) continue;
			
			if(line.StartsWith("AudioFilename:")) {
				// Only the text between the first and second colon is kept.
				song.audioFilePath = line.Split(new char[] {':'})[1].Trim();
			} else if(line.StartsWith("DancerAnimationIDs")) {
				// The IDs are split on commas without trimming.
				song.DancerAnimationIDs = line.Split(new char[] {':'})[1].Split(new char[]{','});
			}
			else if(line.Equals("[HitObjects]")) {
				parsingTunes = true;
				parsingClimax = false;
			} else if(line.Equals("[ClimaxMode]")) {
				parsingClimax = true;
				parsingTunes = false;
			} else if(parsingTunes){
				if(line.Trim().Equals(string.Empty)){
					parsingTunes = false;
				} else {

					string[] segments = line.Split(new char[] { ';' });
					// A segment that fits none of the three forms leaves its slot null.
					MusicTune[] tunes = new MusicTune[segments.Length];
					for(int i = 0; i < segments.Length; i++) {
						string s = segments[i];
						string[] metadata = s.Split (new char[] { ',' });
						if(metadata.Length == 5) {
							MusicTune tune =  MusicTune.CreateNormalTune(float.Parse(metadata[2])/1000);
							tune.TuneSoundType = int.Parse (metadata[4]);
							tune.Position = convertOsuPositionToJalvoniaPosition(float.Parse(metadata[0]), float.Parse(metadata[1]));
							tune.NewComboType = int.Parse(metadata[3]);
							tune.WillPlayAtIndex = UnityEngine.Random.Range(0, 3);
							tunes[i] = tune;
						}
						else if (metadata.Length == 6) {
							// The duration is field 5 minus field 2, in seconds.
							MusicTune tune =  MusicTune.CreateLongPressTune(float.Parse(metadata[2])/1000, float.Parse(metadata[5])/1000 - float.Parse(metadata[2])/1000);
							tune.TuneSoundType = int.Parse (metadata[4]);
							tune.Position = convertOsuPositionToJalvoniaPosition(float.Parse(metadata[0]), float.Parse(metadata[1]));
							tune.WillPlayAtIndex = UnityEngine.Random.Range(0, 3);
							tunes[i] = tune;
						}
						else if(moveableNodeRegex.IsMatch(s)) {
							tunes[i] = parseMoveableTune(s)[0];
						}
					}
					// A row is kept only when its first slot is filled; later null slots stay in
					// it.
					if(tunes.Length > 0 && tunes[0] != null)
						song.tunesLine.Add(tunes);
				}
			} else if(parsingClimax) {
				// As in the HitObjects section, an empty or whitespace-only line ends this section.
				if(line.Trim().Equals(string.Empty)) {
					parsingClimax = false;
				} else {
					string[] splitted = line.Split(',');
					// `30000, 45000` becomes {30, 45}.
					song.climaxTimes.Enqueue(new float[]{(float)float.Parse(splitted[0].Trim())/1000, (float)float.Parse(splitted[1].Trim())/1000});
				}
			}
		}
		song.Init();
		return song;
	}
	public static Vector2 convertOsuPositionToJalvoniaPosition(float x, float y) {
		// Point (256, 176) maps to x = -250 + 256*600/512 = 50 and y = 150 - 176*400/352 = -50.
		float endX = upLeftCorner.x + x * (Mathf.Abs(upLeftCorner.x) + Mathf.Abs(downRightCorner.x)) / 512;
		float endY = upLeftCorner.y - y * (Mathf.Abs(upLeftCorner.y) + Mathf.Abs(downRightCorner.y)) / 352;
		return new Vector2(endX, endY);
	}
}
