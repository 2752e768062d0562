/*
 * Maps points from a 512 by 384 coordinate space to world positions through
 * UICamera.currentCamera. The scale is Screen.height / 384 in landscape and Screen.width / 512
 * otherwise; the list and array overloads convert their elements in place.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyUtil  {

    /// <summary>
    /// Nothing is centred here: x and y are only scaled, so (0,0) lands at the screen's
    /// bottom-left.
    /// </summary>
    public static Vector3 OsuTransformNguiV3(int x, int y, int z = 0)
    {
        var scale = 0.0f;
        if (Screen.width - Screen.height > 0)
        {
            scale = Screen.height / 384.0f;
        }
        else
        {
            scale = Screen.width / 512.0f;
        }
        var v = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(x * scale, y * scale, z));
        return v;
    }

    /// <summary>
    /// Centres on (256, 188): on a 1920x1080 screen the scale is 2.8125, and that point maps to
    /// screen (960, 540).
    /// </summary>
    public static Vector3 OsuTransformNguiV3(Vector3 vector3Orig)
    {
        var scale = 0.0f;
        if (Screen.width - Screen.height > 0)
        {
            scale = Screen.height / 384.0f;
        }
        else
        {
            scale = Screen.width / 512.0f;
        }
        var v = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + (vector3Orig.x - 256) * scale, Screen.height / 2 + (384.0f - vector3Orig.y - 196) * scale, vector3Orig.z));
        return v;
    }



    /// <summary>
    /// Overwrites the list's own elements and returns the same list; a null list returns null.
    /// </summary>
    public static List<Vector3> OsuTransformNguiV3(List<Vector3> vector3Orig)
    {
        if (vector3Orig == null)
        {
            return null;
        }   
        for (int i = 0; i < vector3Orig.Count; i++)
        {
            vector3Orig[i] = OsuTransformNguiV3(vector3Orig[i]);
        }
        return vector3Orig;
    }

    public static Vector3[] OsuTransformNguiV3(Vector3[] vector3Orig)
    {
        if (vector3Orig == null)
        {
            return null;
        }
        for (int i = 0; i < vector3Orig.Length; i++)
        {
            vector3Orig[i] = OsuTransformNguiV3(vector3Orig[i]);
        }
        return vector3Orig;
    }



    /// <summary>
    /// True only when min &lt; t &lt;= max, so a t equal to min fails.
    /// </summary>
    public static bool BetweenFloat(float t, float min, float max)
    {
        if (t > min && t <= max )
        {
            return true;
        }
        return false;
    }

}
