/*
 * Waits mPlaySceneInSeconds (six by default) after Start, then loads the scene at build index
 * mNextScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class StartNextScene : MonoBehaviour {
	public int mNextScene = 1;
	public float mPlaySceneInSeconds = 6.0f;
	
	// Use this for initialization
	void Start () {
		StartCoroutine (PlayScene ());
	}
	
	IEnumerator PlayScene()
	{
		yield return new WaitForSeconds(mPlaySceneInSeconds);
		
		SceneManager.LoadScene(mNextScene);
	}
}
