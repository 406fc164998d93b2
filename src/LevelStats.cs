/*
 * Holds per-level settings entered in the editor, which GameManager reads when the level starts.
 */
using UnityEngine;

public class LevelStats : MonoBehaviour {

	public float levelTime;
	public Sprite levelStoryImage;
	public Transform playerPos , playerCarPos,initialVehicle;
	public float animeInvokeTime;
	public string levelInstruction;
	public GameObject animationObject;
	public GameObject[] levelObjectives;
    


}
