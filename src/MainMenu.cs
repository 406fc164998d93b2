/*
 * Runs the main menu: Start logs the screen, shows ads unless RemoveAds is set, and keeps the
 * screen from sleeping. The play button loads level selection asynchronously, and FixedUpdate
 * shows the progress on the loading slider. Other buttons restore or buy the purchase, or open
 * external pages.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{

    public Transform LoadingDailog;
    public Slider loadingSlider;
    [HideInInspector]
    public AsyncOperation asyncLevelLoad;
    AudioSource myAudio;
    int currentVehicle = 1;


    void Start()
    {
        myAudio = GetComponent<AudioSource>();
        ConsoliAds.Instance.LogScreen("Main Menu");
        if (PlayerPrefs.GetInt("RemoveAds") == 0)
        {

            ConsoliAds.Instance.ShowInterstitial(0);
            ConsoliAds.Instance.ShowBanner(0);
        }
        // The sleep timeout is a global setting, so the device also stays awake in the scenes that
        // follow.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    void FixedUpdate()
    {
        try
        {

            if (asyncLevelLoad != null)
            {
                loadingSlider.value = Mathf.Clamp(asyncLevelLoad.progress, 0, 1);
            }
        }
        catch (System.NullReferenceException)
        {
            Debug.Log("Async not loaded!");
        }
    }
    void PlayButtonSound()
    {
        myAudio.Play();
    }
    public void PlayButton()
    {
        PlayButtonSound();
        LoadingDailog.gameObject.SetActive(true);
        // Unlike level selection, activation is not held back here, so the scene switches as soon
        // as loading completes.
        StartCoroutine(Loading("LevelSelection"));
    }
    public void RestoreButton()
    {
        PlayButtonSound();
        GSF_InAppController.Instance.RestorePurchases();
    }
    public void RemoveAdsButton()
    {
        PlayButtonSound();
        GSF_InAppController.Instance.BuyInAppProduct(0);
    }

    public void MoreGamesButton()
    {
        PlayButtonSound();
        Application.OpenURL(ConsoliAds.Instance.MoreFunURL());
    }
    public void RateUsButton()
    {
        PlayButtonSound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.car.theft.auto");
    }

    IEnumerator Loading(string LevelName)
    {

        asyncLevelLoad = Application.LoadLevelAsync(LevelName);

        yield return asyncLevelLoad;


    }




}
