/*
 * Generic one-per-type MonoBehaviour. The first access creates the instance under a GameMain root
 * that persists across scene loads. Awake destroys any later copy, and makes the first one's root
 * persistent before calling Init.
 */
using UnityEngine;
using System;

public abstract class Singleton<T> : MonoBehaviour where T : Component
{
    protected static T m_sInstance;
    
	static Singleton()
	{
	}
	
    public static T GetInstance()
    {
        if (m_sInstance == null)
        {
            CreateSingleton();
        }
        
        return m_sInstance;
    }
    
    public static bool HasInstance()
    {
        return (m_sInstance != null);
    }
    
    public static T instance
    {
        get
        {
            return GetInstance();
        }
    }
    
    protected static void CreateSingleton()
    {
		var parent = GameObject.Find("GameMain");
		if (parent == null)
		{
			parent = new GameObject("GameMain");
			DontDestroyOnLoad(parent);
		}
		var gameObject = new GameObject(typeof(T).ToString());
		gameObject.transform.parent = parent.transform;
		m_sInstance = gameObject.AddComponent<T>();
    }
    
    protected virtual void Awake()
    {        
        if (m_sInstance != null)
        {
            if (this != m_sInstance)
            {
                // Destroys the duplicate's whole GameObject, not just this component.
                Destroy(gameObject);
            }

			return;
        }
        
        try
        {
			m_sInstance = this as T;
        }
        catch(Exception e)
        {
			Debug.LogError(e.ToString());
			Destroy(gameObject);
			return;
        }
        
		// Marks the top-level object persistent, so the whole hierarchy holding this component
		// survives scene loads.
		DontDestroyOnLoad(transform.root.gameObject);
        Init();
    }
    
    protected virtual void Init()
    {
    }
}
