using UnityEngine;

/// <summary>
/// Objective arrow: faces its target every frame.
/// </summary>
public class ArrowLookAt : MonoBehaviour
{
    public Transform target;

    void Update()
    {
        transform.LookAt(target);
    }
}
