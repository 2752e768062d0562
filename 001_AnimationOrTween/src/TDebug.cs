/*
 * On-screen debug console. AddMessage queues colored text that stacks up from the bottom of the
 * screen, fades in and out, and expires after messageTime seconds. AddInfo and AddMap feed a
 * draggable window of named values. Messages live in three parallel lists kept in step by index,
 * and RegisterLogHandler routes Unity errors and exceptions into the same console.
 */
using UnityEngine;
using System;
using System.Collections;


public class TDebug : MonoBehaviour
{
	
	//消息队列  
	private ArrayList messages = new ArrayList();
	//显示时间  
	private ArrayList times = new ArrayList();
	//颜色信息  
	private ArrayList colors = new ArrayList();
	//信息  
	private ArrayList infos = new ArrayList();
	//显示信息  
	private Hashtable maps = new Hashtable();
	public float messageTime = 35f;
	public float fadeOutTime;
	//滚动时间  
	public float scrollTime = 0.3f;
	public float fadeTime = 0.5f;
	public Rect ListWinRect = new Rect(400, 0, 200, 200);
	
	private float lastTime;
	
	
	//----------------单件  
	private static TDebug instance = null;
	//静态属性  
	public static TDebug Msg
	{
			// Reuses a TDebug already in the scene or creates a DebugMsg object for one; a
			// destroyed instance tests false and gets replaced.
			get
			{
				if(!instance)
				{
						instance = FindObjectOfType(typeof(TDebug)) as TDebug;
						if(!instance)
						{
							GameObject go = new GameObject();
							go.name = "DebugMsg";
							instance = go.AddComponent(typeof(TDebug))as TDebug;
						}
				}
				//返回单件实例  
				return instance;
		}
	}
	
	void Start()
	{
		// Computed once here, so later edits of messageTime or fadeTime don't move the fade-out
		// point.
		fadeOutTime = messageTime - fadeTime;
		DontDestroyOnLoad (gameObject);
	}
	
	void Update()
	{
		UpdateMessages ();
	}
	
	static int lastHight = 0;
	void OnGUI()
	{	
		GUI.depth = -10000;
		//消息条数  
		int messageLength = messages.Count;

		//effective lines
		int[] usedLines = new int[messageLength];

		//actrual lines to display
		int lines = 0;

		for(int i=0;i<messageLength;i++)
		{
			int pos = 0;
			int count = 1;

			while(true)
			{
				string message = messages[i] as string;
				pos = message.IndexOf('\n', pos);

				if(pos == -1)
				{
					break;
				}

				count ++;
				// to the next postion
				pos ++;
			}
			
			// Each text line is 20 pixels: a message with one newline gets 40.
			int lineHeight = count * 20;
			usedLines[i] = lineHeight;
			lines += lineHeight;
		}

		//消息框高度  
		Rect position = new Rect(2f, Screen.height - 2 - lines + lastTime/scrollTime*(lines - lastHight) - 20f, 600, 20);
		// Without scrolling, the stack's bottom sits 22 pixels above the screen bottom. The scroll
		// term adds lastTime/scrollTime of the height change since the previous OnGUI pass, and
		// because lastHight is updated on every pass, that term lasts only one pass.
		lastHight = lines;
		for(int i = 0 ; i < messageLength ; i++)
		{
			//消息  
			string message = (string)messages[i];
			//显示时间  
			float time = messageTime - ((float)times[i]);
			//颜色  
			Color color = (Color)colors[i];
			// time is seconds since the message was added; with the defaults it fades in over the
			// first 0.5 s (0.25 s gives alpha 0.5) and fades out from 34.5 s to 35 s.
			if(time < fadeTime)
			{
				GUI.color = new Color(color.r, color.g, color.b,time/fadeTime);
			}
			else if(time >= fadeOutTime)
			{
				GUI.color = new Color(color.r, color.g, color.b, 1 - ((time - fadeOutTime)/fadeTime));
			}
			else
			{
				GUI.color = new Color(color.r, color.g, color.b, 1f);  
			}

			position.height = usedLines[i];

			GUI.Label(position, message);
			position.y += usedLines[i];
		}
		// The value window appears only once something has been added through AddInfo or AddMap.
		if(infos.Count != 0 || maps.Count != 0)
		{
			//得到ListWin窗口矩形区域  
			ListWinRect = GUI.Window(6871, ListWinRect, ShowInfoList, "value info");
		}
	}
	//加消息  
	public void AddMessage(string t)
	{
		AddMessage(t, Color.white);
	}
	
	public void AddMessage(string t, Color c)
	{
		messages.Add(t);
		times.Add(messageTime);
		colors.Add(c);
		//设置滚动时间  
		lastTime = scrollTime;
	}
	
	//加输出值信息  
	public void AddInfo(System.Object obj, string name)
	{
		InfoValue iv = new InfoValue(obj, name);
		// Duplicates are judged by InfoValue's equality through ArrayList.Contains.
		if(infos.Contains(iv))
		{
			return;
		}
		infos.Add(iv);
	}
	
	public void AddMap(string name, System.Object value)
	{
		// Adds the key or overwrites it, so each name shows only its latest value.
		maps[name] = value;
	}
	
	// update messages,delete what has been displayed.  
	void UpdateMessages()
	{
		float time = Time.deltaTime;
		for(int i = 0 ; i < times.Count ; ++i)
		{
			times[i] = (float)times[i] - time;
		}
		// Only the front is checked; with an unchanged messageTime every entry loses the same time
		// each frame, so entries expire in insertion order.
		while(times.Count > 0 && (float)(times[0]) < 0)
		{
			times.RemoveAt(0);
			messages.RemoveAt(0);
			colors.RemoveAt(0);
		}
		lastTime -= time;
		if(lastTime < 0) lastTime = 0;
	}
	
	//显示信息窗口 WindowFunction 函数执行时的信息窗口  
	void ShowInfoList(int id)
	{
		GUI.color = new Color(0, 0, 0, 1);
		//显示info的内容和名字  
		foreach(InfoValue iv in infos)
		{
			//以Label实现显示   
			GUILayout.Label(iv.name + ":  " + iv.Get());
		}
		//显示附加信息，hashtakle  
		foreach(DictionaryEntry de in maps)
		{
			GUILayout.Label((de.Key) + ":  " + de.Value);
		}
		//窗口放入  
		GUI.DragWindow();
	}
	
	public void RegisterLogHandler()
	{
		Application.RegisterLogCallback (new Application.LogCallback(HandleLog));
	}

	void HandleLog(string logString, string stackTrace, LogType type)
	{
		string exception = " exception:"+logString+"\n"+stackTrace+";";
		// Shows only errors and exceptions, in red, through the shared Msg instance, and also
		// passes them to UIKitAdapter.
		if (type == LogType.Exception || type == LogType.Error)
		{
			TDebug.Msg.AddMessage(exception,Color.red);
			UIKitAdapter.AddDebugMsg(exception);
		}
	}
}
