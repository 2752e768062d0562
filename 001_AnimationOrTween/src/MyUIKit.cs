/*
 * Bridges the game and a Java-side object returned by getInstance. Awake fetches that object once
 * and keeps this component alive across scene loads. Static methods send named messages through
 * broadcastUnityMsg or read a string back, and the public instance methods taking one string take
 * data in and set game state. SetSongInfo is the main receiver, unpacking '#'-separated key and
 * value pairs into static fields on LoadManager, MusicController, ScoreProcesser, BaseNode and
 * MoveNode. Outgoing calls are skipped while javaObject is null, with GetSongTxt then returning an
 * empty string; the exception is loadingDone, which creates the bridge itself first.
 */
using UnityEngine;
using System;

public class MyUIKit : MonoBehaviour
{
    /// <summary>
    /// Static so the senders work without a reference to this component; set in Awake, or lazily by
    /// loadingDone.
    /// </summary>
    public static AndroidJavaClass javaClass;
    public static AndroidJavaObject javaObject;
    void Awake()
    {
      // Keeps this object through scene changes, so the receiver methods still have a target after
      // LoadLevel switches scenes.
      DontDestroyOnLoad(this);
        // Because of the null check, a later instance reuses the existing Java object instead of
        // fetching it again.
        if (javaObject == null)
        {
            javaClass = new AndroidJavaClass("com.welsadex.westar.game.model.unity.UnityMsgReceiver");
            javaObject = javaClass.CallStatic<AndroidJavaObject>("getInstance");
        }
    }
    /// <summary>
    /// 拉取歌曲信息
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string GetSongTxt(string path)
    {
        if (javaObject != null)
        {
            return javaObject.Call<string>("broadcastUnityMsgWithReturnString", "GetSongTxt", path);
        }
        else
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// 接收歌曲信息
    /// </summary>
    /// <param name="s"></param>
    public void SetSongInfo(string s)
    {
        // Expects key#value#key#value; for example songName#Intro#songStar#3 sets
        // LoadManager.songName to Intro and LoadManager.songStar to 3.
        string[] infos = s.Split('#');
        // An odd number of parts rejects the whole message, so no field changes; unknown keys in
        // an even list are skipped.
        if (infos.Length % 2 != 0)
        {
            Debug.Log("format error");
            return;
        }
        // Keys are applied in order, so a value that fails to parse throws after the earlier keys
        // have already been set.
        for (int i = 0; i < infos.Length; i+=2)
        {
            switch (infos[i])
            {
                case "songName":
                {
                    LoadManager.songName = infos[i + 1];
                        break;
                    }
                case "sceneName":
                    {
                        LoadManager.sceneName = infos[i + 1];
                        break;
                    }
                case "songStar":
                    {
                        LoadManager.songStar = Convert.ToInt32(infos[i + 1]);
                        break;
                    }
                case "songDiff":
                    {
                        LoadManager.songDiff = (SongDiff)Convert.ToInt32(infos[i + 1]);
                        break;
                    }
                case "charactersInfo":
                    {
                        LoadManager.charactersInfo = infos[i + 1].Split(',');
                        break;
                    }
                case "songAttr":
                    {
                        LoadManager.songAttr = (SongAttr)Convert.ToInt32(infos[i + 1]);
                        break;
                    }
                case "props":
                    {
                        MusicController.props = infos[i + 1].Split(',');
                        break;
                    }
                case "scoreLevels":
                    {
                        // Comma-separated integers, parsed one by one into a new array that
                        // replaces the previous one.
                        int[] array = Array.ConvertAll<string,int>(infos[i + 1].Split(','), s1 => {return int.Parse(s1);});
                        LoadManager.scoreLevels = array;
                        break;
                    }
                case "highScore":
                    {
                        ScoreProcesser.highScore.SafeValue = Convert.ToInt32(infos[i + 1]); 
                        break;
                    }
                case "songAttrValues":
                    {
                        int[] array = Array.ConvertAll<string,int>(infos[i + 1].Split(','), s1 => {return int.Parse(s1);});
                        LoadManager.songAttrValues = array;
                        break;
                    }
                case "mAttrValues":
                    {
                        int[] array = Array.ConvertAll<string,int>(infos[i + 1].Split(','), s1 => {return int.Parse(s1);});
                        LoadManager.mAttrValues = array;
                        break;
                    }
                case "TeachModel":
                    {
                        // The log runs before the assignment, so it prints the value held before
                        // this message.
                        Debug.Log("set teach model:" + LoadManager.teachModel);
                        LoadManager.teachModel = bool.Parse(infos[i + 1]);
                        break;
                    }
                case "charm":
                    {
                        int[] array = Array.ConvertAll<string,int>(infos[i + 1].Split(','), s1 => {return int.Parse(s1);});
                        LoadManager.charm = array;
                        break;
                    }
                case "newPlayerModel":
                    {
                        LoadManager.newPlayerModel = bool.Parse(infos[i + 1]);
                        break;
                    }
                case "errorTime":
                    {
                        // Floats parse with the invariant culture, so the decimal separator is
                        // '.'. The first four values go, in order, to fantastic, perfect, goodfect
                        // and releaseErrorTime, and fewer than four throws after the earlier ones
                        // are set.
                        float[] array = Array.ConvertAll<string,float>(infos[i + 1].Split(','), s1 => {return float.Parse(s1, System.Globalization.CultureInfo.InvariantCulture);});
                        BaseNode.fantastic = array[0];
                        BaseNode.perfect = array[1];
                        BaseNode.goodfect = array[2];
                        MoveNode.releaseErrorTime = array[3];
                        break;
                    }
                case "charmPower":
                    {
                        float[] array = Array.ConvertAll<string,float>(infos[i + 1].Split(','), s1 => {return float.Parse(s1, System.Globalization.CultureInfo.InvariantCulture);});
                        ScoreProcesser.charmPower = array;
                        break;
                    }
            }
        }
    }

    public void SetHeadPath(string path)
    {
        Debug.Log("set head path:" + path);
        // Expects index,path: the first part selects the slot in LoadManager.headPath and only the
        // second part is stored, so 2,face.png fills slot 2.
        LoadManager.headPath[Convert.ToInt32(path.Split(',')[0])] = path.Split(',')[1];
    }
    public void LoadLevel(string scene)
    {
        Debug.Log("willLoadEmpty");
        // The target is stored in NextLevel.nextLevelName and the empty scene loads first;
        // NextLevel's Start then loads the target.
        NextLevel.nextLevelName = scene;
        Application.LoadLevel("empty");
        Debug.Log("Done");
    }

    public void SetBaseURL(string url)
    {
        AssetsDirectory.BaseURL = url;
    }
    /// <summary>
    /// 上传分数
    /// </summary>
    /// <param name="score"></param>
    public static void UploadScore(string score)
    {
        if (javaObject != null)
        {
            javaObject.Call("broadcastUnityMsg", "UploadScore", score);
        }
    }
    /// <summary>
    /// 拉取录音权限
    /// </summary>
    public static void GetAudioPermissions()
    {
        if (javaObject != null)
        {
            javaObject.Call("broadcastUnityMsg", "GetAudioPermissions");
        }
    }
    /// <summary>
    /// 是否显示DanceTest界面
    /// </summary>
    /// <param name="active"></param>
    public void SetDanceTest(string active)
    {
        // Expects true or false in any letter case; anything else throws.
        DanceTest.isActive = bool.Parse(active);
    }
    /// <summary>
    /// 舞蹈过程完成
    /// </summary>
    public static void ExitDance(string isWin)
    {
        if (javaObject != null)
        {
            javaObject.Call("broadcastUnityMsg", "ExitDance", isWin);
        }
    }
    /// <summary>
    /// 发送场景加载完成信息
    /// </summary>
    public static void loadingDone(string scene_name)
    {
        // Unlike the other senders, this one creates the bridge when Awake has not yet run, so it
        // can report a scene load at any time.
        if(javaObject==null)
        {
              javaClass = new AndroidJavaClass("com.welsadex.westar.game.model.unity.UnityMsgReceiver");
                javaObject = javaClass.CallStatic<AndroidJavaObject>("getInstance");
        }
        if (javaObject != null)
        {
            javaObject.Call("broadcastUnityMsg", "loadingDone",scene_name);
        }
    }
    /// <summary>
    /// 分享相关
    /// </summary>
    /// <param name="platform"></param>
    public static void Share(string platform)
    {
        if (javaObject != null)
        {
            javaObject.Call("broadcastUnityMsg", "Share", platform);
        }
    }
}
