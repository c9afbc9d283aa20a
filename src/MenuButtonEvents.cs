/*
 * Drives the main menu: button handlers swap which CanvasGroup panel is visible and clickable,
 * load gameplay scenes behind a loading panel, and keep sound, music and control preferences in
 * PlayerPrefs. Panel swaps go through ChangePanel, and BackButtonEvent later finds the open panel
 * by its alpha. Level loads hide the levels panel, show the loading panel and run a coroutine that
 * holds scene activation for at least two seconds. Update rewrites the control-type label every
 * frame from the stored preference, so ControlTypeButtonEvent only has to flip that preference.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

public class MenuButtonEvents : MonoBehaviour {
	
	public CanvasGroup mainPanel;

	public CanvasGroup levelsPanel;

    public CanvasGroup survivalLevelsPanel;

	public CanvasGroup loadingPanel;

	public CanvasGroup optionsPanel;

    public CanvasGroup multiplayerCanvas;

	public Toggle soundButton;

	public Toggle musicButton;

	public GameObject controlTypeLabel;

    public ObscuredString url_vkGroup = "https://community.example/vk-group";

    public ObscuredString url_fbGroup = "https://community.example/fb-page";

    /// <summary>
    /// When set in the Inspector, Awake overwrites the stored balance with 9999 before any Start
    /// runs, so money labels show the new value.
    /// </summary>
    public ObscuredBool Cheats = false;


    void Awake()
    {
        if(Cheats)
        {
            ObscuredPrefs.SetInt("Money", 9999);
        }
    }
	
	// Use this for initialization
	void  Start ()   
	{
		
		// Both preferences default to 1 (enabled), so on a first launch the toggles keep their
		// scene state.
		if (PlayerPrefs.GetInt("sound_enabled", 1) != 1)
		{
			soundButton.isOn = false;
		}
		
		if (PlayerPrefs.GetInt("music_enabled", 1) != 1)
		{
			musicButton.isOn = false;
		}
		
		// Runs after the toggles are set, so camera music matches the saved choice.
		LoadSoundSettings ();
		
		// WaitForSeconds in the loading coroutines follows time scale, so a zero scale carried in
		// from another scene would stall them.
		Time.timeScale = 1F;
		
		ScreenFade.FadeOut(0.5F);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (PlayerPrefs.GetInt("control_type", 1) == 2)
		{
            controlTypeLabel.GetComponentInChildren<Button>().GetComponentInChildren<Text>().text = I2.Loc.ScriptLocalization.Get("Two Joysticks");
		}
		else if (PlayerPrefs.GetInt("control_type", 1) == 1)
		{
            controlTypeLabel.GetComponentInChildren<Button>().GetComponentInChildren<Text>().text = I2.Loc.ScriptLocalization.Get("Joystick + Touch");
		}

        

	}
	
	void ChangePanel(CanvasGroup oldPanel, CanvasGroup newPanel)
	{
		// Only the new panel takes clicks once the swap starts; the old one stops blocking
		// raycasts before its hide animation ends.
		oldPanel.blocksRaycasts = false;
		newPanel.blocksRaycasts = true;
		
		oldPanel.GetComponent<Animation>().Play("hide_panel");
		newPanel.GetComponent<Animation>().Play("show_panel");
        

        // DontRequireReceiver lets panels without an OnPanelOpened handler open without a Unity
        // error.
        newPanel.SendMessage("OnPanelOpened", SendMessageOptions.DontRequireReceiver);
	}
	
    public void PlayerMpEvent()
    {
        //loading level is starting
        //create loading screen
        levelsPanel.blocksRaycasts = false;
        levelsPanel.alpha = 0;
        loadingPanel.alpha = 1;

        Application.LoadLevel("Multiplayer");

    }

    public void PlaySurvivalEvent()
    {
        //loading level is starting
        //create loading screen
        levelsPanel.blocksRaycasts = false;
        levelsPanel.alpha = 0;
        loadingPanel.alpha = 1;

        Application.LoadLevel("Survival");

    }

	public void PlayButtonEvent()
	{
		ChangePanel (mainPanel, levelsPanel);
	}

	public void OptionsButtonEvent()
	{
		ChangePanel (mainPanel, optionsPanel);
	}

    public void PlaySurvivalMapChooses()
    {
         ChangePanel (mainPanel, survivalLevelsPanel);
    }

    public void OpenMultiplayerpanel()
    {
        ChangePanel(mainPanel, multiplayerCanvas);
    }
	
	public void ExitButtonEvent()
	{
		Application.Quit();
	}
	
    public void LevelButtonEvent(string level)
    {
        Debug.Log ("Leave button");

        //loading level is starting
        //create loading screen
        levelsPanel.blocksRaycasts = false;
        levelsPanel.alpha = 0;
        loadingPanel.alpha = 1;

        StartCoroutine(LoadingLevel(level));

        ScreenFade.FadeOut(0.5F);
    }

    private IEnumerator LoadingLevel(string level)
    {
        AsyncOperation loadOperation = Application.LoadLevelAsync(level);
        // With activation held, Unity stops progress at 0.9 and isDone stays false, so the loop
        // below exits through the 0.9 check, not its condition.
        loadOperation.allowSceneActivation = false;


        // Loading keeps running during this wait, so the loading panel stays up at least two
        // seconds even for a quick load.
        yield return new WaitForSeconds(2F);

        while (!loadOperation.isDone) 
        {
            float loadProgress = loadOperation.progress;

            if (loadProgress >= 0.9F)
                break;

            yield return null;
        }

        loadOperation.allowSceneActivation = true;
    }

    private IEnumerator LoadingLevel(int level)
    {
        // Unlike the string overload, loading only begins after the wait, so the total delay is
        // two seconds plus the load time.
        yield return new WaitForSeconds(2F);
        AsyncOperation loadOperation = Application.LoadLevelAsync(level);
        loadOperation.allowSceneActivation = false;

        while (!loadOperation.isDone) 
        {
            float loadProgress = loadOperation.progress;

            if (loadProgress >= 0.9F)
                break;

            yield return null;
        }

        loadOperation.allowSceneActivation = true;


    }

	public void LevelButtonEvent(int level)
	{
		
		Debug.Log ("Leave button");

        //loading level is starting
        //create loading screen
        levelsPanel.blocksRaycasts = false;
        levelsPanel.alpha = 0;
        loadingPanel.alpha = 1;

        StartCoroutine(LoadingLevel(level));

        ScreenFade.FadeOut(0.5F);
	}
	
	public void BackButtonEvent()
	{
		// The open panel is recognised by alpha exactly 1 and checked in this order; if no listed
		// panel has alpha 1, the call does nothing.
		if (levelsPanel.alpha == 1)
		{
			ChangePanel (levelsPanel, mainPanel);
		}
		else if (optionsPanel.alpha == 1)
		{
			ChangePanel (optionsPanel, mainPanel);
		}

        else if (survivalLevelsPanel.alpha == 1)
        {
            ChangePanel(survivalLevelsPanel, mainPanel);
        }

        else if (multiplayerCanvas.alpha == 1 )
        {
            ChangePanel(multiplayerCanvas, mainPanel);
        }
	}
	
	public void SoundToggleButtonEvent()
	{
		if (soundButton.isOn == true)
		{
			PlayerPrefs.SetInt("sound_enabled", 1);
		}
		else
		{
			PlayerPrefs.SetInt("sound_enabled", 0);
		}
		
		// Save writes the preference to disk at once instead of waiting for the application to
		// quit.
		PlayerPrefs.Save();
	}
	
	public void MusicToggleButtonEvent()
	{
		if (musicButton.isOn == true)
		{
			PlayerPrefs.SetInt("music_enabled", 1);
		}
		else
		{
			PlayerPrefs.SetInt("music_enabled", 0);
		}
		
		PlayerPrefs.Save();
		
		LoadSoundSettings ();
	}
	
	void LoadSoundSettings()
	{
		Camera mainCamera = Camera.main;
		// Music plays from the AudioSource on the camera tagged MainCamera; Play restarts it from
		// the beginning each time the toggle is turned on.
		AudioSource currentAudio = mainCamera.audio;
		
		if (musicButton.isOn)
		{
			currentAudio.Play();
		}
		else
		{
			currentAudio.Stop();
		}
	}
	
	public void ControlTypeButtonEvent(Text label)
	{
		// Flips between 1 and 2, leaving any other stored value as it is; the label argument is
		// not touched because Update refreshes the text on the next frame.
		if (PlayerPrefs.GetInt("control_type", 1) == 1)
		{
			PlayerPrefs.SetInt("control_type", 2);
		}
		else if (PlayerPrefs.GetInt("control_type", 1) == 2)
		{
			PlayerPrefs.SetInt("control_type", 1);
		}
	}
	
	public void OpenSocialVk()
	{
		// An empty URL field disables the link.
		if (url_vkGroup != string.Empty)
		{
            Application.OpenURL(url_vkGroup);
		}
	}

    public void OpenSocialFb()
    {

        if (url_fbGroup != string.Empty)
        {
            Application.OpenURL(url_fbGroup);
        }
    }

    public void Rate()
    {
        RatingPage rating = GameObject.FindObjectOfType<RatingPage>();
        if(rating!=null)
        {
            rating.OpenRatingPage();
        }
    }

    public void Full()
    {
         RatingPage rating = GameObject.FindObjectOfType<RatingPage>();
        if(rating!=null)
        {
            rating.OpenFullVersion();
        }
    }

    public void PrivacyPolice()
    {
        string url = "http://www.eltarel.com/privacypolicy/";
        Application.OpenURL(url);
    }

}
