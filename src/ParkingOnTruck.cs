/*
 * Loads cars onto a truck. The first Player-tagged collider to enter disables its vehicle's first
 * child and its control, then fades the screen. Two seconds later that vehicle is moved onto the
 * truck and control passes to the next car in cars, chosen by GameManager.carNumb. After the
 * second car, plank1 is swapped for plank2.
 */
using UnityEngine;

public class ParkingOnTruck : MonoBehaviour
{

    public Transform parkOnTrcukPosition;
    public GameObject plank1, plank2;
    public Transform[] cars;
    Transform tempCar;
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
            // The collider's parent is treated as the car root, so the car's first child and its
            // controller are reached through it.
            other.transform.parent.GetChild(0).gameObject.SetActive(false);
            other.transform.parent.GetComponent<RCC_CarControllerV3>().canControl = false;
            tempCar = other.transform.parent;
            Fader.Instance.FadeIn(1);
            Invoke("InvokeDelay", 2f);
        }


    }
    void InvokeDelay()
    {
        Fader.Instance.FadeOut(1);

        // carNumb is shared through GameManager: at 0 or 1 the entering car is parked and cars[0]
        // or cars[1] takes over; from 2 on, only the camera, arrow and objective update.
        if (GameManager.instance.carNumb < 2)
        {
            tempCar.position = parkOnTrcukPosition.position;
            tempCar.rotation = parkOnTrcukPosition.rotation;

            GameManager.instance.currentVehicle = cars[GameManager.instance.carNumb].gameObject;
            cars[GameManager.instance.carNumb].GetComponent<RCC_CarControllerV3>().canControl = true;
        }
        GameManager.instance.mainCam.GetComponent<RCC_Camera>().ChangeCar(GameManager.instance.currentVehicle.transform);
        GameManager.instance.arrow = GameManager.instance.currentVehicle.transform.GetChild(0).GetComponent<ArrowLookAt>();
        GameManager.instance.currentVehicle.transform.GetChild(0).gameObject.SetActive(true);

        GameManager.instance.updateObjective();
        gameObject.SetActive(false);
        GameManager.instance.carNumb++;
        if (GameManager.instance.carNumb == 2)
        {
            plank1.SetActive(false);
            plank2.SetActive(true);
        }
    }
}
