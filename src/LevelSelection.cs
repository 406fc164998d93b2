/*
 * Drives the level selection screen. Start makes sure at least one level is unlocked, enables a
 * button for each unlocked level, and shows ads unless RemoveAds is set. Choosing a level stores
 * it as CurrentLevel and loads the gameplay scene asynchronously with activation held back. Update
 * shows the load progress on a slider and, once progress reaches 0.9, hides the native ad and lets
 * the scene activate.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelSelection : MonoBehaviour
{

    public Transform[] buttons;
    public Transform LoadingDailog;
    public Slider loadingBar;
    [HideInInspector]
    public AsyncOperation asyncLevelLoad;
    public GameObject pannel1, pannel2;
    public Transform switchbutton;
    int unlockLevels;


    AudioSource myAudio;
    bool callOnce = true, flipFlop = true;
    string levelName;

    // Use this for initialization
    void Start()
    {
        ConsoliAds.Instance.LogScreen("Level Selection");

        if (PlayerPrefs.GetInt("RemoveAds") == 0)
        {

            ConsoliAds.Instance.ShowInterstitial(1);
            ConsoliAds.Instance.LoadNativeAd(5);
            ConsoliAds.Instance.HideNativeAd();
        }



        // A fresh install reads 0 here, so at least level 1 is available.
        if (PlayerPrefs.GetInt("UnlockLevels") == 0)
        {
            PlayerPrefs.SetInt("UnlockLevels", 1);
        }

        unlockLevels = PlayerPrefs.GetInt("UnlockLevels");

        // Needs at least UnlockLevels entries in buttons; for example, UnlockLevels 3 enables
        // buttons 0, 1 and 2.
        for (int n = 0; n < unlockLevels; n++)
        {
            buttons[n].GetComponent<Button>().interactable = true;

            buttons[n].GetChild(0).GetComponent<Text>().color = new Color32(255, 108, 0, 255);
            buttons[n].GetChild(1).gameObject.SetActive(true);

        }



        myAudio = GetComponent<AudioSource>();

        // Every build outside the Windows editor switches the car controller to mobile input.
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {

            RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Mobile;

        }


    }

    // Update is called once per frame
    void Update()
    {
        try
        {
            if (asyncLevelLoad != null)
            {
                loadingBar.value = Mathf.Clamp(asyncLevelLoad.progress, 0, 1);

                // With activation disabled, Unity holds progress at 0.9 until activation is
                // allowed, so this value means the load is ready.
                if (asyncLevelLoad.progress >= 0.9f)
                {

                    loadingBar.value = 1;
                    if (callOnce)
                    {
                        callOnce = false;
                        HideNativeAd();
                    }

                }
            }

        }
        catch (System.NullReferenceException)
        {
            Debug.Log("Async not loaded!");
        }

    }
    void HideNativeAd()
    {


        ConsoliAds.Instance.HideNativeAd();

        asyncLevelLoad.allowSceneActivation = true;

    }

    void PlayButtonSound()
    {
        myAudio.Play();
    }

    public void pannelSwtich()
    {
        PlayButtonSound();

        // flipFlop records which panel is showing; the switch button's x scale is negated to
        // mirror it while the second panel is visible.
        if (flipFlop)
        {
            flipFlop = false;
            pannel1.SetActive(false);
            pannel2.SetActive(true);
            switchbutton.localScale=new Vector3(-1.4f, 1.4f, 1.4f);
        }
        else
        {
            flipFlop = true;
            pannel1.SetActive(true);
            pannel2.SetActive(false);
            switchbutton.localScale = new Vector3(1.4f, 1.4f, 1.4f);
        }

    }

    IEnumerator Loading(string LevelName)
    {

        asyncLevelLoad = Application.LoadLevelAsync(LevelName);
        asyncLevelLoad.allowSceneActivation = false;

        yield return asyncLevelLoad;

    }



    public void SelectLevel(int levelNumb)
    {

        PlayButtonSound();

        // GameManager reads this value in the gameplay scene to choose which level child to
        // enable.
        PlayerPrefs.SetInt("CurrentLevel", levelNumb);
        LoadingDailog.gameObject.SetActive(true);
        if (PlayerPrefs.GetInt("RemoveAds") == 0)
        {

            ConsoliAds.Instance.ShowNativeAd();
            ConsoliAds.Instance.HideBanner();

        }
        StartCoroutine(Loading("GamePlay"));

    }

    /// <summary>
    /// This path leaves CurrentLevel unchanged but still waits for the same 0.9 check in Update
    /// before the main scene activates.
    /// </summary>
    public void BackButton()
    {
        PlayButtonSound();
        LoadingDailog.gameObject.SetActive(true);
        StartCoroutine(Loading("Main"));
    }

}
