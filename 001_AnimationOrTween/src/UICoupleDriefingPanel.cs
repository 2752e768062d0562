/*
 * Holds the results of a couple dance round, along with the labels and sprites that show them.
 * SetWaitingState switches between waiting marks and score figures. When not waiting,
 * BtnNextPageOnClick replaces every child of the panel with a CoupleDebriefing2 prefab loaded from
 * Resources and hands it the stored result fields. SetMainCharmScoreLevel and
 * SetOpponentCharmScoreLevel map a ScoreLevel to a grade sprite for either side.
 */
using UnityEngine;

public class UICoupleDriefingPanel : MonoBehaviour {
    /// <summary>
    /// These result values are set from outside and passed unchanged to CoupleDebriefing.SetScore
    /// when the next page is built.
    /// </summary>
    public int heartBonus;
    public int feelBonus;
    public int feelLvl;
    public int feelPercentage;
    public bool danceSuccess;
    public int danceScore;
    public int heartBonusPercentage;
    public bool isMaxFever;
    public int totalHeart;

    public UILabel totoalScore;
    public UILabel opponentScore;
    public UILabel opponentCharm;
    public UISprite opponentCharValue;
    public UISprite opponentLeaveValue;
    public UILabel mainCharScore;
    public UILabel mainCharCharm;
    public UISprite mainCharValue;
    public UISprite mainCharLeaveValue;
	public UIAnchor[] anchors;
	public GameObject[] waitingMarks;
	public GameObject[] scoreFigures;
	public string feverSprteName;
	public UISprite feverSprite;
	/// <summary>
	/// Hidden from the inspector, so it has to be assigned in code; it becomes the next page's
	/// musicCtrl.
	/// </summary>
	[HideInInspector]
	public MusicController parent;
	
	/// <summary>
	/// Mirrors the last SetWaitingState value; while it is true, the next-page button does nothing.
	/// </summary>
	private bool m_waitingState;
	private CoupleDebriefing m_debriefing2;

	public void SetWaitingState(bool value) {
		// Null entries in either array are skipped; the two groups are always set to opposite
		// visibility.
		foreach (GameObject mark in waitingMarks) {
			if (mark != null) {
				mark.SetActive(value);
			}
		}
		
		foreach (GameObject score in scoreFigures) {
			if (score != null) {
				score.SetActive(!value);
			}
		}
		
		m_waitingState = value;
	}
	
	public void SetCamera(Camera camera) {
		foreach (UIAnchor anchor in anchors) {
			anchor.uiCamera = camera;
		}
	}
	
    public void BtnPhotoShareOnClick() {
        Debug.Log("Btn Photo Share On Click!");
    }

    public void BtnNextPageOnClick() {
		if (m_waitingState == false) {
	        // Destroy takes effect at the end of the frame, so childCount and the indices stay
	        // stable while this loop runs and every child is removed.
	        for (int i = 0; i < this.transform.childCount; i++) {
	            GameObject.Destroy(this.transform.GetChild(i).gameObject);
	        }
	
	        GameObject obj = (GameObject)Resources.Load("Prefabs/General/CoupleDebriefing2");
	        GameObject tmp = (GameObject)GameObject.Instantiate(obj);
	        // Parented under this panel, then reset to unit scale and zero local position so it
	        // sits at the panel's origin.
	        tmp.transform.parent = this.transform;
	        tmp.transform.localScale = Vector3.one;
	        tmp.transform.localPosition = Vector3.zero;
	        
	        this.m_debriefing2 = tmp.GetComponent<CoupleDebriefing>();
	        this.m_debriefing2.PlayAnimation();
			this.m_debriefing2.musicCtrl = parent;
	        this.m_debriefing2.SetScore(this.danceScore, 
				this.feelBonus, this.heartBonus, this.heartBonusPercentage, this.totalHeart, this.danceSuccess, 
				this.feelLvl, this.feelPercentage, this.isMaxFever, this.feverSprteName);
		}
    }

    public void SetMainCharmScoreLevel(ScoreLevel scoreLevel) {
        SetScoreLevel(scoreLevel, this.mainCharValue, this.mainCharLeaveValue);
    }

    public void SetOpponentCharmScoreLevel(ScoreLevel scoreLevel) {
        SetScoreLevel(scoreLevel, this.opponentCharValue, this.opponentLeaveValue);
    }

    private void SetScoreLevel(ScoreLevel scoreLevel, UISprite uispriteLevelSim, UISprite uispriteLevelSimLevel) {
        Debug.Log("set score level:" + scoreLevel, uispriteLevelSim.gameObject);
        // The alternate sprite starts hidden, and only Level_Undefine shows it while hiding the
        // grade sprite; Level_B, for example, sets GameScore_assess_B1@2x, and any unlisted value
        // leaves the grade sprite as it was.
        uispriteLevelSimLevel.enabled = false;
        if (scoreLevel == ScoreLevel.Level_D) {
            uispriteLevelSim.spriteName = "GameScore_assess_D1@2x";
        }
        else if (scoreLevel == ScoreLevel.Level_C) {
            uispriteLevelSim.spriteName = "GameScore_assess_C1@2x";
        }
        else if (scoreLevel == ScoreLevel.Level_B) {
            uispriteLevelSim.spriteName = "GameScore_assess_B1@2x";
        }
        else if (scoreLevel == ScoreLevel.Level_A) {
            uispriteLevelSim.spriteName = "GameScore_assess_A1@2x";
        }
        else if (scoreLevel == ScoreLevel.Level_S) {
            uispriteLevelSim.spriteName = "GameScore_assess_S1@2x";
        }
        else if (scoreLevel == ScoreLevel.Level_Undefine) {
            uispriteLevelSim.enabled = false;
            uispriteLevelSimLevel.enabled = true;
        }
    }
}
