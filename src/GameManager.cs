/*
 * Runs one level of the gameplay scene. Start reads the 1-based level number from MenuManager and
 * the car index saved as Usecar, activates the matching car and level object, moves the car to
 * that level's spawn point, and sets the countdown from LevelTime. On levels 1, 2, 5 and 8 the car
 * is frozen until the key button is pressed. Update counts the timer down and watches iswin and
 * isfailed, which other scripts set through _instance; the first of them to be set shows its panel
 * and updates saved progress. Buttons call gamemanagerbtn with a string name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the win panel, 1 the fail panel and 2 the pause panel.
    /// </summary>
    public GameObject[] GameManagerpanels;
    public GameObject playerTrcuk;
    [HideInInspector]
    public bool iswin,isfailed;
    /// <summary>
    /// Usecar values 0, 1 and 2 select one of these three cars.
    /// </summary>
    public GameObject[] playercars;
    /// <summary>
    /// collion sets iswin and cardetection sets isfailed through this reference.
    /// </summary>
    public static GameManager _instance;
    GameObject mainCamera;
    public GameObject levels;
    public GameObject levelposition;
    /// <summary>
    /// Time in seconds for each level, indexed by level number minus one, so level 3 reads
    /// LevelTime[2].
    /// </summary>
    public float[] LevelTime;
    [HideInInspector]
    public RCC_Camera rcccamre;
    string niceTime;
    public Text timertext;
    [HideInInspector]
    public float countdownTime =60f;
    public Text winscores;
    AudioSource mainmenuaudiogm;
    /// <summary>
    /// True from Start until the win or fail branch in Update first runs, so the end-of-level work
    /// happens once per scene load.
    /// </summary>
    private bool CallOnce;
    GameObject car;
    /// <summary>
    /// Used in pairs: levels 1 and 2 use 0 and 1, level 5 uses 2 and 3, level 8 uses 4 and 5.
    /// </summary>
    public GameObject[] camsw;
    public GameObject keystart;
    public AudioClip impact;
    public GameObject camsss;
    public GameObject camoposition;
    // Use this for initialization
    private void Awake()
    {
        _instance = this;
    }
    void MissionManager()
    {
        // A level number of 0 would read index -1 and throw, so levelselection must have stored 1
        // or more.
        countdownTime = LevelTime[MenuManager.levelselectionnumber - 1];
    }
    void Start()
    {
      
        AdsManager.Instance.ShowSmartBannerAtBottom();
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera"); ;
        // The pause is global. Levels 3, 4, 6, 7, 9 and 10 lift it at once. Levels 1, 2, 5 and 8
        // are exactly the cases that freeze the car below, and for them sound stays off until the
        // "key" button sets AudioListener.pause back to false.
        AudioListener.pause = true;
        mainmenuaudiogm = gameObject.GetComponent<AudioSource>();
        if(MenuManager.levelselectionnumber == 3 || MenuManager.levelselectionnumber == 4 || MenuManager.levelselectionnumber == 6 || MenuManager.levelselectionnumber == 7 || MenuManager.levelselectionnumber == 9 || MenuManager.levelselectionnumber == 10)
        {
            AudioListener.pause = false;
            camsss.gameObject.GetComponent<AudioListener>().enabled = true;
        }
        CallOnce = true;
        MissionManager();

        // On first play only level 1 is unlocked; MenuManager enables this many level buttons.
        if (!PlayerPrefs.HasKey("Unlocklevels"))
        {
            PlayerPrefs.SetInt("Unlocklevels", 1);
        }
        // GetInt returns 0 when the key is missing, so the first car is the default. Values other
        // than 0 to 2 change no car.
        switch (PlayerPrefs.GetInt("Usecar"))
        { 
            case 0:
                playercars[0].SetActive(true);
                playercars[1].SetActive(false);
                playercars[2].SetActive(false);
                break;
            case 1:
                playercars[0].SetActive(false);
                playercars[1].SetActive(true);
                playercars[2].SetActive(false);
                break;
            case 2:
                playercars[0].SetActive(false);
                playercars[1].SetActive(false);
                playercars[2].SetActive(true);
                break;     
        }
    
         // This search follows the switch because FindGameObjectWithTag returns only active
         // objects, so it finds the car that was just turned on.
         car = GameObject.FindGameObjectWithTag("Player");
        rcccamre = FindObjectOfType<RCC_Camera>();
        rcccamre.playerCar = car.transform;
            // levelposition's children must be in level order: level n spawns at child n-1. The
            // same rule holds for the levels children below.
            car.gameObject.transform.position = levelposition.gameObject.transform.GetChild(MenuManager.levelselectionnumber - 1).gameObject.transform.position;
            car.gameObject.transform.rotation = levelposition.gameObject.transform.GetChild(MenuManager.levelselectionnumber - 1).gameObject.transform.rotation;

     
        levels.gameObject.transform.GetChild(MenuManager.levelselectionnumber - 1).gameObject.SetActive(true);

        camoposition = GameObject.FindGameObjectWithTag("start");
         playerTrcuk = GameObject.FindGameObjectWithTag("Player");
       // The switch index is zero-based. Cases 0, 1, 4 and 7 are levels 1, 2, 5 and 8: each
       // freezes the car, shows two camsw objects, stops the camera scripts after 2 s, and shows
       // the key button after 12 or 8 s. Other levels start free.
       switch(MenuManager.levelselectionnumber-1)
        {
            case 0:
                car.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
                camsw[0].SetActive(true);
                camsw[1].SetActive(true);
                camsw[2].SetActive(false);
                camsw[3].SetActive(false);
                camsw[4].SetActive(false);
                camsw[5].SetActive(false);
                camecount = 0;
                Invoke("cameradelay", 2);
                Invoke("delyenginstart", 12);

                break;
            case 1:
                car.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;

                camsw[0].SetActive(true);
                camsw[1].SetActive(true);
                camsw[2].SetActive(false);
                camsw[3].SetActive(false);
                camsw[4].SetActive(false);
                camsw[5].SetActive(false);
                camecount = 0;
                Invoke("cameradelay", 2);
                Invoke("delyenginstart", 12);
                break;
            case 4:
                car.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
                camsw[0].SetActive(false);
                camsw[1].SetActive(false);
                camsw[2].SetActive(true);
                camsw[3].SetActive(true);
                camsw[4].SetActive(false);
                camsw[5].SetActive(false);

                Invoke("cameradelay", 2);
                Invoke("delyenginstart", 8);
                break;
            case 7:
                car.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
                camsw[0].SetActive(false);
                camsw[1].SetActive(false);
                camsw[2].SetActive(false);
                camsw[3].SetActive(false);
                camsw[4].SetActive(true);
                camsw[5].SetActive(true);

                Invoke("cameradelay", 2);
                Invoke("delyenginstart", 8);
                break;
            default:
                break;
                
        }


    }
    /// <summary>
    /// Shows the button whose click reaches gamemanagerbtn("key"), which releases the car.
    /// </summary>
    void delyenginstart()
    {
        keystart.SetActive(true);
    }
    void cameradelay()
    { 
         // These stay off until the "key" case enables them again.
         mainCamera.GetComponent<RCC_Camera>().enabled = false;
        mainCamera.GetComponent<CameraAngles>().enabled = false;
    }
    // Update is called once per frame
    void Update()
    {
     

        // 1 unmutes, 2 mutes, and 0 (never set) leaves the source as it was.
        switch (PlayerPrefs.GetInt("Musiconff"))
        {
            case 1:
                mainmenuaudiogm.mute = false;
                break;
            case 2:
                mainmenuaudiogm.mute = true;
                break;
        }

        if (countdownTime > 0)
        {
            // Clamped at 0 so the text never goes negative. Example: 75.4 s gives minutes 1 and
            // seconds FloorToInt(15.4) = 15, shown as "01:15".
            countdownTime = Mathf.Max(countdownTime - Time.deltaTime, 0);
            int minutes = Mathf.FloorToInt(countdownTime / 60);
            int seconds = Mathf.FloorToInt(countdownTime - minutes * 60);
            niceTime = string.Format("{0:00}:{1:00}", minutes, seconds);
        }
        else
        {
            // Set again on every frame after time runs out; CallOnce keeps the fail branch to a
            // single run.
            isfailed = true;
        }
        timertext.text = niceTime;
        winscores.text = PlayerPrefs.GetInt("Winscore").ToString(); 
        // Each branch needs the other flag clear, and the first branch to run clears CallOnce,
        // which blocks the other.
        if (iswin && !isfailed && CallOnce)
        {
            // Only winning the highest unlocked level unlocks another. With Unlocklevels at 3,
            // winning level 3 makes it 4, while winning level 2 leaves it at 3.
            if (MenuManager.levelselectionnumber == PlayerPrefs.GetInt("Unlocklevels"))
            {
                PlayerPrefs.SetInt("Unlocklevels", PlayerPrefs.GetInt("Unlocklevels") + 1);
            }
            // Each win adds 300 to the score spent in MenuManager's Buy case.
            PlayerPrefs.SetInt("Winscore", PlayerPrefs.GetInt("Winscore") + 300);
            GameManagerpanels[0].SetActive(true);
            iswin = false;
            mainmenuaudiogm.mute = false;
            CallOnce = false;
            AdsManager.Instance.Level_Clear_CB_Unity_Admob();
            Invoke("timedely", 2);

        }
        if (isfailed && !iswin && CallOnce)
        {
            GameManagerpanels[1].SetActive(true);
            isfailed = false;
            mainmenuaudiogm.mute = false;
            CallOnce = false;
            AdsManager.Instance.Level_Fail_CB_Unity_Admob();
            Invoke("timedely", 2);
        }
    }
    public void timedely()
    {
        // Time slows to almost nothing rather than stopping. Home, Restart, Next and Resume set it
        // back to 1.
        Time.timeScale = 0.00001f;
    }
    //game manager btns
    public void gamemanagerbtn(string managerbtn)
    {
        // A string that matches no case does nothing.
        switch (managerbtn)
        {
            case "Home":
                // MenuManager.Start reads this flag to show its loading panel before the main
                // menu, then resets it.
                PlayerPrefs.SetInt("isloading", 1);
                Time.timeScale = 1f;
                AdsManager.Instance.ShowInterstitial();
                AdsManager.Instance.HideBanner();
                // The time scale is reset before the load because Time.timeScale carries over into
                // the next scene.
                SceneManager.LoadScene(1);
                break;
            case "Restart":
                Time.timeScale = 1f;
                // Reloading scene 2 rebuilds this object, while the static level number stays, so
                // the same level starts again.
                SceneManager.LoadScene(2);
                break;
            case "key":
                once = false;
                // Undoes the setup from Start for frozen levels: sound resumes, the camera scripts
                // switched off by cameradelay come back, and the car is released.
                AudioListener.pause = false;
                keystart.SetActive(false);
                camsss.gameObject.GetComponent<AudioListener>().enabled = true;
                
                mainCamera.GetComponent<RCC_Camera>().enabled = true;
                mainCamera.GetComponent<CameraAngles>().enabled = true;
                
                // Removes the FreezeAll set in Start.
                car.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                mainmenuaudiogm.PlayOneShot(impact,0.7f);
                break;
            case "Paused":
                mainmenuaudiogm.mute = false;
                GameManagerpanels[2].SetActive(true);
                AdsManager.Instance.Level_Pause_Unity_CB_Admob();
                // The pause panel stays open while time is nearly stopped. Resume hides it and
                // restores the normal time scale.
                Time.timeScale = 0.00001f;
                break;
            case "Next":
                Time.timeScale = 1f;
                // MenuManager.Start sees this flag and opens the level-select panel directly.
                PlayerPrefs.SetInt("isnext", 1);
                AdsManager.Instance.Level_Selection_Admob_Unity_CB();
                AdsManager.Instance.HideBanner();
                SceneManager.LoadScene(1);
                break;
            case "RateUs":
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
                break;
            case "Rewarded":
                break;
            case "Resume":
                // Closes the panel opened by "Paused".
                GameManagerpanels[2].SetActive(false);
                Time.timeScale = 1f;
                break;
        }
    }
    #region forcamera
   
    bool once;
    int camecount;
 
    #endregion
}
