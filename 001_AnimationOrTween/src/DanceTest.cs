/*
 * Debug panel for song, scene, difficulty, attribute, autoplay and speed. Awake copies the current
 * LoadManager settings into the controls and hides them, and the control callbacks write changes
 * back to LoadManager. OnPanelVisibile shows or hides all controls together, and the static
 * isActive flag is raised on platforms other than iPhone and Android.
 */
using UnityEngine;

public class DanceTest : MonoBehaviour
{
	public static bool isActive = false;

	public UIPopupList popupListDiff;
	public UIPopupList popupListSong;
	public UIPopupList popupListScene;
	public UIPopupList popupListAttr;

	public UICheckbox checkBox;

	public UISlider sliderSpeedRate;
	public UISlider sliderMusic;

	public GameObject btnSwitchSong;

	public UILabel labelSpeedRate;

	public UIMainGameInfo mainGameInfo;

	public bool isVisibile = false;

	public bool autoPlay = false;
	public float musicProgress = 0.0f;
	public SongDiff songDiff = SongDiff.Diff_Easy;
	public SongAttr songAttr = SongAttr.SongAttr_Sing;
	public float speedRate;

	public bool refresh = false;

	public string sceneName = "DancingStageJConcert";
	public string songName = "song_8";

	void Awake()
	{
		if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
		{
			isActive = true;
		}
		
		isVisibile = false;
		// Controls start hidden; sliderMusic is then disabled until Update sees nonzero song
		// progress.
		SetActive(isVisibile);
		sliderMusic.enabled = false;

		popupListSong.selection = LoadManager.songName;
		popupListScene.selection = LoadManager.sceneName;
		// An enum value without a case leaves the popup's selection unchanged.
		switch(LoadManager.songDiff)
		{
		case SongDiff.Diff_Easy:
			popupListDiff.selection = "easy";
			break;
		case SongDiff.Diff_Normal:
			popupListDiff.selection = "normal";
			break;
		case SongDiff.Diff_Hard:
			popupListDiff.selection = "hard";
			break;
		}
		switch(LoadManager.songAttr)
		{
		case SongAttr.SongAttr_Sing:
			popupListAttr.selection = "sing";
			break;
		case SongAttr.SongAttr_Dance:
			popupListAttr.selection = "dance";
			break;
		case SongAttr.SongAttr_Show:
			popupListAttr.selection = "show";
			break;
		}

		checkBox.startsChecked = LoadManager.isAutoPlay;
		// Slider value is speedRate minus 0.5, e.g. speedRate 1.0 shows as 0.5; OnSliderChange
		// applies the inverse.
		sliderSpeedRate.sliderValue = LoadManager.speedRate - 0.5f;
		labelSpeedRate.text = LoadManager.speedRate.ToString();
	}

	void Update()
	{
		// Exact comparison with 0: the music slider is disabled only while the progress bar reads
		// exactly zero.
		if(mainGameInfo.sliderSongProgressBar.sliderValue != 0.0f)
		{
			sliderMusic.enabled = true;
		}
		else if(sliderMusic.enabled)
		{
			sliderMusic.enabled = false;
		}
	}

	public void OnPanelVisibile()
	{
		isVisibile = !isVisibile;
		SetActive(isVisibile);	
	}

	public void SetActive(bool isEnable)
	{
		NGUITools.SetActive(popupListDiff.gameObject,isEnable);
		NGUITools.SetActive(popupListSong.gameObject,isEnable);
		NGUITools.SetActive(popupListAttr.gameObject,isEnable);
		NGUITools.SetActive(popupListScene.gameObject,isEnable);
		NGUITools.SetActive(checkBox.gameObject,isEnable);
		NGUITools.SetActive(sliderSpeedRate.gameObject,isEnable);
		NGUITools.SetActive(sliderMusic.gameObject,isEnable);

		NGUITools.SetActive(btnSwitchSong.gameObject, isEnable);
	}

	void OnActivate(bool isActive)
	{
		// Writes the received checked state straight to LoadManager.isAutoPlay.
		LoadManager.isAutoPlay = isActive;
	}

	void OnSliderChange(float val)
	{
		// Example: slider value 0.25 gives speedRate 0.75, which the label then shows.
		LoadManager.speedRate = val + 0.5f;
		labelSpeedRate.text = LoadManager.speedRate.ToString();
	}

	void OnPressMusicProgress()
	{
	}

	void OnReleaseMusicProgress()
	{
	}
}
