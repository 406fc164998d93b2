/*
 * Starts a hijack when the Player-tagged car first collides with this object. The police truck is
 * detached, made physical and drivable, the civilian car loses control, and the chase car is aimed
 * at the truck. Two seconds later the screen fades. Two seconds after that, the player is set on
 * foot at the civilian car's second child and the truck becomes GameManager's current vehicle.
 * After two more seconds the objective advances.
 */
using UnityEngine;

public class TruckCollision : MonoBehaviour {
    public GameObject policeTruck;
    public Transform player;
    public GameObject chaseCar;
    public GameObject chaseObject;
    GameObject civilianCar;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    bool callOnce = true;
    void OnCollisionEnter(Collision other)
    {
        if (other.transform.CompareTag("Player") && callOnce)
        {
            callOnce = false;
            civilianCar = other.gameObject;
            // Unparenting the truck and clearing isKinematic let it move under its own physics
            // instead of following its parent.
            policeTruck.transform.parent = null;
            policeTruck.GetComponent<Rigidbody>().isKinematic = false;
            policeTruck.GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
            policeTruck.GetComponent<RCC_CarControllerV3>().canControl = true;
            civilianCar.GetComponent<RCC_CarControllerV3>().canControl = false;
            chaseObject.GetComponent<RCC_AIWaypointsContainer>().target = policeTruck.transform;
            chaseCar.GetComponent<RCC_AICarController>().targetChase = policeTruck.transform;
            chaseCar.SetActive(true);

            Invoke("FadeIn", 2f);
            
        }
    }

    void FadeIn()
    {

        Fader.Instance.FadeIn(1f);
        Invoke("getPlayerOut", 2f);
    }

    void getPlayerOut()
    {
        Fader.Instance.FadeOut(1f);
        civilianCar.transform.GetChild(0).gameObject.SetActive(false);
        player.position = civilianCar.transform.GetChild(1).position;
        player.rotation = civilianCar.transform.GetChild(1).rotation;
        player.gameObject.SetActive(true);
        GameManager.instance.playerControlles.SetActive(true);
        GameManager.instance.carControlles.SetActive(false);
        GameManager.instance.currentVehicle = policeTruck;
          GameManager.instance.mainCam.GetComponent<RCC_Camera>().ChangeCar(player);
        GameManager.instance.arrow = player.GetChild(0).GetComponent<ArrowLookAt>();
        Invoke("UpdateObjective", 2f);

    }
    void UpdateObjective()
    {

        GameManager.instance.updateObjective();
    }
}
