/*
 * Handles in-level dialogs and scene changes: story and instruction panels, pause and resume, win
 * and lose screens, and restart, menu or next-level loads. GameOverUI shows the result dialog,
 * plays its sound, unlocks the next level on a win, and disables every source in stopAudios. A
 * second later it logs the result and shows an ad unless RemoveAds is set. Scene loads run through
 * Loading, and Update shows their progress on the loading slider.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager1 : MonoBehaviour {

	public Transform LoadingDailog,pauseDailog,gameLoseDailog,gameWinDailog,instructionDailog;
	public Slider loadingSlider;
	[HideInInspector]
	public AsyncOperation asyncLevelLoad;
	AudioSource myAudio;
	public Button nextButton;

	public AudioClip gameWin,gameLose;
	public AudioSource[] stopAudios;
    public GameObject initialStory1,initialStory2;

	// Use this for initialization
	void Start () {
	
		myAudio = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
	
		
		
		try
		{
			
			
			if(asyncLevelLoad !=null)
			{
				
				
				
				loadingSlider.value =Mathf.Clamp(asyncLevelLoad.progress,0,1);
				
			}
			
		}
		catch (System.NullReferenceException) {
			Debug.Log("Async not loaded!");
		}
		
	}
	void PlayButtonSound()
	{
		myAudio.Play ();
	}
	public void InstructionOk()
	{
		PlayButtonSound ();

        instructionDailog.gameObject.SetActive(false);
        if (PlayerPrefs.GetInt("CurrentLevel") == 1)
        {

        }
    }

    public void Story1Ok()
    {
        PlayButtonSound();
        initialStory1.SetActive(false);
        initialStory2.SetActive(true);


    }
    public void Story2Ok()
    {
        PlayButtonSound();
        initialStory2.SetActive(false);


    }
    public void HelpOk()
    {
        PlayButtonSound();
    }

    


	public void GameOverUI(string status)
	{
		if (status == "win") {
			
			
			gameWinDailog.gameObject.SetActive (true);
			UnlockNextLevel ();
			myAudio.PlayOneShot (gameWin);
            Invoke("WinDelay", 1f);
			
		} 
		else 
		{
			
			gameLoseDailog.gameObject.SetActive (true);
			myAudio.PlayOneShot (gameLose);
            Invoke("LoseDelay", 1f);
			
		}
		
		
		foreach (AudioSource audio in stopAudios) {
			
			audio.enabled=false;
			
			
			
		}
	}

    void WinDelay()
    {
       
        ConsoliAds.Instance.LogScreen("Level" + PlayerPrefs.GetInt("CurrentLevel") + " Win");

        if (PlayerPrefs.GetInt("RemoveAds") == 0)
        {
            ConsoliAds.Instance.ShowInterstitial(3);
        }
    }
    void LoseDelay()
    {
        
        ConsoliAds.Instance.LogScreen("Level" + PlayerPrefs.GetInt("CurrentLevel") + " Lose");

        if (PlayerPrefs.GetInt("RemoveAds") == 0)
        {
            ConsoliAds.Instance.ShowInterstitial(4);
        }
    }


	public void UnlockNextLevel()
	{
		
		// Levels below 8 unlock the next one only when the played level is the highest unlocked,
		// so replaying an earlier level unlocks nothing; at level 8 or above the next button is
		// hidden instead.
		if (PlayerPrefs.GetInt ("CurrentLevel") < 8)
		{
			if (PlayerPrefs.GetInt ("UnlockLevels") == PlayerPrefs.GetInt ("CurrentLevel")) 
			{
				PlayerPrefs.SetInt ("UnlockLevels", PlayerPrefs.GetInt ("UnlockLevels")+1);
			}
		}
		else
			nextButton.gameObject.SetActive(false);
		
		
		
	}
	
	public void PauseGame()
	{
		
		if (PlayerPrefs.GetInt ("RemoveAds") == 0) {
			
			
			ConsoliAds.Instance.ShowInterstitial(2);
			
			
		}
		PlayButtonSound ();
		
		
		
		// A time scale of zero freezes physics and scaled timing, including Invoke calls and the
		// level Timer, until ResumeGame restores it.
		Time.timeScale = 0;
		foreach (AudioSource audio in stopAudios) {
			
			audio.enabled=false;
			
		}

		// The current vehicle's audio is reached through GameManager and muted separately here,
		// then re-enabled in ResumeGame.
		GameManager.instance.currentVehicle.GetComponent<AudioSource>().enabled=false;
		
		pauseDailog.gameObject.SetActive (true);
	}
	
	
	public void ResumeGame()
	{
		
		PlayButtonSound ();
		Time.timeScale = 1;
		foreach (AudioSource audio in stopAudios) {
			
			audio.enabled=true;
			
		}
		GameManager.instance.currentVehicle.GetComponent<AudioSource>().enabled=true;
		pauseDailog.gameObject.SetActive (false);
	}
	public void RestartGame()
	{
		
		PlayButtonSound ();
		
		// Time scale carries across scenes, so it is reset before loading to keep the reloaded
		// level from starting frozen after a pause.
		Time.timeScale = 1;
		pauseDailog.gameObject.SetActive (false);
		LoadingDailog.gameObject.SetActive(true);
		StartCoroutine (Loading ("GamePlay"));
		
	}
	
	public void MainMenu()
	{
		
		PlayButtonSound ();
		
		Time.timeScale = 1;
		
		pauseDailog.gameObject.SetActive (false);
		
		LoadingDailog.gameObject.SetActive(true);
		
		StartCoroutine (Loading ("Main"));
	}
	
	
	public void NextLevel()
	{
		
		PlayButtonSound ();
		
		Time.timeScale = 1;
		
		gameWinDailog.gameObject.SetActive (false);
		
		LoadingDailog.gameObject.SetActive(true);
		// Raising CurrentLevel before the reload makes GameManager enable the next level child;
		// for example, level 3 becomes 4.
		PlayerPrefs.SetInt ("CurrentLevel", PlayerPrefs.GetInt ("CurrentLevel") + 1);
		StartCoroutine (Loading ("GamePlay"));
		
		
		
		
		
	}
	

	
	IEnumerator Loading(string LevelName)
	{
		
		
		asyncLevelLoad = SceneManager.LoadSceneAsync(LevelName);
		
		yield return asyncLevelLoad;
		
		
	}
}
