using UnityEngine;

public class CarSound : MonoBehaviour
{
    RCC_CarControllerV3 rcc;
    AudioSource carAudio;
    float pitch;

    // Use this for initialization
    void Start()
    {
        carAudio = GetComponent<AudioSource>();
        rcc = GetComponent<RCC_CarControllerV3>();
    }

    // Update is called once per frame
    void Update()
    {
        // Pitch rises linearly with speed: 0.6 at rest, 1.1 at 45, 1.6 at 90.
        carAudio.pitch = 0.6f + rcc.speed / 90f;
    }
}
