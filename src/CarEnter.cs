/*
 * When the object named Player first enters this trigger, it fades the screen, then two seconds
 * later hands control from the on-foot player to GameManager's current vehicle: it swaps the
 * control panels, moves the camera to the car, advances the objective and disables itself.
 */
using UnityEngine;

public class CarEnter : MonoBehaviour
{
    bool once = true;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.name == "Player" && once)
        {
            once = false;
            Fader.Instance.FadeIn(1);
            Invoke("FadeOut", 2f);

        }


    }

    void FadeOut()
    {
        Fader.Instance.FadeOut(1f);
        GameManager.instance.player.gameObject.SetActive(false);
        GameManager.instance.playerControlles.SetActive(false);
        GameManager.instance.carControlles.SetActive(true);
        GameManager.instance.mainCam.GetComponent<RCC_Camera>().ChangeCar(GameManager.instance.currentVehicle.transform);
        // The car's first child is taken to be its arrow, so updateObjective aims the next target
        // at the car's arrow rather than the hidden player's.
        GameManager.instance.arrow = GameManager.instance.currentVehicle.transform.GetChild(0).GetComponent<ArrowLookAt>();
        GameManager.instance.currentVehicle.transform.GetChild(0).gameObject.SetActive(true);
        GameManager.instance.updateObjective();
        gameObject.SetActive(false);

    }
}
