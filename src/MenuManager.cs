/*
 * Runs the menu scene. MainMenubtn and levelselection are the button handlers: they switch panels,
 * select and buy cars, and save the music setting and steering mode. Choices go into PlayerPrefs,
 * and the level number goes into the static levelselectionnumber, which GameManager reads after
 * scene 2 loads. Start picks the first panel from the isloading and isnext flags that GameManager
 * sets before it leaves a level. Update redraws the car carousel on every frame from
 * nextprevbtncounter and the purchase flags, and shows the saved score.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// By the buttons that open them: 0 is the main panel, 1 opens on Play, 2 holds the levels, 3
    /// opens on QuitSetting, 4 shows while loading, 5 opens on SoundSetting and 6 opens on Credit.
    /// </summary>
    public GameObject[] MainmenuPanels;
    /// <summary>
    /// Static, so it survives the load of scene 2. Level buttons pass 1-based numbers and
    /// GameManager subtracts one.
    /// </summary>
    public static int levelselectionnumber;
    public static MenuManager _instance;
    /// <summary>
    /// Index of the car shown, kept between 0 and 2 by Next and Prev and reset to 0 in Start.
    /// </summary>
    int nextprevbtncounter;
    public GameObject[] carselect;
    /// <summary>
    /// priceimage[0] belongs to car 1 and priceimage[1] to car 2. In buyusebtn1 and buyuse2, index
    /// 0 is the use button and index 1 the buy button. buyusebtn0 holds only the use button for car
    /// 0.
    /// </summary>
    public GameObject[] priceimage;
    public GameObject[] buyusebtn0;
    public GameObject[] buyusebtn1;
    public GameObject[] buyuse2;
    public GameObject levelunlock;
    public GameObject[] soundonoff;
    public GameObject[] musiconoff;
    AudioSource mainmenuaudio;
    public Text winscore;
    /// <summary>
    /// Starts false, so the first QuitSetting shows no exit ad. Cross sets it true for the next
    /// time.
    /// </summary>
    bool adsonce;
    public GameObject camerabus;
    public GameObject[] lerpcam;
    #region Awake 
    private void Awake()
    {
        _instance = this;
    }
    #endregion
    #region Start
    void Start()
    {
        // GameManager pauses audio globally, and the flag is static, so it carries over from the
        // gameplay scene and must be cleared here.
        AudioListener.pause = false ;

        mainmenuaudio = gameObject.GetComponent<AudioSource>();
        nextprevbtncounter = 0;
   
        // Enables one button per unlocked level. The levelunlock children must be in level order.
        // Beating the last level raises the count past them, so the loop stops at the last one.
        for (int i = 0; i < PlayerPrefs.GetInt("Unlocklevels") && i < levelunlock.transform.childCount; i++)
          levelunlock.gameObject.transform.GetChild(i).gameObject.GetComponent<Button>().interactable = true; 

        // isloading takes priority over isnext. The loading panel stays for 5 s before mainmenu
        // shows the main panel.
        if(PlayerPrefs.GetInt("isloading") == 1)
        {
            print("hellp");
            MainmenuPanels[0].SetActive(false);
            MainmenuPanels[4].SetActive(true);
            AdsManager.Instance.ShowInterstitial();
            PlayerPrefs.SetInt("isloading", 0);
            Invoke("mainmenu", 5);
        }
        else if (PlayerPrefs.GetInt("isnext") == 1)
        {
            // Opened when the player chose Next after a level, skipping the main panel.
            MainmenuPanels[2].SetActive(true);
            PlayerPrefs.SetInt("isnext", 0);
        }
        else
        {
            Invoke("mainmenu", 0);
        }


    }
    void mainmenu()
    {
        MainmenuPanels[4].SetActive(false);
        MainmenuPanels[0].SetActive(true);
    }
    #endregion
    #region Update
    void Update()
    {
 
        // 1 also lifts any global pause. 2 mutes only this source. 0 (never set) changes nothing.
        switch (PlayerPrefs.GetInt("Musiconff"))
        {
            case 1:
                mainmenuaudio.mute = false;
                AudioListener.pause = false;

                break;
            case 2:
                mainmenuaudio.mute = true;
                
                break;
        }
        winscore.text = PlayerPrefs.GetInt("Winscore").ToString();
        // All carousel objects are reset on every frame, so only the final state counts. Example:
        // at 1 with buybtn1 unset, car 1 shows with its price image, use button and buy button.
        // After the purchase, the price image and buy button are turned off again later in the
        // same frame.
        switch (nextprevbtncounter)
        {
            case 0:
                carselect[0].SetActive(true);
                carselect[1].SetActive(false);
                carselect[2].SetActive(false);
                priceimage[0].SetActive(false);
                priceimage[1].SetActive(false);
                buyusebtn0[0].SetActive(true);
                buyusebtn1[0].SetActive(false);
                buyusebtn1[1].SetActive(false);
                buyuse2[0].SetActive(false);
                buyuse2[1].SetActive(false);
                break;
            case 1:
                carselect[0].SetActive(false);
                carselect[1].SetActive(true);
                carselect[2].SetActive(false);
                priceimage[0].SetActive(true);
                priceimage[1].SetActive(false);
                buyusebtn0[0].SetActive(false);
                buyusebtn1[0].SetActive(true);
                if(PlayerPrefs.GetInt("buybtn1") == 1)
                {
                    priceimage[0].SetActive(false);
                    buyusebtn1[1].SetActive(false);
                }
                else {
                    buyusebtn1[1].SetActive(true); }
                buyuse2[0].SetActive(false);
                buyuse2[1].SetActive(false);
                break;
            case 2:
                carselect[0].SetActive(false);
                carselect[1].SetActive(false);
                carselect[2].SetActive(true);
                priceimage[0].SetActive(false);
                priceimage[1].SetActive(true);
                buyusebtn0[0].SetActive(false);
                buyusebtn1[0].SetActive(false);
                buyusebtn1[1].SetActive(false);
                buyuse2[0].SetActive(true);
                if (PlayerPrefs.GetInt("buybtn2") == 1)
                {
                    priceimage[1].SetActive(false);
                    buyuse2[1].SetActive(false);
                }
                else
                {
                    buyuse2[1].SetActive(true);
                }
                break;
 

        }
        print(nextprevbtncounter);
    }
    #endregion
    #region MainMenubtn
    public void MainMenubtn(string btn)
    {
        // A string that matches no case does nothing.
        switch (btn)
        {    
            case "Play":
                MainmenuPanels[0].SetActive(false);
                MainmenuPanels[1].SetActive(true);
                break;
                case "Credit":
                MainmenuPanels[0].SetActive(false);
                MainmenuPanels[6].SetActive(true);
                break;
            case "SoundOn":
                soundonoff[1].SetActive(true);
                soundonoff[0].SetActive(false);
                break;
            case "SoundOff":
                soundonoff[0].SetActive(true);
                soundonoff[1].SetActive(false);
                break;
            case "MusicOn":
                musiconoff[0].SetActive(false);
                musiconoff[1].SetActive(true);
                // Saved so both scenes' Update methods apply it on every frame.
                PlayerPrefs.SetInt("Musiconff", 1);
                break;
            case "MusicOff":
                musiconoff[0].SetActive(true);
                musiconoff[1].SetActive(false);
                PlayerPrefs.SetInt("Musiconff", 2);
                break;
            case "SoundSetting":
                MainmenuPanels[0].SetActive(false);
                MainmenuPanels[5].SetActive(true);
                break;
            case "QuitSetting":
                MainmenuPanels[0].SetActive(false);
                MainmenuPanels[3].SetActive(true);
                // The exit ad plays only once each time Cross sets adsonce.
                if (adsonce)
                { 
                    adsonce = false;
                    AdsManager.Instance.Level_Exit_CB_Unity_Admob();
                }
         
                break;
            case "Cross":
                MainmenuPanels[0].SetActive(true);
                MainmenuPanels[3].SetActive(false);
                adsonce = true;
                AdsManager.Instance.ShowInterstitial();
                break;
            case "Tick":
                // Ends the process at once instead of going through Application.Quit.
                System.Diagnostics.Process.GetCurrentProcess().Kill();
                break;
            case "RateUs":
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
                break;
            case "btn":
                // With both flags false, neither the accelerometer nor the steering wheel is used
                // for steering. "steering" turns the wheel on.
                RCC_Settings.Instance.useAccelerometerForSteering = false;
                RCC_Settings.Instance.useSteeringWheelForSteering = false;
                break;
            case "steering":
                RCC_Settings.Instance.useAccelerometerForSteering = false;
                RCC_Settings.Instance.useSteeringWheelForSteering = true;
                break;
            case "MoreGames":
                Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000&hl=en");
                break;
            case "Privcypolicy":
                Application.OpenURL("https://privacy.example/");
                break;
            case "Rewarded":
                AdsManager.Instance.ShowUnityRewardedAdd();
                break;
            case "Next":
                // Stops at 2, the last car. Prev stops at 0.
                if( nextprevbtncounter <2)
                { 
                     nextprevbtncounter ++;
                }
                break;
            case "Prev":
                if(nextprevbtncounter >0)
                { 
                   nextprevbtncounter--;
                }
                break;
            case "Backtruckselect":
                MainmenuPanels[0].SetActive(true);
                MainmenuPanels[1].SetActive(false);
                MainmenuPanels[5].SetActive(false);
                MainmenuPanels[6].SetActive(false);
                AdsManager.Instance.ShowInterstitial();

                break;
            case "BackLevelselect":
                MainmenuPanels[1].SetActive(true);
                MainmenuPanels[2].SetActive(false);
                break;
            case "UseCar":
                // Saves the shown car index, which GameManager.Start uses to turn on one of its
                // three cars, then opens level select.
                switch(nextprevbtncounter)
                {
                    case 0:
                        PlayerPrefs.SetInt("Usecar",0);
                        usecarnextpanel();
                        break;
                    case 1:
                        PlayerPrefs.SetInt("Usecar", 1);
                        usecarnextpanel();
                        break;
                    case 2:
                        PlayerPrefs.SetInt("Usecar", 2);
                        usecarnextpanel();
                        break;
                }
                break;
            case "Buy":
                // Car 0 has no price. Car 1 costs 1000 and car 2 costs 2000 from Winscore.
                // Example: with 1250, buying car 1 leaves 250 and sets buybtn1, which Update
                // reads. With too little, nothing changes.
                switch (nextprevbtncounter)
                {
                    case 1:
                        if (PlayerPrefs.GetInt("Winscore") >= 1000)
                        {
                            PlayerPrefs.SetInt("Winscore", PlayerPrefs.GetInt("Winscore") -1000);
                            PlayerPrefs.SetInt("buybtn1", 1);
                        }
                        else
                        {
                            print("Paisekamhaom");
                        }
                        break;
                    case 2:
                        if (PlayerPrefs.GetInt("Winscore") >= 2000)
                        {
                            PlayerPrefs.SetInt("Winscore", PlayerPrefs.GetInt("Winscore") - 2000);
                            PlayerPrefs.SetInt("buybtn2", 1);
                        }
                        else
                        {
                            print("Paisekamhaom");
                        }
                        break;
                }
                break;

        }
    }
    /// <summary>
    /// The static number is set before the scene loads, so GameManager finds it in its Start. Scene
    /// 2 is the same build index that Restart reloads.
    /// </summary>
    public void levelselection(int levelnumber)
    {
        levelselectionnumber = levelnumber;
        MainmenuPanels[2].SetActive(false);
        AdsManager.Instance.ShowInterstitial();
        MainmenuPanels[4].SetActive(true);
        SceneManager.LoadScene(2);
    }
    #endregion
    /// <summary>
    /// Leaves car select for level select.
    /// </summary>
    public void usecarnextpanel()
    {
        MainmenuPanels[1].SetActive(false);
        MainmenuPanels[2].SetActive(true);
    }

}
