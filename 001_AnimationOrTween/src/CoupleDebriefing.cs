/*
 * Shows the end-of-dance result panel. SetScore fills the score labels, picks the title by success
 * and the colors by feel level, toggles the fever rows and plays sound effects. PlayAnimation then
 * slides the visible rows into place one after another, and the reward button resumes normal time
 * before leaving the dance.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CoupleDebriefing : MonoBehaviour
{
	public Color[] foregroundColors;
	public Color[] bkgColors;

	public UISprite feelLvlSprite;
	public UISlider feelLvlSlider;
	public UISprite titleSprite;

	public UILabel danceScore;
	public UILabel feelBonus;
	public UILabel loveBonus;
	public UILabel friendBonus;
	public UILabel totalScore;

	public GameObject titleBkg;
	public GameObject titleLabel;

	public GameObject[] lines;

	public UISprite forgroundSprite;
	public UISprite bkgSprite;
	public UISprite feverLvlSprite;
	public UILabel feverConfigure;
	
	public MusicController musicCtrl;
	
	public void BtnGetRewardOnClick()
	{
		// Restores time scale to 1, so scaled-time waits such as WaitForSeconds and Invoke run
		// again.
		Time.timeScale = 1;

        if(Application.isEditor)
        {
		    Debug.Log("exit dance!");
        }
        else
        {
			MyUIKit.ExitDance ("true");
		}
	}

	public void SetScore(int dance,int feel,int heart,int friend,int total,bool success,int feelLvl,int feelpercentage,bool maxFever,string feverSprteName)
	{
		titleSprite.spriteName = success ? "award_ui_word05@2x" : "award_ui_word06@2x";

		danceScore.text = dance.ToString();
		feelBonus.text = feel.ToString();
		loveBonus.text = heart.ToString();
		friendBonus.text = friend.ToString();

        feverConfigure.text = friend.ToString();
        feverLvlSprite.spriteName = feverSprteName;

		totalScore.text = total.ToString();

		// Percent 0–100 maps to the slider value, e.g. 75 gives 0.75.
		feelLvlSlider.sliderValue = feelpercentage/100.0f;
		feelLvlSprite.spriteName = "friend_word_lv"+feelLvl+"@2x";

		// feelLvl indexes both color arrays, so it must be below their lengths; lines needs at
		// least five entries.
		forgroundSprite.color = foregroundColors[feelLvl];
		bkgSprite.color = bkgColors[feelLvl];

		lines[3].SetActive(maxFever);
		lines[4].SetActive(!maxFever);

        if(maxFever)
        {
			if(musicCtrl != null)
			{
				musicCtrl.PlaySFX("Maxfever");
			}
            // Invoke calls PlayGoodJobSFX by name, so Goodjob follows Maxfever one second later.
            Invoke("PlayGoodJobSFX", 1);
        }
        else
        {
            if(musicCtrl != null)
			{
				musicCtrl.PlaySFX("Goodjob");
			}
        }
	}

    void PlayGoodJobSFX()
    {
        if(musicCtrl != null)
	    {
		    musicCtrl.PlaySFX("Goodjob");
	    }
    }

	public void PlayAnimation()
	{
		StartCoroutine(PlayLinesAnimation());
	}

	public IEnumerator PlayLinesAnimation()
	{
		TweenColor.Begin(titleBkg,1.0f,Color.white);
		TweenColor.Begin(titleLabel,1.0f,Color.white);

		List<GameObject> goes = new List<GameObject>(lines);
		for(int i = 0 ; i < goes.Count ; i++)
		{
			if(goes[i].activeSelf)
			{
				// Target is (20-20i, -65*min(i,3), 0): row 2 moves to (-20,-130,0) and row 4 to
				// (-60,-195,0). Inactive rows are skipped without the half-second wait.
				TweenPosition.Begin(goes[i].gameObject,0.5f,new Vector3(20,Mathf.Clamp(i,0,3)*-65,0)-i*new Vector3(20,0,0));
				
                yield return new WaitForSeconds(0.5f);
			}
		}
	}
}
