/*
 * Manages the special props a player brings into a song: it holds the queue of prop names, shows a
 * stacked icon for each prop in use, and runs each prop's on-screen effects. ShowPropSprite takes
 * names off the front of the queue and tags nodes with them. UseProps creates the matching prop
 * object and slides its icon into the next free slot. When a prop's uses run out, it calls back
 * into RemoveProps, which slides that icon out and moves the later icons up. Icons are matched to
 * prop objects by name, so each icon's name must equal its prop class's name.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
public class GameProps
{
    public HiflashProp hiflashProp;
    public PerfectShow perfectShow;
    public LightCurtain lightCurtain;
    public Applause applause;
    public SuperLightCurtain superLightCurtain;
    public GameObject propIconPerfab;
    private List<GameObject> propIcons;
    /// <summary>
    /// Queue of prop names still to hand out. ShowPropSprite always takes index 0 and then removes
    /// that entry.
    /// </summary>
    public List<string> props=new List<string>();
    private Transform propsUsedTr;
    private MusicController musicController;
    public GameProps(string[] s, Transform propsUsedTr, MusicController musicController)
    {
        props.AddRange(s);
        // Null and empty entries are dropped so that the front of the queue is always a real prop
        // name.
        props.RemoveAll(delegate(string prop) {
            if (String.IsNullOrEmpty(prop))
            {
                return true;
            }
            return false;
        });
        propIconPerfab = Resources.Load("Prefabs/General/PropIcon") as GameObject;
        this.propsUsedTr = propsUsedTr;
        this.musicController = musicController;
        if (propsUsedTr.childCount > 0)
        {
            // Unity's Destroy takes effect at the end of the frame, so childCount does not shrink
            // during this loop and every old icon is visited.
            for (int i=0;i<propsUsedTr.childCount;i++)
            {
                UnityEngine.Object.Destroy(propsUsedTr.GetChild(i).gameObject);
            }
        }
        propIcons = new List<GameObject>();
    }
    /// <summary>
    /// Creates the prop object named by s and adds its icon at the bottom of the stack. The icon
    /// starts at the node's world position, or where the prefab puts it if baseNode is null, and
    /// then tweens to its slot. A name that matches no case still gets an icon with the prefab's
    /// sprite and takes a slot.
    /// </summary>
    public void UseProps(BaseNode baseNode, string s)
    {
        GameObject propObj =UnityEngine.Object.Instantiate(propIconPerfab) as GameObject;
        propObj.name = s;
        propObj.transform.parent = propsUsedTr;
        UISprite sprite = propObj.GetComponent<UISprite>();
        if (baseNode != null)
        {
            propObj.transform.position = baseNode.transform.position;
        }
        // Each icon slot sits 100 local units below the one before it. With two icons already
        // shown, Count is 2 and the new icon moves to (0, -200, 0).
        iTween.MoveTo(propObj, iTween.Hash("position", Vector3.zero +Vector3.down*propIcons.Count * 100,"islocal",true));
        switch (s)
        {
            case "HiflashProp":
                hiflashProp = new HiflashProp(this);
                sprite.spriteName = "Fire_Toolkit_high_001";
                propObj.GetComponent<UISpriteAnimation>().namePrefix = "Fire_Toolkit_high_0";
                // The flame effect is attached to every node only on hard songs. RemoveProps
                // removes it under the same condition.
                if (this.musicController.currMusic.songDiff == SongDiff.Diff_Hard)
                {
                    foreach (NormalNode node in musicController.baseNodes)
                    {
                        GameObject newNode = hiflashProp.InstantiateEffect(node.transform);
                        // If climax mode is already on, the new effect starts hidden.
                        if (this.musicController.climaxMode)
                        {
                            newNode.SetActiveRecursively(false);
                        }
                    }
                }
                break;
            case "PerfectShow":
                perfectShow = new PerfectShow(this);
                sprite.spriteName = "Fire_Toolkit_perfect_001";
                propObj.GetComponent<UISpriteAnimation>().namePrefix = "Fire_Toolkit_perfect_0";
                break;
            case "LightCurtain":
                lightCurtain = new LightCurtain(this);
                sprite.spriteName = "Fire_Toolkit_lightshow_001";
                propObj.GetComponent<UISpriteAnimation>().namePrefix = "Fire_Toolkit_lightshow_0";
                break;
            case "Applause":
                applause = new Applause(this);
                sprite.spriteName = "Fire_Toolkit_clap_001";

                propObj.GetComponent<UISpriteAnimation>().namePrefix = "Fire_Toolkit_clap_0";
                break;
            case "SuperLightCurtain":
                superLightCurtain = new SuperLightCurtain(this);
                sprite.spriteName = "Fire_Toolkit_lightshowPlus_0";
                propObj.GetComponent<UISpriteAnimation>().namePrefix = "Fire_Toolkit_lightshowPlus_0";
                break;
        }
        sprite.MakePixelPerfect();
        // The icon's position in this list is its slot index. RemoveProps depends on this when it
        // closes the gap.
        propIcons.Add(propObj);
    }
    /// <summary>
    /// Removes the icon whose name equals the prop's type name and plays its exit. For HiflashProp
    /// on hard songs, it first deletes every node child named "Toolkit_High". If no icon matches,
    /// nothing else changes, apart from the stripped tweens.
    /// </summary>
    public void RemoveProps(BaseProp baseProp)
    {
        if (baseProp.GetType()==typeof(HiflashProp)&&this.musicController.currMusic.songDiff==SongDiff.Diff_Hard)
        {
            foreach(NormalNode node in musicController.baseNodes)
            {
                Transform highNode = node.transform.FindChild("Toolkit_High");
                if (highNode != null)
                {
                    UnityEngine.Object.Destroy(highNode.gameObject);
                }
            }
        }
        for (int i = 0; i < propIcons.Count; i++)
        {
            GameObject obj = propIcons[i];
            // Any tween still running on icons up to and including the match is removed, so the
            // new MoveTo does not fight the old one.
            if (obj.GetComponent<iTween>()!=null)
            {
                UnityEngine.Object.Destroy(obj.GetComponent<iTween>());
            }
            // For these classes, which have no namespace, GetType().ToString() gives the bare
            // class name. That is the name UseProps gave the icon, for example "PerfectShow".
            if (obj.name.Equals(baseProp.GetType().ToString()))
            {
                iTween.MoveTo(obj, iTween.Hash("position", obj.transform.localPosition+Vector3.right*100,"islocal",true,"time",0.5f));
                // Every later icon moves up one slot. If the icon at index 1 of 3 is removed, the
                // icon at index 2 tweens to (0, -100, 0). This matches its index once the removal
                // below is done.
                for (int j = i + 1; j < propIcons.Count;j++ )
                {
                    if (propIcons[j].GetComponent<iTween>() != null)
                    {
                        UnityEngine.Object.Destroy(propIcons[j].GetComponent<iTween>());
                    }
                    iTween.MoveTo(propIcons[j], iTween.Hash("position", Vector3.zero+Vector3.down*(j-1)*100,"islocal",true));
                }
                propIcons.Remove(obj);
                // The one-second delay lets the 0.5 s slide to the right finish before the icon is
                // destroyed.
                UnityEngine.Object.Destroy(obj,1);
                break;
            }
        }
    }
    /// <summary>
    /// Runs RemoveProps for each prop that has been created. The fields stay set afterwards.
    /// </summary>
    public void RemoveAll()
    {
        if (hiflashProp!=null)
        {
            RemoveProps(hiflashProp);
        }
        if (perfectShow!=null)
        {
            RemoveProps(perfectShow);
        }
        if (lightCurtain!=null)
        {
            RemoveProps(lightCurtain);
        }
        if (applause!=null)
        {
            RemoveProps(applause);
        }
        if (superLightCurtain!=null)
        {
            RemoveProps(superLightCurtain);
        }
    }
    /// <summary>
    /// Puts a prop button sprite on a node, choosing it from the name at the front of the queue,
    /// and uses up that name. A null parent returns before anything is touched. An empty queue
    /// returns after the sprite has been reparented and placed, so its sprite name is left as it
    /// was.
    /// </summary>
    public void ShowPropSprite(GameObject parent, GameObject sprite)
    {
        if (parent == null)
        {
            return;
        }
        sprite.transform.parent = parent.transform;
        // The sprite sits 10 units toward the camera from its parent.
        sprite.transform.localPosition = Vector3.back * 10;
        sprite.transform.localScale = Vector3.one;
        UISprite propSprite = sprite.GetComponent<UISprite>();
        string currProp = null;
        if (props != null && props.Count > 0)
        {
            currProp = props[0];
        }
        Debug.Log("show prop sprite for props:" + currProp);
        
        if(String.IsNullOrEmpty(currProp))
        {
            return;
        }
        switch (currProp)
        {
            case "HiflashProp":
                propSprite.spriteName = "main game BTN_Toolkit high_hd";
                break;
            case "PerfectShow":
                propSprite.spriteName = "main game BTN_Toolkit perfect_hd";
                break;
            case "LightCurtain":
                propSprite.spriteName = "main game BTN_Toolkit lightShow_hd";
                break;
            case "Applause":
                Debug.Log("applause sprite is show!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                propSprite.spriteName = "main game BTN_Toolkit clap_hd";
                break;
            case "SuperLightCurtain":
                propSprite.spriteName = "main game BTN_ToolKit lightShowPlus_hd";
                break;
        }
        propSprite.MakePixelPerfect();
        propSprite.name = currProp;
        // The parent must carry a BaseNode. Its prop field records which prop this node will
        // trigger.
        parent.GetComponent<BaseNode>().prop = currProp;
        // Removing the name moves the next one to the front. With a queue of ["Applause",
        // "PerfectShow"], the first call tags Applause and the second tags PerfectShow.
        props.Remove(currProp);
    }
}


public class HiflashProp : BaseProp
{

    public HiflashProp(GameProps gameProps)
        : base(gameProps)
    {
        // Ten is stored as this prop's use limit in the inherited count field.
        count = 10;
    }
    /// <summary>
    /// Builds the looping flame animation shown on a node while HiflashProp is active, and returns
    /// it so that UseProps can hide it during climax mode.
    /// </summary>
    public GameObject InstantiateEffect(Transform parent)
    {
        GameObject effectObj = GameObject.Instantiate(gameProps.propIconPerfab) as GameObject;
        UISprite sprite = effectObj.GetComponent<UISprite>();

        sprite.spriteName = "Toolkit_High_001";
        effectObj.GetComponent<UISpriteAnimation>().namePrefix = "Toolkit_High_0";

        effectObj.GetComponent<UISpriteAnimation>().loop = true;
        effectObj.transform.parent = parent;
        effectObj.transform.localPosition = Vector3.back * 5;
        sprite.MakePixelPerfect();
        sprite.depth = 3;
        // RemoveProps finds and destroys the effect through this exact child name.
        effectObj.name = "Toolkit_High";
        return effectObj;
    }
}
public class LightCurtain : BaseProp
{
    public LightCurtain(GameProps gameProps)
        : base(gameProps)
    {
        count = 3;
    }
    /// <summary>
    /// Spends one use and shows a short flash at vec. Returns true while uses remain, and false
    /// once index has reached count. The use that brings index up to count removes the icon but
    /// still shows its flash. With count 3, calls one to three return true, the third removes the
    /// icon, and the fourth returns false.
    /// </summary>
    public virtual bool UseProp(Vector3 vec, Transform parent)
    {
        if (index < count)
        {
            index++;
            if (index == count)
            {
                gameProps.RemoveProps(this);
            }
            GameObject propObj = GameObject.Instantiate(gameProps.propIconPerfab) as GameObject;
            UISprite sprite = propObj.GetComponent<UISprite>();

            sprite.spriteName = "Toolkit_Light_001";
            propObj.GetComponent<UISpriteAnimation>().namePrefix = "Toolkit_Light_0";
            // The world position is set before the parent. Assigning transform.parent keeps the
            // world position, so the flash stays at vec.
            propObj.transform.position = vec;
            propObj.transform.parent = parent;
            sprite.MakePixelPerfect();
            // Each flash lives for 0.3 seconds.
            GameObject.Destroy(propObj, 0.3f);
            return true;
        }
        return false;
    }
}


public class PerfectShow : BaseProp
{
    public PerfectShow(GameProps gameProps)
        : base(gameProps)
    {
        count = 20;
    }
    /// <summary>
    /// Uses the same spend-one-use rule as LightCurtain.UseProp, but with a limit of 20.
    /// </summary>
    public bool UseProp(Vector3 vec,Transform parent)
    {
        if(index<count)
        {
            index++;
            if(index==count)
            {
                gameProps.RemoveProps(this);
            }
            GameObject propObj = GameObject.Instantiate(gameProps.propIconPerfab) as GameObject;
            UISprite sprite = propObj.GetComponent<UISprite>();
            sprite.spriteName = "Toolkit_perfect_001";
            propObj.GetComponent<UISpriteAnimation>().namePrefix = "Toolkit_perfect_0";
            propObj.transform.position = vec;
            propObj.transform.parent = parent;
            sprite.MakePixelPerfect();
            GameObject.Destroy(propObj, 0.3f);
            return true;
        }
        return false;
    }
}
public class SuperLightCurtain : LightCurtain
{
    public SuperLightCurtain(GameProps gameProps)
        : base(gameProps)
    {
        // The base constructor has already set count to 3; this replaces it with 5.
        count = 5;
    }
    /// <summary>
    /// Uses the same counting as the base method; the only difference is a red tint on the flash.
    /// </summary>
    public override bool UseProp(Vector3 vec, Transform parent)
    {
        if (index < count)
        {
            index++;
            if (index == count)
            {
                // GetType() here is SuperLightCurtain, so this removes the "SuperLightCurtain"
                // icon and not a LightCurtain icon.
                gameProps.RemoveProps(this);
            }
            GameObject propObj = GameObject.Instantiate(gameProps.propIconPerfab) as GameObject;
            UISprite sprite = propObj.GetComponent<UISprite>();
            sprite.spriteName = "Toolkit_Light_001";
            sprite.color = Color.red;
            propObj.GetComponent<UISpriteAnimation>().namePrefix = "Toolkit_Light_0";
            propObj.transform.position = vec;
            propObj.transform.parent = parent;
            sprite.MakePixelPerfect();
            GameObject.Destroy(propObj, 0.3f);
            return true;
        }
        // This point is reached only after all five uses are spent.
        Debug.Log("supper light curtain current count:" + count + " index:" + index);
        return false;
    }
}
