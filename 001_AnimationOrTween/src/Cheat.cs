/*
 * Draws an in-game cheat bar with immediate-mode GUI: typing a code or clicking a remembered one
 * goes through Apply, which keeps a three-entry history and dispatches the code with SendMessage
 * to methods on the same GameObject. The quality-level menu appears under the bar only while
 * m_showQualityUI is set, and Start refills the history from player prefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Cheat : Singleton<Cheat>
{
	private string m_cheatCode = string.Empty;
	private bool m_isShown = false;
	private const int HistroyCount = 3;
	/// <summary>
	/// Oldest code is at the front; Apply dequeues it once three codes are held.
	/// </summary>
	private Queue<string> m_history = new Queue<string>();
	
	public bool m_showQualityUI;
	private bool IsCanSendMessage = true;
	private float lastTime = 0f;
	private float waitTime=1.0f;

	void Update(){
		if (IsCanSendMessage==false)
		{
			lastTime += Time.deltaTime;
			// Strictly greater, so the flag comes back only after more than waitTime seconds have
			// accumulated since it was cleared.
			if (lastTime>waitTime)
			{
				IsCanSendMessage=true;
				lastTime=0;
			}
		}
	}

  
	void OnGUI()
	{
		if (m_isShown == false)
		{
			if (GUILayout.Button("Cheat"))
			{
				m_isShown = !m_isShown;
			}
		}
		
		if (m_isShown)
		{
			GUILayout.BeginHorizontal();
			
			m_cheatCode = GUILayout.TextField(m_cheatCode, GUILayout.MinWidth(200));
			if (GUILayout.Button("Enter"))
			{
				Apply();
			}
			
			// Keyboard Return submits only in the editor, in addition to the Enter button.
			if (Application.isEditor && Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Return)
			{
				Apply();
			}
			
			string[] items = m_history.ToArray();
			if (items.Length > 0)
			{
				GUILayout.Label(" | ");
			}
			
			foreach (var item in items)
			{
				if (item == null || item.Length == 0) continue;
				if (GUILayout.Button(item, GUILayout.Width(200)))
				{
					m_cheatCode = item;
					Apply();
				}
			}
			GUILayout.EndHorizontal();
			
			if (m_showQualityUI)
			{
				DrawQualitySettingGUI();
			}
		}
	}
	
	void MoveHistory(int historyIdx)
	{
		var items = m_history.ToArray();
		
		m_cheatCode = items[historyIdx];
	}
	
	void DrawQualitySettingGUI()
	{
		string[] names = QualitySettings.names;
		
		GUILayout.BeginVertical();
		for (int i = 0; i < names.Length; i++)
		{
			if (GUILayout.Button(names[i]))
			{
				// The true argument also applies expensive quality changes; picking a level closes
				// this menu.
				QualitySettings.SetQualityLevel(i, true);
				m_showQualityUI = false;
			}
		}
		GUILayout.EndVertical();
	}

	public void Apply(string code)
	{
		m_cheatCode = code;
		Apply();
	}
	
	void Apply()
	{
		if (!m_history.Contains(m_cheatCode))
		{
			// A code already in history is not queued again, so its position stays the same.
			if (m_history.Count == HistroyCount)
			{
				m_history.Dequeue();
			}
			m_history.Enqueue(m_cheatCode);
		}
		
		string[] commands = m_cheatCode.Split(' ');
		commands[0] = commands[0].ToLower();
		// Only the first word is lowercased and used as the method name, and the whole array,
		// command word included, is the argument: "Give 100 Gold" calls give with
		// {"give","100","Gold"}. DontRequireReceiver makes an unmatched name do nothing.
		base.gameObject.SendMessage(commands[0], commands, SendMessageOptions.DontRequireReceiver);
	}
	
	void Start()
	{
		for(int i = 0; i < HistroyCount; i++)
		{
			// Reads keys CHEAT_HISTROY0 to CHEAT_HISTROY2, skipping missing or empty ones.
			string item = PlayerPrefs.GetString("CHEAT_HISTROY" + i, null);
			if (item == null || item.Length == 0) continue;
			m_history.Enqueue(item);
		}
	}
}
