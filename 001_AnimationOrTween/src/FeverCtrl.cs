/*
 * Drives the shared fever display. SetFever turns a 1-based level into a prefab index from 0 to 6.
 * Whenever that index changes, it swaps the spawned Fever prefab under feverParent, flashes both
 * sliders and plays a sound, then passes the raw level and values to both sliders. SetZero trims
 * both bars to their level boundary and locks out further SetFever calls until lockFever is
 * cleared.
 */
using UnityEngine;

public class FeverCtrl : MonoBehaviour
{
    public GameObject feverParent;

	public FeverSlider mainSlider;
	public FeverSlider opponentSlider;

	private int m_curFever = 0;

	private GameObject m_lastFeverObj;
	
	public MusicController musicCtrl;

	private bool m_lock= false;
	public bool lockFever
	{
		get
		{
			return m_lock;
		}
		set
		{
			m_lock = value;
		}
	}

	public int curFever
	{
		set
		{
			m_curFever = value;
		}
		get
		{
			return m_curFever;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		mainSlider.SetValue(0, 0);
		opponentSlider.SetValue(0, 0);
	}
	
	public void SetZero()
	{
		mainSlider.SetZero();
		opponentSlider.SetZero();
		lockFever = true;
	}

	public void SetFever(int level,int value , int opponentValue)
	{
        if(m_lock)
        {
            return;
        }

		// Level 3 gives index 2 and loads Fever2; levels 0 and 1 both give 0, equal to the initial
		// m_curFever, so they spawn nothing at first.
		int lv = Mathf.Clamp(level - 1, 0, 6);
		if(m_curFever != lv)
        {
            Destroy(m_lastFeverObj);

            Object obj = Resources.Load("Prefabs/CoupleGame/Fever"+lv);
			GameObject feverObj = Instantiate(obj) as GameObject;
            feverObj.name = "fever";
			feverObj.transform.parent = feverParent.transform;
			feverObj.transform.localPosition = Vector3.zero;
			feverObj.transform.localEulerAngles = Vector3.zero;
			feverObj.transform.localScale = Vector3.one;
			feverObj.SetActive(true);

			FeverLv feverlv = feverObj.GetComponent<FeverLv>();
			feverlv.PlayActiveEffect();

			m_lastFeverObj = feverObj;
			m_curFever = lv;

            mainSlider.StartCoroutine("PlayBkgHighlightEffect");
            opponentSlider.StartCoroutine("PlayBkgHighlightEffect");

			if(lv == 6)
			{
				if(musicCtrl != null)
				{
					musicCtrl.PlaySFX("Maxfever");
				}
			}
			else
			{
				if(musicCtrl != null)
				{
					musicCtrl.PlaySFX("Feverup");
				}
			}
		}

		mainSlider.SetValue(level, value);
		opponentSlider.SetValue(level, opponentValue);
	}
}
