// Stand-in for the car-controller package: the members that src/ and example/ use. It drives
// nothing; the host sets a car's speed.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public float speed;
    public bool canControl = true;
}

public class RCC_Camera : MonoBehaviour
{
    public Transform target;

    /// <summary>Follows car from now on.</summary>
    public void ChangeCar(Transform car) { target = car; }
}

public class RCC_AIWaypointsContainer : MonoBehaviour
{
    public Transform target;
}

public class RCC_AICarController : MonoBehaviour
{
    public Transform targetChase;
}

public class RCC_Settings
{
    public enum ControllerType { Keyboard, Mobile }

    public static readonly RCC_Settings Instance = new RCC_Settings();
    public ControllerType controllerType;
}
