/*
 * Runs one gameplay level: Awake reads the level number saved by level selection, enables that
 * child of levels, and copies its LevelStats into the timer, objective list, instruction text and
 * start poses. Objectives advance in order through updateObjective, which trigger scripts call
 * directly or, for objectives with several children, through updateSubObjective. Passing the last
 * objective stops the timer and reports a win three seconds later. The player's death or the timer
 * running out reports a loss, and GameOver passes only the first result to UIManager1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
   
	public Transform player, levels;
	public GameObject mainCam, initialInstruction, playerControlles, carControlles, chaseCar, chaseObject;
	public Text instructionText;

	public static GameManager instance;





	[HideInInspector]
	public bool gameOver;
	[HideInInspector]
	public float levelTime;
	[HideInInspector]
    public int currentObjective=-1;
	[HideInInspector]
    public GameObject[] objectives;
	[HideInInspector]
	public ArrowLookAt arrow;
	[HideInInspector]
	public Timer TimerRef;
	[HideInInspector]
	public GameObject currentVehicle;




	UIManager1 UIRef;
	AudioSource myAudio;
    bool callOnce=true;
	bool deadOnce =true;
	int currentLevel;
	LevelStats levelStats;
	string levelInstruction;
	Coroutine typerRef;
	GameObject animationObject;

	Invector.CharacterController.vThirdPersonController pc;
	public int carNumb;
	int childCount;



	// Use this for initialization
	void Awake () {
		instance = this;
		TimerRef = GetComponent<Timer> ();
		UIRef = GetComponent<UIManager1> ();
		myAudio = GetComponent<AudioSource> ();

		// Saved levels count from 1 while children of levels count from 0, so level 1 maps to
		// child index 0.
		currentLevel = PlayerPrefs.GetInt ("CurrentLevel")-1;

		levels.GetChild (currentLevel).gameObject.SetActive (true);


		levelStats = levels.GetChild (currentLevel).GetComponent<LevelStats> ();
		objectives = levelStats.levelObjectives;
		levelTime = levelStats.levelTime;
		instructionText.text = levelStats.levelInstruction;
		animationObject = levelStats.animationObject;
		levelInstruction = levelStats.levelInstruction;
	
		player.position = levelStats.playerPos.position;
		player.rotation = levelStats.playerPos.rotation;
		levelStats.initialVehicle.position = levelStats.playerCarPos.position;
		levelStats.initialVehicle.rotation = levelStats.playerCarPos.rotation;
		levelStats.initialVehicle.gameObject.SetActive (true);
        currentVehicle = levelStats.initialVehicle.gameObject;
		arrow = player.GetChild (0).GetComponent<ArrowLookAt> ();





		updateObjective ();

		if (PlayerPrefs.GetInt ("CurrentLevel") == 1) {
			UIRef.initialStory1.SetActive (true);
		} 
	
		initialInstruction.transform.GetChild (2).GetComponent<Image>().sprite = levelStats.levelStoryImage;

		initialInstruction.SetActive (true);




	}

	// Use this for initialization
	void Start () {
		carNumb = 0;
		TimerRef.StartTimer (levelTime);
        pc=player.GetComponent<Invector.CharacterController.vThirdPersonController>();

        ConsoliAds.Instance.LogScreen("Level" + PlayerPrefs.GetInt("CurrentLevel") + " Start");



       

	}

	void Update()
	{
       // Checked every frame; the deadOnce flag in PlayerDead keeps repeated true values from
       // scheduling more than one loss.
       if(pc.isDead)
        {
            PlayerDead();
        }
		
	}
	public void PlayAudioClip(AudioClip clip)
	{
		myAudio.PlayOneShot (clip);
	}

	public void StartChase(Transform chaseStartPos)
	{
        chaseObject.GetComponent<RCC_AIWaypointsContainer>().target=currentVehicle.transform;

        chaseCar.GetComponent<RCC_AICarController>().targetChase=currentVehicle.transform;

        chaseCar.transform.position=chaseStartPos.position;
        chaseCar.transform.rotation=chaseStartPos.rotation;

        chaseCar.SetActive(true);

    }

	/// <summary>
	/// Each call moves one step forward. Once the index reaches the end of the list (for example,
	/// the third call when there are two objectives), it ends the level instead of activating an
	/// objective.
	/// </summary>
	public void updateObjective()
	{
		currentObjective++;

		if (currentObjective >= objectives.Length) 
		{

			TimerRef.stop = true;

			Invoke ("WinDelay", 3f);
			arrow.gameObject.SetActive (false);
			

		} 
		else 
		{

			objectives [currentObjective].SetActive (true);

			childCount = objectives [currentObjective].transform.childCount;

			arrow.target = objectives [currentObjective].transform;

		}

	}
	public void updateSubObjective()
	{

		// Cancelling first debounces the count: several calls within one second produce a single
		// decrement.
		CancelInvoke ("checkAfterWait");
		Invoke ("checkAfterWait", 1f);
	}
	void checkAfterWait()
	{
		childCount--;
		// With three children, the objective advances after the third debounced check; an
		// objective with no children advances on the first check.
		if (childCount <= 0) 
		{
			updateObjective ();
		}


	}


	void WinDelay()
	{
        
        currentVehicle.GetComponent<AudioSource>().enabled = false;

		GameOver ("win");
	
	}

	public void GameOver(string status)
	{
		// Only the first result reaches the UI, so later win or lose calls from other scripts do
		// nothing.
		if (callOnce) {
			callOnce = false;
			UIRef.GameOverUI (status);

		}
	}

	public void StartInstruction()
	{
	
		typerRef =StartCoroutine (Typer (levelInstruction));
		initialInstruction.GetComponent<AudioSource> ().Play ();

	}


	public void PlayerDead()
	{
        if(deadOnce)
        {
            deadOnce = false;
            arrow.gameObject.SetActive(false);
            Invoke("DelayDeath", 4f);
        }
		
	}
	void DelayDeath()
	{
		gameOver = true;
		GameOver ("lose");
			
	}

	/// <summary>
	/// After a 0.02-second pause, types the instruction one character every 0.04 seconds, then
	/// stops the sound started in StartInstruction.
	/// </summary>
	IEnumerator Typer(string instruction)
	{
		instructionText.text = string.Empty;

		yield return new WaitForSeconds (0.02f);
		foreach (char character in instruction)
		{
			instructionText.text += character;
			yield return new WaitForSeconds (0.04f);
		}

        initialInstruction.GetComponent<AudioSource>().Stop();
	} 


	

}
