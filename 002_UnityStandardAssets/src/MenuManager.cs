/*
 * Runs the main menu. At Awake it finds its screens, notification panels and texts by name, and
 * from then on changeMode shows one screen at a time, remembering the last menu, levels or
 * cybersphere screen so dialogs can return to it. Unlock state for levels and player models lives
 * in PlayerPrefs keys, and unlocking spends crystals through CrystalsManager. Its change event
 * feeds ShowNotification, which fades a plus or minus panel and refreshes the counter. Ad results,
 * carousel snaps and model choice arrive as static events, subscribed in OnEnable and removed in
 * OnDisable. A GetSplash flag decides whether Start plays the splash or opens the menu directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SmartLocalization;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;


public class MenuManager : MonoBehaviour
{
    private Button btnPlayerModelActivate;
    private Button btnPlayerModelBuy;
    private Button btnPlayerModelPurchase;

    private GameObject EventSystem;
    private GameObject menuUI;
    private GameObject levelsUI;
    private GameObject notEnoughCrystalsUI;
    private GameObject unlockForCrystalsUI;
    private GameObject supportUI;
    private GameObject noAdUI;
    private GameObject getCrystalsUI;
    private GameObject gpLoginUI;
    private GameObject splashUI;
    private GameObject cybersphereSelectUI;
    private GameObject gpSignedInPanel;
    private AudioSource clickSource;

    /// <summary>
    /// Crystals added by videoAdSuccess for each finished rewarded video.
    /// </summary>
    private int rewardedVideoPrice = 1;

    private int _levelsUnlocked;
    /// <summary>
    /// Scratch values for the button prepareLevelsList is handling; they carry over from one loop
    /// iteration to the next.
    /// </summary>
    private int targetUnlocked;
    private int levNum;
    /// <summary>
    /// targetLevel and levelPrice are set by leadLevel and read by unlockLevel, so unlockLevel
    /// charges the price of the most recent request.
    /// </summary>
    private int targetLevel;
    private int levelPrice;
    /// <summary>
    /// playerModelPrice and playerModelSnap come from the latest PlayerModelSnapChange call;
    /// ChooseModel and unlockPlayerModel act on them.
    /// </summary>
    private int playerModelPrice;
    private int playerModelSnap;
    /// <summary>
    /// The mode last passed to changeMode. After "previous" the recursive call overwrites it with
    /// the real screen: e.g. "previous" with previousScreen "levels" leaves it as "levels".
    /// </summary>
    private string currentMode;
    private string currentProduct;
    /// <summary>
    /// Starts empty, so a "previous" before any home screen was shown hides every screen and
    /// activates none, since no case matches.
    /// </summary>
    private string previousScreen = string.Empty;
    private Image lockedImg;
    private Image unlockedImg;
    public int rewardQty = 250;
    /// <summary>
    /// Stops leadLevel from loading a scene twice on repeated taps; OnEnable clears it.
    /// </summary>
    private bool loadingScene;
    private AdManager adManager;

    public string zoneId;

    /// <summary>
    /// Screens changeMode hides before showing one. Filled once by FindComponents; entries can be
    /// null when a lookup by name fails, which is why the loops check for null.
    /// </summary>
    private List<GameObject> uiScreens = new List<GameObject>();
    /// <summary>
    /// Fading panels, reset to alpha 0 on Awake, enable, disable and each new notification.
    /// </summary>
    private List<CanvasGroup> notifications = new List<CanvasGroup>();
    /// <summary>
    /// Rebuilt from the hierarchy on every prepareLevelsList call; unlockLevel searches it by level
    /// number.
    /// </summary>
    private List<LevelButton> levelButtons;
    private Text targetTxt;
    private Text levelPriceText;
    private Text lockMessageText;
    private Text crystalsText;
    private Text playText;
    private Text exitText;
    private Text unlockForCrystalCoutText;
    private Text minusNotificationText;
    private Text plusNotificationText;
    private Slider loadingSlider;
    private CanvasGroup plusNotificationCG;
    private CanvasGroup minusNotificationCG;
    private CanvasGroup gpLoginFailedNotificationCG;
    // The notification being shown; a new one stops it, so two fades never run at once.
    private Coroutine notificationCour;


    /// <summary>
    /// Localisation and crystals are initialised before FindComponents, which writes the crystal
    /// count into its text.
    /// </summary>
    void Awake()
    {
     
        Resources.UnloadUnusedAssets();

       GooglePlayGames.PlayGamesPlatform.Activate();

        //init SmartLocalisation
        LocalisationManager.Initialise();

        //init CrystalsManager

        CrystalsManager.Initialise();

        //find components
       

        uiScreens.Clear();
        notifications.Clear();
       
        FindComponents();
        

        // Notification panels start fully transparent and only become visible through
        // ShowNotificationCour.
        foreach (CanvasGroup cg in notifications)
        {
            if (cg != null)
            {
                cg.alpha = 0;
            }
            
        }
        

        

        //fix buttons after back from game 
        EventSystem.gameObject.SetActive(false);
        EventSystem.gameObject.SetActive(true);

        


        
    }

    /// <summary>
    /// Runs after Awake and OnEnable, so adManager has already been found.
    /// </summary>
    void Start()
    {
        //cache ads
        adManager.startCacheAds();
        
        // ShowFlashEffect advances with scaled Time.deltaTime, so a timeScale of 0 would freeze
        // it.
        Time.timeScale = 1f;

        //show splash screen only after full quit
        if (PlayerPrefs.GetInt("GetSplash", 1) == 1)
        {
            StartCoroutine(ShowSplashScreen());
            PlayerPrefs.SetInt("GetSplash", 0);
            PlayerPrefs.Save();
        }
        else
            //move to menu if in game 
            changeMode("menu");
        
    }

    public void changeMode(string mode)
    {
        // Hides every screen in uiScreens, then activates only the one named by mode; an unknown
        // mode leaves all screens hidden. Only menu, levels and cyberspheres update
        // previousScreen, so dialogs such as unlock or getcrystals return to the last of those.
        Time.timeScale = 1f;  
        // отключает все screens activ
        foreach(GameObject screen in uiScreens)
        {
            if(screen != null)
            {
                screen.SetActive(false);
            }
        }



        // Enables только одного выбранного screen
        // в зависимости от выбранного 

       



        currentMode = mode;

        switch (mode)
        {
           
            // Recursing on previousScreen is safe because previousScreen is only ever set to
            // "menu", "levels" or "cyberspheres", never to "previous".
            case "previous":
                changeMode(previousScreen);
                break;
            case "menu":
                menuUI.gameObject.SetActive(true);
                previousScreen = mode;
                // The signed-in panel's Canvas follows Play Games authentication each time the
                // menu opens.
                gpSignedInPanel.GetComponent<Canvas>().enabled = GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated();
                break;
            case "levels":
                levelsUI.gameObject.SetActive(true);
                // Rebuilt on every visit so lock images match the current PlayerPrefs.
                prepareLevelsList();
                previousScreen = mode;
                Resources.UnloadUnusedAssets();

                break;
            case "gpLogin":
                gpLoginUI.gameObject.SetActive(true);
                break;
            case "splash":
                splashUI.gameObject.SetActive(true);
                break;
            case "unlock":
                unlockForCrystalsUI.gameObject.SetActive(true);
                break;
            case "notenougth":
                notEnoughCrystalsUI.gameObject.SetActive(true);
                // The ad cache is restarted whenever a screen that offers a video opens.
                adManager.startCacheAds();
                break;
            case "support":
                supportUI.gameObject.SetActive(true);
                break;
            case "noad":
                noAdUI.gameObject.SetActive(true);
                break;
            case "getcrystals":
                getCrystalsUI.gameObject.SetActive(true);
                adManager.startCacheAds();
                break;
            case "cyberspheres":
                cybersphereSelectUI.gameObject.SetActive(true);
                previousScreen = mode;
                break;

        }
    }
    /// <summary>
    /// Scans every button under the levels screen, including inactive ones, whose name starts with
    /// btnLevelSelect_. For each it parses the level number, shows or hides the lock image from
    /// LevelUnlocked_N, writes the price into its text, hides the unlocked image and records a
    /// LevelButton.
    /// </summary>
    private void prepareLevelsList()
    {
        //clear list before fill
        levelButtons.Clear();

        Button[] buttons = levelsUI.GetComponentsInChildren<Button>(true);
            
        foreach (Button button in buttons)
        {
                
            if (button.name.StartsWith("btnLevelSelect_"))              
            {
                // Only the first run of digits counts: btnLevelSelect_12 gives level 12.
                Match match = Regex.Match(button.name, @"(\d+)");
                if (match.Success)
                {
                    levNum = int.Parse(match.Groups[1].Value);
                }

                //asign locked and unlocked images
                Image[] images = button.GetComponentsInChildren<Image>(true);

                foreach (Image image in images)
                {

                    if (image.name == "LockedImage")
                    {
                        lockedImg = image;
                    }

                    if (image.name == "UnlockedImage")
                    {
                        unlockedImg = image;
                    }
                }

                //asign texts
                Text[] texts = button.GetComponentsInChildren<Text>(true);

                foreach (Text text in texts)
                {
					// If several texts are not named PriceText, targetTxt ends as the last one in
					// hierarchy order.
					if (text.name != "PriceText")
						targetTxt = text;
                    if (text.name == "PriceText")
                        levelPriceText = text;

                }
                // A missing key is written as 0 and saved, so later GetInt calls for this level
                // find an explicit value.
                if (PlayerPrefs.HasKey("LevelUnlocked_" + levNum))
                {                        
                    if (PlayerPrefs.GetInt("LevelUnlocked_" + levNum) == 1)
                    {
                        targetUnlocked = 1;
                        
                    }
                    else
                        targetUnlocked = 0;

                }
                else
                {
                    PlayerPrefs.SetInt("LevelUnlocked_" + levNum, 0);
                    PlayerPrefs.Save();
                    targetUnlocked = 0;
                }
                if (targetUnlocked == 1)
                {
                        lockedImg.gameObject.SetActive(false);
                }
                else
                {
                    lockedImg.gameObject.SetActive(true);
                }
                    

                // The price is the level number minus one, so level 1 costs 0 and level 5 costs 4;
                // leadLevel charges the same amount.
                levelPriceText.text = (levNum - 1).ToString();

                // The unlocked image stays transparent until ShowFlashEffect briefly shows it
                // after a purchase.
                if (unlockedImg != null)
                    unlockedImg.GetComponent<CanvasGroup>().alpha = 0;

                //add new button to buttons list
                levelButtons.Add(new LevelButton(levNum, targetUnlocked, targetTxt, levelPriceText, lockedImg, unlockedImg));

                    

            }

            
        }

        return;
    }




    public void Rate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.cyteno.cybersphere");
    }

    public void ShowAd(string type)
    {
        switch (type) {
        case "video":
            adManager.startShowVideoAds ();
            break;
        case "static":
            ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
            break;
        default:
            break;
        }
    }


    // unlock in levels list
    public void leadLevel(int level)
    {
        // An unlocked level loads the scene whose build index equals the level number. A locked
        // level is bought at once when crystals suffice: level 4 with 5 crystals costs 3 and
        // unlocks, while with 2 crystals the not-enough screen opens.
        targetLevel = level;
        levelPrice = level - 1;
        
        if (PlayerPrefs.GetInt("LevelUnlocked_" + level) == 1)
        {
            if (!loadingScene)
            {
                loadingScene = true;
                Resources.UnloadUnusedAssets();
                SceneManager.LoadScene(level);

            }

            return;
        }


        // The test is count minus price at least 0, so having exactly the price is enough.
        if (CrystalsManager.getCrystalsCount() - levelPrice >= 0)
        {
            unlockForCrystalCoutText.text = levelPrice.ToString();
            unlockLevel();
            
        }
        else
            changeMode("notenougth");

        // Removing before adding keeps each handler registered once, because += on an event adds a
        // duplicate delegate every time.
        eventsUnSubscribe();
        eventsSubscribe();
        
    }


    /// <summary>
    /// Saves the unlock for targetLevel, deducts levelPrice through CrystalsManager, rebuilds the
    /// list so the lock image disappears, then flashes the matching button.
    /// </summary>
    public void unlockLevel()
    {
        print("unlockLevel");
        

        PlayerPrefs.SetInt("LevelUnlocked_" + targetLevel, 1);
        PlayerPrefs.Save();
        CrystalsManager.changeCrystalsCount(-levelPrice);

        prepareLevelsList();
        // The list must be rebuilt first, because this loop looks for the fresh LevelButton with
        // the target number.
        foreach (LevelButton button in levelButtons)
        {
            if (button.lnum == targetLevel)
            {
                StartCoroutine(ShowFlashEffect(button.luimage));
                break;
            }
        }
    }

    /// <summary>
    /// Fades the chosen panel in and out using real time, so it still runs when timeScale is 0.
    /// maxShowTime is split into sixths: one to fade in, three to hold, one to fade out, and the
    /// last is unused. With 3 s that is 0.5 s in, 1.5 s held and 0.5 s out.
    /// </summary>
    private IEnumerator ShowNotificationCour(float maxShowTime, string notificationType, int value)
    {
        // Hides any notification still visible from an earlier call that was stopped mid-fade.
        foreach (CanvasGroup cg in notifications)
        {
            if (cg != null)
            {
                cg.alpha = 0;
            }
        }

        CanvasGroup uiNotificationCanvas = null;
        switch (notificationType)
        {
            // An empty type means a crystal change. A positive value uses the plus panel with a "+
            // " prefix. Zero or negative uses the minus panel and prints the value with its own
            // sign, e.g. -4 shows "-4".
            case "":
                if (value > 0)
                {
                    uiNotificationCanvas = plusNotificationCG;
                    plusNotificationText.text = "+ " + value;

                }
                else
                {
                    uiNotificationCanvas = minusNotificationCG;
                    minusNotificationText.text = value.ToString();
                }
                break;
            case "loginFailed":
                uiNotificationCanvas = gpLoginFailedNotificationCG;
                break;
        }
        
        float partTime = maxShowTime / 6f;

        float pauseEndTime = Time.realtimeSinceStartup + partTime;
        float pauseStartTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            // Alpha rises linearly from 0 toward 1 over the first part.
            uiNotificationCanvas.alpha = (Time.realtimeSinceStartup - pauseStartTime) / partTime;
            yield return 0;
        }

        pauseEndTime = Time.realtimeSinceStartup + partTime * 3;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {

            yield return 0;
        }

        pauseEndTime = Time.realtimeSinceStartup + partTime;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            // Alpha falls linearly from 1 toward 0 as the end time approaches.
            uiNotificationCanvas.alpha = (pauseEndTime - Time.realtimeSinceStartup) / partTime;

            yield return 0;

        }
        

        yield break;
    }

    /// <summary>
    /// Fades the image's CanvasGroup from 1 toward 0 over one second of scaled time; the image must
    /// carry a CanvasGroup, or GetComponent returns null.
    /// </summary>
    private IEnumerator ShowFlashEffect(Image image)
    {
        CanvasGroup uiTargetCanvasGroup = image.GetComponent<CanvasGroup>();
        float showTime = 0f;
        float maxShowTime = 1f;
        while (showTime < maxShowTime)
        {
            uiTargetCanvasGroup.alpha = (maxShowTime - showTime) / maxShowTime;
            showTime += Time.deltaTime;
            yield return 0;
        }
        yield break;
    }


    //draw DELTA notification in bottom panel
    public void ShowNotification(string notificationType)
    {
        // Used for messages that are not crystal changes, such as loginFailed, and passes a change
        // of 0.
        float maxShowTime = 3f;
        int changeCount = 0;

        if (notificationCour != null) StopCoroutine(notificationCour);
        notificationCour = StartCoroutine(ShowNotificationCour(maxShowTime, notificationType, changeCount));
    }

    /// <summary>
    /// Refreshes the crystal counter and fades in the change. A gain that arrives while a dialog is
    /// open, so currentMode differs from previousScreen, returns to the last home screen: a gain on
    /// getcrystals goes back to menu or levels.
    /// </summary>
    public void ShowNotification(int changeCount)
    {
        float maxShowTime = 3f;
        crystalsText.text = CrystalsManager.getCrystalsCount().ToString();
        string notificationType = "";

        if (notificationCour != null) StopCoroutine(notificationCour);
        notificationCour = StartCoroutine(ShowNotificationCour(maxShowTime, notificationType, changeCount));

        if (currentMode != previousScreen && changeCount>0)
        {
            changeMode("previous");
        }
    }

    //button sound
    public void clickPlay()
    {
        if (SoundHandler.enableClicks && clickSource != null)
        {
            clickSource.Play();
        }
    }

    /// <summary>
    /// Shows the splash for one real-time second. It then fills the slider for another second:
    /// value = 10 × (0.1 + elapsed), starting at 1 and reaching the maximum of 10 after 0.9 s,
    /// where the Slider clamps it. Finally it opens the menu and, if GPautologin is 1, signs in
    /// without opening the leaderboard.
    /// </summary>
    private IEnumerator ShowSplashScreen()
    {
        changeMode("splash");

        float pauseTime = 1f;
        float pauseEndTime = Time.realtimeSinceStartup + pauseTime;
        float pauseStartTime;
        //wait for components to load
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }

        //logo timeout
        pauseTime = 1f;
        pauseEndTime = Time.realtimeSinceStartup + pauseTime;
        pauseStartTime = Time.realtimeSinceStartup;

        
        loadingSlider.maxValue = 10;
        loadingSlider.value = 0;

        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            loadingSlider.value = loadingSlider.maxValue * (0.1f + (Time.realtimeSinceStartup - pauseStartTime) / pauseTime);
            yield return 0;
        }

        changeMode("menu");

        if (PlayerPrefs.GetInt("GPautologin", 0) == 1)
        {
            GPsignIn(false);
        }

        yield break;

    }


    //set snapping cybersphere
    private void PlayerModelSnapChange(int modelNum, string productId, int modelPrice)
    { 
        // Handles a carousel snap by storing the model, price and product id, then moving all
        // three action buttons to the hidden offset (0, -100). One button returns to the anchor
        // origin: Activate if PlayerModelUnlocked_N is 1, Buy for crystals if productId is empty,
        // otherwise Purchase, whose PriceHelper is given the product id.
        playerModelSnap = modelNum;
        playerModelPrice = modelPrice;
        currentProduct = productId;

        btnPlayerModelActivate = GameObject.Find("btnPlayerModelActivate").GetComponent<Button>();
        btnPlayerModelBuy = GameObject.Find("btnPlayerModelBuy").GetComponent<Button>();
        btnPlayerModelPurchase = GameObject.Find("btnPlayerModelPurchase").GetComponent<Button>();

        Vector2 shownPosition = new Vector2(0, 0);
        Vector2 hiddenPosition = new Vector2(0, -100);

        btnPlayerModelBuy.GetComponent<RectTransform>().anchoredPosition = hiddenPosition;
        btnPlayerModelActivate.GetComponent<RectTransform>().anchoredPosition = hiddenPosition;
        btnPlayerModelPurchase.GetComponent<RectTransform>().anchoredPosition = hiddenPosition;
        
       

        if (PlayerPrefs.GetInt("PlayerModelUnlocked_" + modelNum) == 1)
        {
             
           btnPlayerModelActivate.GetComponent<RectTransform>().anchoredPosition = shownPosition;
        }
        else if(productId == string.Empty)
        {
            btnPlayerModelBuy.GetComponent<RectTransform>().anchoredPosition = shownPosition;
        }
        else
        {
            btnPlayerModelPurchase.GetComponent<RectTransform>().anchoredPosition = shownPosition;
 
            btnPlayerModelPurchase.GetComponentInChildren<PriceHelper>().SetProductId(productId);
        }

    }

    public void BuyProduct()
    {
        // Buys currentProduct, which the last carousel snap set, through the PurchasesManager
        // found by name.
        CompleteProject.PurchasesManager shop = GameObject.Find("PurchasesManager").GetComponent<CompleteProject.PurchasesManager>();

        shop.BuyProduct(currentProduct);

    }

    public void ChooseModel()
    {
        // An unlocked model becomes ActivePlayerModel, the player is respawned and the menu opens,
        // returning before the resubscribe below. A locked model costs playerModelPrice when the
        // count suffices; otherwise the not-enough screen opens.
        if (PlayerPrefs.GetInt("PlayerModelUnlocked_" + playerModelSnap) == 1)
        {
            PlayerPrefs.SetInt("ActivePlayerModel", playerModelSnap);

            GameObject.Find("PlayerSpawner").GetComponent<PlayerSpawner>().PlayerSpawn();
            changeMode("menu");
            return;
        }
        else if (CrystalsManager.getCrystalsCount() - playerModelPrice >= 0)
        {
            unlockForCrystalCoutText.text = playerModelPrice.ToString();
            unlockPlayerModel();

        }
        else
            changeMode("notenougth");

        eventsUnSubscribe();
        eventsSubscribe();

    }

    public void unlockPlayerModel()
    {
         // Calling PlayerModelSnapChange again after saving the unlock swaps the visible button to
         // Activate. The crystals are deducted afterwards.
         PlayerPrefs.SetInt("PlayerModelUnlocked_" + playerModelSnap, 1);
         PlayerPrefs.Save();

         PlayerModelSnapChange(playerModelSnap, currentProduct, playerModelPrice);

         CrystalsManager.changeCrystalsCount(-playerModelPrice);


    }

    public void exit()
    {
        // Saved before quitting so the next launch shows the splash.
        PlayerPrefs.SetInt("GetSplash", 1);
        PlayerPrefs.Save();
        Application.Quit();
    }

    public void videoAdSuccess()
    {
        // Adds rewardedVideoPrice crystals, 1 by default, then returns to the last home screen.
        CrystalsManager.changeCrystalsCount(rewardedVideoPrice);

        changeMode("previous");
    }

    public void videoAdFail()
    {
        changeMode("noad");
    }

    public void videoAdSkipped()
    {
        changeMode("previous");
    }

    ///google Play games///
    public void GPsignIn(bool fromButton)
    {
        // If already authenticated, it only shows the panel, plus the leaderboard when the call
        // came from a button. Otherwise Social.localUser.Authenticate reports later through the
        // callback. Success stores GPautologin 1 so the splash signs in on the next launch;
        // failure stores 0, hides the panel and shows loginFailed. Only button-started attempts
        // leave the current screen through "previous".
        if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
        {
            gpSignedInPanel.GetComponent<Canvas>().enabled = true;

            if (fromButton)
            {
                ShowLeaderboard();
            }
        }
        else
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    if (fromButton)
                    {
                        ShowLeaderboard();
                        changeMode("previous");
                    }

                    PlayerPrefs.SetInt("GPautologin", 1);
                    PlayerPrefs.Save();
                    gpSignedInPanel.GetComponent<Canvas>().enabled = true;
                }
                else
                {
                    if (fromButton)
                    {
                        changeMode("previous");
                    }

                    ShowNotification("loginFailed");
                    PlayerPrefs.SetInt("GPautologin", 0);
                    PlayerPrefs.Save();
                    gpSignedInPanel.GetComponent<Canvas>().enabled = false;
                }
            });
        }
    }

    public void GPsignOut()
    {
        if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
        {
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
            PlayerPrefs.SetInt("GPautologin", 0);
            PlayerPrefs.Save();
        }
        // The panel's visibility is read back from the platform after the sign-out attempt, not
        // assumed.
        gpSignedInPanel.GetComponent<Canvas>().enabled = GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated();
    }

    public void ShowLeaderboard()
    {
        if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
        {
            Social.ShowLeaderboardUI(); // calling Phone Services leaderboard:
        }
        else
        {
            // Without authentication the login screen opens instead of the leaderboard.
            changeMode("gpLogin");
        }
    }


    void OnEnable()
    {
        // OnEnable runs after Awake, so the notifications list is already filled; resetting
        // loadingScene lets a level load again.
        Resources.UnloadUnusedAssets();
        loadingScene = false;

        eventsSubscribe();

        foreach (CanvasGroup cg in notifications)
        {
            if (cg != null)
            {
                cg.alpha = 0;
            }
        }
    }

    /// <summary>
    /// StopAllCoroutines can leave a panel half faded, so alphas are reset to hide it.
    /// </summary>
    void OnDisable()
    {
        eventsUnSubscribe();
        StopAllCoroutines();
        foreach (CanvasGroup cg in notifications)
        {
            if (cg != null)
            {
                cg.alpha = 0;
            }
        }
    }

    /// <summary>
    /// These are static events, so they keep a reference to this object until eventsUnSubscribe
    /// removes the handlers.
    /// </summary>
    void eventsSubscribe()
    {
        AdManager.onVideoAdShowFinished += videoAdSuccess;
        AdManager.onVideoAdShowFailed += videoAdFail;
        AdManager.onVideoAdShowSkipped += videoAdSkipped;

        ScrollSnap.PlayerModelSnapEvent += PlayerModelSnapChange;
        ButtonsListener.PlayerModelChooseEvent += ChooseModel;
        
        // The method group binds to the ShowNotification overload that matches the event's
        // delegate signature.
        CrystalsManager.OnChangeCrystalsCount += ShowNotification;
    }

    void eventsUnSubscribe()
    {
        AdManager.onVideoAdShowFinished -= videoAdSuccess;
        AdManager.onVideoAdShowFailed -= videoAdFail;
        AdManager.onVideoAdShowSkipped -= videoAdSkipped;

        ScrollSnap.PlayerModelSnapEvent -= PlayerModelSnapChange;
        ButtonsListener.PlayerModelChooseEvent -= ChooseModel;
        
        CrystalsManager.OnChangeCrystalsCount -= ShowNotification;
    }


    // Update is called once per frame
    void Update()
    {
        // GetKey is true on every frame the key is held, and the only case is default, so Escape
        // returns to the menu from any mode.
        if (Input.GetKey(KeyCode.Escape))
        {
            switch (currentMode)
            {
                default:
                    changeMode("menu");
                    break;
            }
        }
        

    }
    //invoke function when app on quit
    void OnApplicationQuit()
    {
        Debug.Log("quit");

        PlayerPrefs.SetInt("GetSplash", 1);
        PlayerPrefs.Save();
    }
    public void OnApplicationPause(bool paused)
    {
        Debug.Log("quit");
        // Set only when the app goes to the background, not when it comes back. There is no Save
        // here, so this value reaches disk only when PlayerPrefs is saved later.
        if (paused) PlayerPrefs.SetInt("GetSplash", 1);
    }
    //find links to the components in canvas
    void FindComponents()
    {
        EventSystem = GameObject.Find("EventSystem");

        menuUI = GameObject.Find("MenuUI");
        uiScreens.Add(menuUI);

        levelsUI = GameObject.Find("LevelSelectUI");
        uiScreens.Add(levelsUI);

        unlockForCrystalsUI = GameObject.Find("UnlockForCrystalsUI");
        uiScreens.Add(unlockForCrystalsUI);

        notEnoughCrystalsUI = GameObject.Find("NotEnoughCrystalsUI");
        uiScreens.Add(notEnoughCrystalsUI);

        supportUI = GameObject.Find("SupportUI");
        uiScreens.Add(supportUI);

        

        noAdUI = GameObject.Find("NoAdUI");
        uiScreens.Add(noAdUI);

        getCrystalsUI = GameObject.Find("GetCrystalsUI");
        uiScreens.Add(getCrystalsUI);

        splashUI = GameObject.Find("SplashUI");
        uiScreens.Add(splashUI);

        gpLoginUI = GameObject.Find("GPLoginUI");
        uiScreens.Add(gpLoginUI);

        cybersphereSelectUI = GameObject.Find("CybersphereSelectUI");
        uiScreens.Add(cybersphereSelectUI);

        // Not added to uiScreens, so changeMode never hides it; its Canvas is toggled instead.
        gpSignedInPanel = GameObject.Find("GPSignedInPanel");
        

        loadingSlider = GameObject.Find("LoadingSlider").GetComponent<Slider>();

        btnPlayerModelActivate = GameObject.Find("btnPlayerModelActivate").GetComponent<Button>();
        btnPlayerModelBuy = GameObject.Find("btnPlayerModelBuy").GetComponent<Button>();
        btnPlayerModelPurchase = GameObject.Find("btnPlayerModelPurchase").GetComponent<Button>();

        plusNotificationCG = GameObject.Find("PlusNotificationCG").GetComponent<CanvasGroup>();
        notifications.Add(plusNotificationCG);

        minusNotificationCG = GameObject.Find("MinusNotificationCG").GetComponent<CanvasGroup>();
        notifications.Add(minusNotificationCG);

        gpLoginFailedNotificationCG = GameObject.Find("GpLoginFailedNotificationCG").GetComponent<CanvasGroup>();
        notifications.Add(gpLoginFailedNotificationCG);

        unlockForCrystalCoutText = GameObject.Find("UnlockForCrystalCoutText").GetComponent<Text>();

        minusNotificationText = GameObject.Find("MinusNotificationText").GetComponent<Text>();
        plusNotificationText = GameObject.Find("PlusNotificationText").GetComponent<Text>();

        crystalsText = GameObject.Find("CrystalCoutText").GetComponent<Text>();

        adManager=GameObject.Find("Chartboost").GetComponent<AdManager>();

        clickSource = GetComponent<AudioSource>();

        // Created here so prepareLevelsList can clear and refill it.
        levelButtons = new List<LevelButton>();

        crystalsText.text = CrystalsManager.getCrystalsCount().ToString();

        // Level 1 and model 0 are marked unlocked on every Awake where they are still 0, then
        // everything is saved once.
        if (PlayerPrefs.GetInt("LevelUnlocked_" + 1, 0) == 0)
        {
            PlayerPrefs.SetInt("LevelUnlocked_" + 1, 1);
        }

        if (PlayerPrefs.GetInt("PlayerModelUnlocked_" + 0, 0) == 0)
        {
            PlayerPrefs.SetInt("PlayerModelUnlocked_" + 0, 1);
        }
        
        PlayerPrefs.Save();
    }



}
