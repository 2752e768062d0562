/*
 * Builds load locations for songs, stage bundles and other asset bundles. GetPath uses BaseURL as
 * the prefix when it is set, and otherwise picks a per-platform local path from the private
 * properties. isExists strips the scheme from such a location and asks the file system whether the
 * file is there.
 */
using System.IO;
using UnityEngine;


/// <summary>
/// Chooses which folder GetPath resolves a file name into.
/// </summary>
public enum LoadType
{
    States,

    Song,

    Assetbundles
}

public class AssetsDirectory
{
    /// <summary>
    /// A non-empty value selects the BaseURL branch in GetPath; it is read with Equals, so it must
    /// not be null.
    /// </summary>
    public static string BaseURL = string.Empty;


    private const string RESOLUTION_ADDRESSABLE_BUNDLE2 = "assetbundles2";
    private static string SongsPath
    {
        get { return ((Application.platform == RuntimePlatform.Android)?Application.streamingAssetsPath + "/Song2/":"file://" + Application.streamingAssetsPath + "/Song/"); }
    }

    /// <summary>
    /// Editors read the project's StreamingAssets folder, iOS the player's Raw folder, Android the
    /// assetbundles2 folder, and other platforms Assetbundles under streaming assets.
    /// </summary>
    private static string AssetsStreamingAssetbundles
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.WindowsEditor:
                    return "file://" + Application.dataPath + "/StreamingAssets/Assetbundles/";
                case RuntimePlatform.IPhonePlayer:
                    return "file://" + Application.dataPath + "/Raw/assetbundles/";
                case RuntimePlatform.Android:
                    return Application.streamingAssetsPath + "/" + RESOLUTION_ADDRESSABLE_BUNDLE2 + "/";
                default:
                    return Application.streamingAssetsPath + "/Assetbundles/";
            }
        }
    }

    /// <summary>
    /// Same platform split as the bundle path, with a stage subfolder added.
    /// </summary>
    private static string StatesBase
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.WindowsEditor:
                    return "file://" + Application.dataPath + "/StreamingAssets/Assetbundles/Stage/";
                case RuntimePlatform.IPhonePlayer:
                    return "file://" + Application.dataPath + "/Raw/assetbundles/stage/";
                case RuntimePlatform.Android:
                    return Application.streamingAssetsPath + "/" + RESOLUTION_ADDRESSABLE_BUNDLE2 + "/stage/";
                default:
                    return Application.streamingAssetsPath + "/Assetbundles/Stage/";
            }
        }
    }

    public static bool isExists (string path)
    {
        string p = string.Empty;
        switch (Application.platform)
        { 
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.IPhonePlayer:
                p = path.Replace("file://", string.Empty);
                break;
            case RuntimePlatform.Android:
                 p = path.Replace("jar:file://", string.Empty);              
                 break;
            default:
                 p = path.Replace("file://", string.Empty);
                 break;
        }

        return File.Exists(p);
    }
    
    /// <summary>
    /// Example: with BaseURL empty on Android, file x as Song yields streamingAssetsPath +
    /// /Song2/x; with BaseURL B it yields B/Songs2/x on any platform. A loadType outside the three
    /// cases returns the empty string.
    /// </summary>
    public static string GetPath(string fileName, LoadType loadType)
    {
        string assetPath = string.Empty;
        switch (loadType)
        {
            case LoadType.Song:
                if (!BaseURL.Equals(string.Empty))
                {
                    assetPath = BaseURL + "/Songs2/" + fileName;
                    return assetPath;
                }
                assetPath = SongsPath + fileName;
                break;
            case LoadType.States:
                if (!BaseURL.Equals(string.Empty))
                {
                    assetPath = BaseURL + "/assetbundles2/stage/" + fileName;
                    return assetPath;
                }
                assetPath = StatesBase + fileName;
                break;
            case LoadType.Assetbundles:
                if (!BaseURL.Equals(string.Empty))
                {
                    assetPath = BaseURL + "/assetbundles2/" + fileName;
                    return assetPath;
                }
                assetPath = AssetsStreamingAssetbundles + fileName;
                break;
        }

        return assetPath;
    }
}
