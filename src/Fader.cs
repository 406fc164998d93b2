using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene-wide screen fader. FadeIn takes its Image to opaque over the given seconds, FadeOut back
/// to clear.
/// </summary>
public class Fader : MonoBehaviour
{
    public static Fader Instance;
    public Image fadeImage;
    float targetAlpha, fadeSpeed;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        Color color = fadeImage.color;
        color.a = Mathf.MoveTowards(color.a, targetAlpha, fadeSpeed * Time.deltaTime);
        fadeImage.color = color;
    }

    public void FadeIn(float seconds)
    {
        targetAlpha = 1;
        fadeSpeed = 1 / seconds;
    }

    public void FadeOut(float seconds)
    {
        targetAlpha = 0;
        fadeSpeed = 1 / seconds;
    }
}
