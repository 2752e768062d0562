using UnityEngine;
using System.Collections;

/// <summary>
/// Result panel after a song, the script of the prefabs Prefabs/General/UIScorePanel and
/// UIScorePanelNoAttr. MusicController.ShowScorePanel gives it the scores, the song's title image
/// and the grade, then shows it. Each label array is filled in the order of the values given; a
/// prefab without some of the labels leaves those arrays shorter or empty.
/// </summary>
public class UIScorePanel : MonoBehaviour {

	// technique score, fantastic, perfect, good, miss, max combo
	public UILabel[] technicLabels = new UILabel[0];
	// attribute score, sing, dance, show
	public UILabel[] attributeLabels = new UILabel[0];
	// sing, dance and show notes clicked
	public UILabel[] clickLabels = new UILabel[0];
	// score won by sing, dance and show notes
	public UILabel[] attributeScoreLabels = new UILabel[0];
	// sing, dance, show: only the song's preferred attribute is marked
	public UISprite[] preferMarks = new UISprite[0];
	// charm of the right, middle and left dancers, total charm
	public UILabel[] charmLabels = new UILabel[0];

	public UITexture titleTexture;
	public UISprite scoreLevelSprite;
	public UISlider scoreProgressSlider;

	// heads of the dancers, in the order of LoadManager.headPath
	public UITexture[] headTextures = new UITexture[0];

	// tweens that bring the panel in
	public UITweener[] showTweens = new UITweener[0];

	/// <summary>
	/// Loads the dancers' heads from LoadManager.headPath (the native app sets the paths).
	/// </summary>
	public void LoadHeads()
	{
		for (int i = 0; i < headTextures.Length; i++) {
			StartCoroutine(LoadHead(LoadManager.headPath[i], headTextures[i]));
		}
	}

	IEnumerator LoadHead(string url, UITexture texture)
	{
		WWW www = new WWW(url);
		Debug.Log("load head path:" + url);
		yield return www;
		if (www.error != null)
		{
			Debug.Log("www.error:" + www.error);
			yield break;
		}
		texture.mainTexture = www.texture;
	}

	public void SetTechnicInfo(int techScore, int fantastic, int perfect, int good, int miss, int maxCombo)
	{
		SetLabels(technicLabels, techScore, fantastic, perfect, good, miss, maxCombo);
	}

	public void SetAttributeInfo(int totalAttr, int sing, int dance, int show, int clickSings, int clickDances, int clickShows,
		int attrSing, int attrDance, int attrShow, SongAttr prefer, int charmRight, int charmMiddle, int charmLeft, int totalCharm)
	{
		SetLabels(attributeLabels, totalAttr, sing, dance, show);
		SetLabels(clickLabels, clickSings, clickDances, clickShows);
		SetLabels(attributeScoreLabels, attrSing, attrDance, attrShow);
		for (int i = 0; i < preferMarks.Length; i++) {
			preferMarks[i].enabled = i == (int)prefer;
		}
		SetLabels(charmLabels, charmRight, charmMiddle, charmLeft, totalCharm);
	}

	public void SetTitleImage(Texture texture)
	{
		titleTexture.mainTexture = texture;
	}

	/// <summary>
	/// The grade's sprite (e.g. GameScore_assess_A1@2x) and the progress within the grade.
	/// </summary>
	public void SetScoreProgress(ScoreLevel scoreLevel, float levelProgress)
	{
		scoreLevelSprite.spriteName = "GameScore_assess_" + scoreLevel.ToString().Replace("Level_", string.Empty) + "1@2x";
		scoreLevelSprite.MakePixelPerfect();
		scoreProgressSlider.sliderValue = levelProgress;
	}

	public void ShowScorePanel()
	{
		foreach (UITweener tween in showTweens) {
			tween.Reset();
			tween.Play(true);
		}
	}

	void SetLabels(UILabel[] labels, params int[] values)
	{
		for (int i = 0; i < labels.Length; i++) {
			labels[i].text = string.Empty + values[i];
		}
	}
}
