/*
 * When a Player-tagged collider first enters, waits two seconds, then advances GameManager's
 * objective and disables this trigger so it cannot fire again.
 */
using UnityEngine;

public class ParkingScript : MonoBehaviour
{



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
            Invoke("InvokeDelay", 2f);
        }


    }
    void InvokeDelay()
    {

        GameManager.instance.updateObjective();
        gameObject.SetActive(false);

    }
}
