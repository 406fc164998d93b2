/*
 * Counts down from the time given to StartTimer and shows it as zero-padded minutes and seconds.
 * It stays idle until StartTimer clears stop, and when time runs out it stops and reports a loss
 * to GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {


	public float timeLeft=300;
	public	bool stop=true;

	
	public Text timerText;
	float minutes;
	float seconds;
	string minuteText,secondsText;
	float totalTime;

	


	// Use this for initialization
	void Start () {
	}
	public void StartTimer(float from)
	{
		stop = false;
		timeLeft = from;
		totalTime = from;

	}
	
	// Update is called once per frame
	void Update () {

		if(stop)
		{
			return;
		}

		timeLeft -= Time.deltaTime;



		minutes = Mathf.Floor (timeLeft / 60f);

		seconds = Mathf.Floor (timeLeft % 60f);


		if (seconds > 59)
			seconds = 59;

		// minutes turns negative once timeLeft drops below zero; for example, -0.1 gives
		// Floor(-0.0017) = -1, so the loss fires on the first frame past zero.
		if (minutes < 0) {
			
			stop = true;
			minutes = 0f;
			seconds = 0f;
			GameManager.instance.gameOver = true;
			GameManager.instance.GameOver ("lose");
		}
		if (minutes < 10) {
			minuteText ="0"+minutes;
		} else {
			minuteText =minutes.ToString();
		}

		if (seconds < 10) {
			
			
			secondsText ="0"+seconds;
			
		} else {
			
			secondsText =seconds.ToString();
		}






		timerText.text = minuteText + ":" +secondsText;
	
	}
}
