/*
 * Ends a driving leg. The first Player-tagged collider to enter hides its vehicle's first child
 * and fades the screen. Two seconds later the on-foot player is placed at playerNewPos with
 * on-foot controls and camera, new story text is shown, and the objective advances.
 */
using UnityEngine;

public class ParkingScriptDealer : MonoBehaviour
{

    public Transform playerNewPos;
    public string newStoryText;

    // Use this for initialization
    void Start()
    {

    }

    bool callOnce = true;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && callOnce)
        {
            callOnce = false;
            other.transform.parent.GetChild(0).gameObject.SetActive(false);
            Fader.Instance.FadeIn(1);
            Invoke("InvokeDelay", 2f);
        }


    }
    void InvokeDelay()
    {
        Fader.Instance.FadeOut(1);

        GameManager.instance.instructionText.text = newStoryText;

        GameManager.instance.initialInstruction.SetActive(true);

        GameManager.instance.player.position = playerNewPos.position;
        GameManager.instance.player.rotation = playerNewPos.rotation;
        GameManager.instance.player.gameObject.SetActive(true);
        GameManager.instance.playerControlles.SetActive(true);
        GameManager.instance.carControlles.SetActive(false);


        GameManager.instance.mainCam.GetComponent<RCC_Camera>().ChangeCar(GameManager.instance.player);
        // The arrow is repointed before updateObjective so the next target is assigned to the
        // player's arrow rather than the car's.
        GameManager.instance.arrow = GameManager.instance.player.GetChild(0).GetComponent<ArrowLookAt>();



        GameManager.instance.updateObjective();
        gameObject.SetActive(false);

    }
}
