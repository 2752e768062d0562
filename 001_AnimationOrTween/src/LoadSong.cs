/*
 * Loads one song's chart, settings, audio and images into a Music object through coroutines run on
 * the supplied MonoBehaviour. LoadSongBase copies the play settings onto the Music and picks a
 * file suffix from the difficulty. It then awaits, in order, the chart and config parse, the audio
 * clip, the title image and the song image. The later steps read AudioFileName, TitleImage and
 * SongImage only after the parse has run. Each download uses the same one-retry timeout loop.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Load song.
/// </summary>
public class LoadSong : LoadBase {
	//当前载入的歌曲
	Music	music;
	
	/// <summary>
	/// This holds the song folder with a trailing '/'. LoadSongBase sets it and LoadTexture2D reads
	/// it, so images can only load after it is set.
	/// </summary>
	private string path;
	/// <summary>
	/// 构造函数
	/// </summary>
	/// <param name='referenceMono'>
	/// Reference mono.
	/// </param>
	public LoadSong (MonoBehaviour referenceMono): base(referenceMono)
	{
		// Without a given Music, a new one with a fresh NotesParser is created.
		this.music = new Music (new NotesParser ());
	}

	/// <summary>
	/// 构造函数用于加载某一首歌
	/// </summary>
	/// <param name='referenceMono'>
	/// Reference mono.
	/// </param>
	/// <param name='music'>
	/// Music.
	/// </param>
	public LoadSong (MonoBehaviour referenceMono, Music music): base(referenceMono)
	{
		this.music = music;
	}


		public IEnumerator LoadSongBase (string songName, int[] attrValues, int[] levels, SongDiff diff, SongAttr attr, int songStar)
		{
				this.music.AttrValues = attrValues;
				this.music.ScoreLevels = levels;
				this.music.PreferAttr = attr;  
				this.music.SongStar = songStar;
				this.music.songDiff = diff;
				// Easy adds "_easy", Hard adds "_hard" and Normal adds nothing; any other value
				// leaves FileAddin as it was.
				switch (this.music.songDiff) {
				case SongDiff.Diff_Easy:
						this.music.FileAddin = "_easy";
						break;
				case SongDiff.Diff_Normal:
						this.music.FileAddin = "";
						break;
				case SongDiff.Diff_Hard:
						this.music.FileAddin = "_hard";
						break;				
				}
	
				//定义成类型变量
				this.path = songName + "/";
	
				// E.g. the song "abc" on Hard reads "abc/abc_hard.txt", and its config is read
				// from "abc/abc_info.txt".
				String pathOSU = AssetsDirectory.GetPath (this.path + songName + this.music.FileAddin + ".txt", LoadType.Song);
				String pathCFG = AssetsDirectory.GetPath (this.path + songName + "_info.txt", LoadType.Song);
	
				//调用music的行析文件函数；解析谱面和配置文件
				yield return this.referenceMono.StartCoroutine (this.music.LoadConfigFile (pathOSU, pathCFG));

				yield return this.referenceMono.StartCoroutine (this.LoadAudioClip (this.music, songName, this.music.AudioFileName));
				yield return this.referenceMono.StartCoroutine (this.LoadTexture2D (this.music, this.music.TitleImage));
				yield return this.referenceMono.StartCoroutine (this.LoadTexture2D (this.music, this.music.SongImage));
				yield break;
		}
		
		/// <summary>
		/// 载入音符
		/// </summary>
		private IEnumerator LoadAudioClip (Music song, String pathPrefix, String name)
		{
				// This is a constant false, so the bundle branch always runs. Spaces become %20
				// and ".mp3" becomes ".unity3d", e.g. "my song.mp3" becomes "my%20song.unity3d".
				bool isDevelopmentBuild = false;
				Debug.Log ("song name:" + pathPrefix + "/" + name);
				if (isDevelopmentBuild) {
						name = name.Replace (" ", "%20");
				} else {
						name = name.Replace (" ", "%20").Replace (".mp3", ".unity3d");
				}
				
				string tempPath = AssetsDirectory.GetPath(pathPrefix + "/" + name, LoadType.Song);
				WWW www = new WWW (tempPath);
				
				int loadCount = 0;
				var lastTime = Time.time;
				Debug.Log ("z..LoadAudioClip:" + lastTime);
				
				while (!www.isDone) {
						if (Time.time - lastTime >= 10) {
								Debug.Log ("z..is out of time");	
								if (loadCount > 0) {
										break;
								} else {
										loadCount++;
										www = new WWW (tempPath);
										lastTime = Time.time;
								}
						}
						Debug.Log ("z..LoadAudioClip22222:" + Time.time);
						yield return 0;
				}	

				// The clip is the bundle's main asset; the 'as' cast gives null if that asset is
				// not an AudioClip.
				if (www.isDone && string.IsNullOrEmpty (www.error)) {
						if (isDevelopmentBuild) {
								song.audioMusic = (AudioClip)www.GetAudioClip (false, false);
						} else {
								song.audioMusic = www.assetBundle.mainAsset as AudioClip;
						}

				} else {
						// On failure the coroutine ends here, before the unload below.
						Debug.Log(www.error);
						yield break;
				}
				
				//release resource
				www.assetBundle.Unload (false);
		}
		
		/// <summary>
		/// 载入图片
		/// </summary>
		private IEnumerator LoadTexture2D (Music song, String name)
		{
				bool isHDImage = name.Contains ("@2x");
				string imgName =  isHDImage ? name : name.Replace (".png", "@2x.png");
				WWW www = new WWW (AssetsDirectory.GetPath (this.path + imgName, LoadType.Song));
		
				int loadCount = 0;
				var lastTime = Time.time;
				Debug.Log ("z..LoadTexture2D:" + lastTime);
				while (!www.isDone) {
						if (Time.time - lastTime >= 10) {
								Debug.Log ("z..is out of time");	
								if (loadCount > 0) {
										break;
								} else {
										loadCount++;
										www = new WWW (AssetsDirectory.GetPath (this.path + imgName, LoadType.Song));
										lastTime = Time.time;
								}
						}
						yield return 0;
				}	
				
				if (www.isDone && string.IsNullOrEmpty (www.error)) {
						// Textures are stored under the configured name, not the file actually
						// loaded, so lookups use the config's name.
						song.textures [name] = www.texture;
				} else {
						Debug.Log ("LoadTexture2D=>not exist :" + AssetsDirectory.GetPath (this.path + imgName, LoadType.Song));
						//尝试载入标准图片
						imgName = name.Replace ("@2x", "");
						www = new WWW (AssetsDirectory.GetPath (this.path + imgName, LoadType.Song));
						yield return www;
						if (string.IsNullOrEmpty (www.error)) {
								song.textures [name] = www.texture;
						} else {
							Debug.Log ("LoadTexture2D=>not exist :" + AssetsDirectory.GetPath (this.path + imgName, LoadType.Song));
						}
				}
		}
	
		
}
