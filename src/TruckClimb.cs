/*
 * Gives the player 18 seconds from Start to reach this trigger, or the level is lost. Entering
 * cancels that loss and fades the screen. Three seconds later it moves the player to
 * playerInBasePos, advances the objective, disables the box collider, and starts the chase ten
 * seconds after that.
 */
using UnityEngine;

public class TruckClimb : MonoBehaviour {

    public Transform player, playerInBasePos, chasePosition;
	// Use this for initialization
	void Start () {
        Invoke("GameOver", 18f);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    bool callOnce = true;
    void OnTriggerEnter(Collider other)
    {
        if (other.transform.CompareTag("Player")&&callOnce)
        {
            callOnce = false;
            CancelInvoke("GameOver");
            Fader.Instance.FadeIn(1f);
            Invoke("FadeOut", 3f);
        }
    }

    void FadeOut()
    {
        Fader.Instance.FadeOut(1f);
        player.position = playerInBasePos.position;
        player.rotation = playerInBasePos.rotation;
        GameManager.instance.updateObjective();
         GetComponent<BoxCollider>().enabled=false;
        Invoke("callChase", 10f);
    }
    void callChase()
    {
        GameManager.instance.StartChase(chasePosition);
    }

    void GameOver()
    {
        GameManager.instance.gameOver = true;
        GameManager.instance.GameOver("lose");
    }

    
}
