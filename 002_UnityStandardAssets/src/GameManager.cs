/*
 * Runs a level's UI. It switches screens by mode string, sets game speed for each screen, and
 * shows score, crystal, wave and notification fades. It also reports scores and handles ads,
 * sign-in and sharing. Awake looks up scene objects by name and fills the screen and notification
 * lists. OnEnable subscribes to static events from the ad, director, shooter, bonus and crystal
 * classes, and Start enters "game" mode. Most actions end in changeMode, which hides every
 * registered screen before showing one. The "previous" mode re-enters the last screen that
 * recorded itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System;
using ChartboostSDK;
using GooglePlayGames;
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;


public class GameManager : MonoBehaviour {
	public delegate void RepairEvent();
	/// <summary>
	/// Raised by Repair after one crystal is spent; subscribers perform the repair itself.
	/// </summary>
	public static event RepairEvent OnRepair;
	public delegate void RecieveBonusEvent();
	/// <summary>
	/// Raised by RecieveAmmoPack after one crystal is spent, in the same way as OnRepair.
	/// </summary>
	public static event RecieveBonusEvent OnRecieveBonus;
	[SerializeField]
	float flashSpeed = 1f;
	[SerializeField]
	Color flashColorDamage = new Color(1f, 0f, 0f, 0.2f);
	[SerializeField]
	Color flashColorBonus = new Color (0f, 1f, 0f, 0.2f);
	[SerializeField]
	int rewardedVideoPrice = 1;
	[SerializeField]
	int adCrystalsCounterStart = 3;
	[SerializeField]
	GameObject gameUI;
	[SerializeField]
	GameObject gameOverUI;
	[SerializeField]
	GameObject gamePauseUI;
	[SerializeField]
	GameObject orbitalSupportUI;
	[SerializeField]
	GameObject orbitalSupportGameOverUI;
	[SerializeField]
	GameObject notEnoughCrystalsUI;
	[SerializeField]
	GameObject notEnoughCrystalsAdUI;
	[SerializeField]
	GameObject gpLoginUI;
	[SerializeField]
	GameObject noAdUI;
	[SerializeField]
	GameObject tutorialUI;
	[SerializeField]
	Canvas gameUICanvas;
	[SerializeField]
	Image screenFlashImage;
	[SerializeField]
	Text waveNumberText;
	[SerializeField]
	Text scoreText;
	[SerializeField]
	Text gameOverScoreText;
	[SerializeField]
	Text crystalsText;

	/// <summary>
	/// Last mode that records itself (game, orbitalsupport, orbitalsupportgameover, gameOver);
	/// "previous" re-enters it. Pause, tutorial, login, noad and the not-enough screens never
	/// record themselves, so leaving them returns to the screen beneath.
	/// </summary>
	string previousScreen = String.Empty;
	/// <summary>
	/// Built by GameOverHandler; Share sends whatever text was built last.
	/// </summary>
	string shareText;
	/// <summary>
	/// After changeMode("previous") this holds the resolved mode, not "previous", because the
	/// recursive call overwrites it; Update reads it.
	/// </summary>
	string currentMode;
	string weaponButtonAmmoTextNow;

	Color flashColor;

	int gameScore;
	/// <summary>
	/// Rewarded videos still on offer; videoAdSuccess lowers it, and at zero the not-enough mode
	/// opens the screen without the ad offer.
	/// </summary>
	int adCrystalsCounter;

	/// <summary>
	/// Guard so only one wave message shows; wave events arriving while one is visible are dropped.
	/// </summary>
	bool waveMessageDisplay;

	GameObject adCount;
	GameObject activeWeaponButton;
	GameObject activeWeaponButtonNow;
	GameObject activeWeaponButtonBackground;
	AdManager adManager;
	Text activeWeaponButtonTextField;
	Text minusNotificationText;
	Text plusNotificationText;
	public AudioSource clickSource;
	public AudioSource bonusSource;
	AudioSource musicSource;
	CanvasGroup plusNotificationCG;
	CanvasGroup minusNotificationCG;
	CanvasGroup gpLoginFailedNotificationCG;
	CanvasGroup noOrbitalSupportNotificationCG;
	CanvasGroup waveNumberImage;
	GameObject EventSystem;

	List<GameObject> weaponButtons = new List<GameObject>();
	List<Text> weaponButtonsTexts = new List<Text>();
	List<Transform> weaponButtonsBackgrounds = new List<Transform>();
	/// <summary>
	/// Screens that every changeMode hides. The game HUD is not in this list; changeMode hides it
	/// by disabling its Canvas instead.
	/// </summary>
	List<GameObject> uiScreens = new List<GameObject>();
	/// <summary>
	/// The four notification groups; all are zeroed before and after each notification and on
	/// enable and disable.
	/// </summary>
	List<CanvasGroup> notifications = new List<CanvasGroup> ();
	// The notification being shown; a new one stops it, so two fades never run at once.
	Coroutine notificationCour;


	/// <summary>
	/// Managers are initialised before FindComponents because FindComponents reads the crystal
	/// count into its label.
	/// </summary>
	void Awake () {
		LocalisationManager.Initialise ();
		CrystalsManager.Initialise ();
		uiScreens.Clear ();
		notifications.Clear ();

		FindComponents ();
	}
	/// <summary>
	/// Start runs after OnEnable, so every event is already subscribed when the first mode is set.
	/// </summary>
	void Start () {

		adCrystalsCounter = adCrystalsCounterStart;
		adManager.startCacheAds();
		EventSystem = GameObject.Find("EventSystem");
		EventSystem.gameObject.SetActive(false);
		EventSystem.gameObject.SetActive(true);
		// May chain straight into "tutorial" on the first run.
		changeMode ("game");

	}
	void OnEnable () {
		
		// Replaces the serialized canvas with the Canvas on the gameUI object that Awake found;
		// Awake runs before OnEnable.
		gameUICanvas = gameUI.GetComponent<Canvas> ();

		eventsSubscribe ();

		// Clears overlays, so a flash or fade cut short by disabling is not left on screen when
		// the object comes back.
		screenFlashImage.color = Color.clear;
		waveNumberImage.alpha = 0;
		foreach (CanvasGroup currentCG in notifications) {
			if (currentCG != null)
				currentCG.alpha = 0;
		}
	}
	void OnDisable () {

		eventsUnSubscribe ();
		foreach (CanvasGroup currentCG in notifications) {
			if (currentCG != null)
				currentCG.alpha = 0;
		}
	}

	/// <summary>
	/// Non-zero small time scales slow the game behind an overlay rather than freezing it. Fades
	/// that use Time.realtimeSinceStartup still run at full speed. Unknown modes only hide the
	/// screens and the HUD.
	/// </summary>
	public void changeMode (string mode) {
		// The HUD canvas is disabled first, and only "game" re-enables it, so every other mode
		// hides the HUD.
		if (gameUICanvas != null) {
			gameUICanvas.enabled = false;

		}

		foreach (GameObject ui in uiScreens) {
			if (ui != null)
				ui.SetActive (false);
		}
		
		currentMode = mode;
		switch (mode) {
		case "tutorial":
			Time.timeScale = 0.01f;
			tutorialUI.gameObject.SetActive (true);
			break;
		case "previous":
			// For example, with previousScreen "orbitalsupport" this reopens that screen at time
			// scale 0.1.
			changeMode (previousScreen);
			break;
		case "game":
			try {
				Time.timeScale = 1f;
				gameUICanvas.enabled = true;
			}catch{
			}
			previousScreen = mode;
			// The tutorial appears once per device, and only if the player has at least one
			// crystal. The flag is saved before the switch, so a crash during the tutorial does
			// not show it again.
			if (PlayerPrefs.GetInt ("TutorialShown") == 0 && CrystalsManager.getCrystalsCount () > 0) {
				PlayerPrefs.SetInt ("TutorialShown", 1);
				PlayerPrefs.Save ();
				changeMode ("tutorial");
			}
			break;
		case "orbitalsupport":
			Time.timeScale = 0.1f;
			orbitalSupportUI.gameObject.SetActive (true);
			previousScreen = mode;
			break;
		case "orbitalsupportgameover":
			Time.timeScale = 0.1f;
			orbitalSupportGameOverUI.gameObject.SetActive (true);
			previousScreen = mode;
			break;
		// With ad rewards left, the ad variant opens and AdManager is asked to cache ads for it.
		case "notenougth":
			if (adCrystalsCounter > 0) {
				Time.timeScale = 0.001f;
				notEnoughCrystalsAdUI.gameObject.SetActive (true);
				adManager.startCacheAds();
			} else {
				Time.timeScale = 0.001f;
				notEnoughCrystalsUI.gameObject.SetActive (true);
			}
			break;
		case "gpLogin":
			Time.timeScale = 0.0001f;
			gpLoginUI.gameObject.SetActive (true);
			break;
		case "gameOver":
			
			Time.timeScale = 1f;
			gameOverUI.gameObject.SetActive (true);

			// Saves the record and reports the score each time this screen opens.
			GameOverHandler ();
			previousScreen = mode;
			break;
		case "pause":
			Time.timeScale = 0.0001f;
			gamePauseUI.gameObject.SetActive (true);
			break;
		// "menu" and "exit" leave the time scale unchanged after hiding everything.
		case "menu":
			break;
		case "noad":
			Time.timeScale = 0.0001f;
			noAdUI.gameObject.SetActive (true);
			break;
		case "exit":
			break;
		}
	}
	public void gameOver () {
		StartCoroutine (showGameOverUI());
	}	
	/// <summary>
	/// Waits two seconds of scaled time; if a slowed screen opens meanwhile, the wait stretches (at
	/// 0.1 it takes about 20 real seconds).
	/// </summary>
	IEnumerator showGameOverUI () {
		float waitTime = 0;
		while (waitTime < 2) {
			waitTime += Time.deltaTime;
			yield return 0;
		}
		changeMode ("gameOver");
	}
	/// <summary>
	/// Time.timeScale is global and survives scene loads, so it is reset to 1 before reloading the
	/// active scene.
	/// </summary>
	public void restart () {
		changeMode ("game");
		Time.timeScale = 1f;
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
	public void clickPlay () {
		if (SoundHandler.enableSounds && clickSource != null) {
			clickSource.Play ();
		}
	}
	public void bonusSoundPlay () {
		if (SoundHandler.enableSounds  && bonusSource != null) {
			bonusSource.Play ();
		}
	}
	/// <summary>
	/// Reports the score, then loads scene 0. LoadScene completes later, so the PlayerPrefs write
	/// after it still runs in this call.
	/// </summary>
	public void exit () {
		GameOverHandler ();
		SceneManager.LoadScene(0);
		PlayerPrefs.SetInt ("GetSplash", 0);
		PlayerPrefs.Save ();
	}
	/// <summary>
	/// With fromButton false, only the sign-in runs and the UI is left alone. From a button,
	/// success reports scores, opens the leaderboard and returns to the previous screen, and
	/// failure shows the loginFailed notification.
	/// </summary>
	public void GPsignIn (bool fromButton) {
		if (!PlayGamesPlatform.Instance.IsAuthenticated()) {
			Social.localUser.Authenticate ((bool success) => {
				if (success) {
					if (fromButton) {
						GameOverHandler ();
						ShowLeaderboard();
                        changeMode("previous");
                    }
				} else {
					if (fromButton) {
						ShowNotification ("loginFailed");
						changeMode ("previous");
					}
				}
			});
		} else {
			if (fromButton) {
				GameOverHandler ();
				ShowLeaderboard();
                changeMode("previous");
            }
		}
	}
	/// <summary>
	/// Fed by Director.displayScore; the stored score is what GameOverHandler saves and reports.
	/// </summary>
	public void scoreHandler (int score) {
		gameScore = score;
		if (scoreText != null) {
			scoreText.text = score.ToString();
		}
		if (gameOverScoreText != null) {
			gameOverScoreText.text = score.ToString();
		}
	}
    /// <summary>
    /// Fed by Bonus.OnGetCrystals. Only a positive amount flashes and plays the bonus sound, and
    /// any amount returns to game mode.
    /// </summary>
    public void GetCrystals(int crystalsCount) {
		CrystalsManager.changeCrystalsCount (crystalsCount);
        if (crystalsCount > 0) {
            ScreenFlashHandler("bonus");
        }
        changeMode("game");
    }
	public Text getGameOverText () {
		return gameOverScoreText;
	}
	/// <summary>
	/// Child order under WeaponButtons defines button numbers: the first child is number 1 in
	/// WeaponButtonHandler. A child without a BackgroundActive object adds null.
	/// </summary>
	void findWeaponButtons() {
		GameObject weaponButtonsGO = GameObject.Find("WeaponButtons");
		if (weaponButtonsTexts != null) weaponButtonsTexts.Clear ();
		if (weaponButtonsBackgrounds != null) weaponButtonsBackgrounds.Clear ();
		foreach (Transform child in weaponButtonsGO.transform) {
			weaponButtons.Add(child.gameObject);
			weaponButtonsTexts.Add(child.gameObject.GetComponentInChildren<Text>());
			weaponButtonsBackgrounds.Add(child.FindChild ("BackgroundActive"));
		}
	}
	/// <summary>
	/// Needs at least one crystal; otherwise the not-enough screen opens and nothing is spent.
	/// </summary>
	public void Repair () {
		Debug.Log ("repair");
		if (CrystalsManager.getCrystalsCount () >= 1) {
			CrystalsManager.changeCrystalsCount (-1);
			OnRepair ();
			changeMode ("game");
		} else {
			changeMode ("notenougth");
		}
	}
	public void RecieveAmmoPack() {
		Debug.Log("recieve ammo");
		if (CrystalsManager.getCrystalsCount() >= 1) {
			CrystalsManager.changeCrystalsCount(-1);
			OnRecieveBonus();
			changeMode("game");
		} else {
			changeMode("notenougth");
		}
	}
	/// <summary>
	/// The saved Record only ever grows. The score goes to two boards: a fixed one and the one
	/// getLeaderboard picks for the current scene.
	/// </summary>
	void GameOverHandler () {
		if (gameOverScoreText != null) gameOverScoreText.text = gameScore.ToString();
		if (PlayerPrefs.GetInt ("Record", 0) < gameScore) {
			PlayerPrefs.SetInt ("Record", gameScore);
			PlayerPrefs.Save ();
		}

		Social.ReportScore (gameScore, "YOUR_LEADERBOARD_ID_DEFAULT", (bool success) => {
			if (success) {
				Debug.Log("report scene score success");
			} else { 
				Debug.Log("fail to report scene score");
			}
		});
		Social.ReportScore (gameScore, getLeaderboard(), (bool success) => {
			if (success) {
				Debug.Log("report global score success");
			} else { 
				Debug.Log("fail to report global score");
			}
		});
		shareText = "I've just got " + gameScore + " points while protecting the base from evil robots in amazing #CyberSpere game. Google Play: https://goo.gl/example (FREE)";
	}
	/// <summary>
	/// Builds an Android ACTION_SEND text intent through JNI and starts it from Unity's current
	/// activity, so it only works in an Android player.
	/// </summary>
	public void Share() {
		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
		intentObject.Call<AndroidJavaObject> ("setAction",intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType","text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_SUBJECT"),"SUBJECT");
		intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_TEXT"),shareText);
		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("startActivity", intentObject);
	}
	public void Rate () {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.cybersphere");
	}
	/// <summary>
	/// Without authentication, this opens the login screen, whose button leads to GPsignIn.
	/// </summary>
	public void ShowLeaderboard () {
		if (PlayGamesPlatform.Instance.IsAuthenticated()) {
			PlayGamesPlatform.Instance.ShowLeaderboardUI (getLeaderboard ());
		} else {
			changeMode ("gpLogin");
		}
	}
	/// <summary>
	/// Any type other than "damage" counts as a bonus and plays the bonus sound. StopCoroutine by
	/// name only stops coroutines started by name, so both calls use the string form, and a new
	/// flash replaces a running one.
	/// </summary>
	void ScreenFlashHandler (string flashType) {
		if (flashType == "damage") {
			flashColor = flashColorDamage;
		} else {
			flashColor = flashColorBonus;
			bonusSoundPlay ();
		}
		StopCoroutine ("ScreenFlash");
		StartCoroutine ("ScreenFlash", flashColor);
	}
	/// <summary>
	/// Fades alpha in a straight line; with flashSpeed 1 and the damage colour, the alpha is 0.1
	/// after half a second.
	/// </summary>
	IEnumerator ScreenFlash (Color fColor) {
		float elapsedTime = 0f;
		while (elapsedTime < flashSpeed) {
			screenFlashImage.color = Color.Lerp (fColor, Color.clear, (elapsedTime / flashSpeed));
			elapsedTime += Time.deltaTime;
			yield return 0;
		}
	}
	/// <summary>
	/// "video" goes through AdManager, whose events later call videoAdSuccess, videoAdFail or
	/// videoAdSkipped; "static" shows a Chartboost interstitial; other types do nothing.
	/// </summary>
	public void ShowAd(string type) {
		switch (type) {
		case "video":
			adManager.startShowVideoAds ();
			break;
		case "static":
			Chartboost.showInterstitial (CBLocation.Default);
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// The not-enough screen never records itself, so "previous" returns to the screen beneath it,
	/// such as orbitalsupport.
	/// </summary>
	public void videoAdSuccess () {
		CrystalsManager.changeCrystalsCount (rewardedVideoPrice);
		adCrystalsCounter--;
		if (adCount != null) adCount.GetComponent<Text>().text = adCrystalsCounter.ToString();
		changeMode ("previous");
	}
	public void videoAdFail () {
		changeMode ("noad");
	}
	public void videoAdSkipped () {
		changeMode ("previous");
	}
	/// <summary>
	/// Shows a named notification; the change count of 0 is unused for named types.
	/// </summary>
	public void ShowNotification (string notificationType) {
		float showTime = 3f;
		int changeCount = 0;
		if (notificationCour != null) StopCoroutine (notificationCour);
		notificationCour = StartCoroutine (ShowNotificationCour (showTime, notificationType, changeCount));
	}
	/// <summary>
	/// Subscribed to CrystalsManager.OnChangeCrystalsCount. It refreshes the crystal label, and the
	/// empty type selects the plus or minus notification.
	/// </summary>
	public void ShowNotification (int changeCount) {
		float showTime = 3f;
		crystalsText.text = CrystalsManager.getCrystalsCount ().ToString();
		string notificationType = String.Empty;
		if (notificationCour != null) StopCoroutine (notificationCour);
		notificationCour = StartCoroutine (ShowNotificationCour (showTime, notificationType, changeCount));
	}
	/// <summary>
	/// Uses real time so it runs at normal speed under slowed time scales. Any running notification
	/// is stopped before this starts, and this clears all groups first.
	/// </summary>
	IEnumerator ShowNotificationCour (float maxShowTime, string notificationType, int value) {

		foreach (CanvasGroup cg in notifications) {
			if (cg != null)
				cg.alpha = 0;
		}
		CanvasGroup currentCG = null;

		switch (notificationType) {// Method of showing notifications. if string is empty then plus or minus crystals notifications will be showed
		case "":
			if (value > 0) {
				currentCG = plusNotificationCG;
				// For example, 5 shows "+ 5". A value of 0 or less goes to the minus branch, which
				// shows the number with its own sign, such as "-1".
				plusNotificationText.text = "+ "+value.ToString();
			} else {
				currentCG = minusNotificationCG;
				minusNotificationText.text = value.ToString();
			}
			break;
		case "loginFailed":
			currentCG = gpLoginFailedNotificationCG;
			break;
		case "noOrbitalSupport":
			currentCG = noOrbitalSupportNotificationCG;
			break;
		}
		// With 3 seconds, the part time is 0.5: fade in for 0.5 s, hold for 1.5 s, fade out for
		// 0.5 s, so 2.5 s in all.
		float partTime = maxShowTime / 6;
		float pauseEndTime = (Time.realtimeSinceStartup + partTime);
		float pauseStartTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < pauseEndTime) {
			currentCG.alpha = (Time.realtimeSinceStartup - pauseStartTime) / (partTime);
			yield return 0;
		}
		pauseEndTime = Time.realtimeSinceStartup + (partTime * 3f);
		while (Time.realtimeSinceStartup < pauseEndTime)
			yield return 0;
		pauseEndTime = (Time.realtimeSinceStartup + partTime);
		while (Time.realtimeSinceStartup < pauseEndTime) {
			currentCG.alpha = (pauseEndTime - Time.realtimeSinceStartup) / partTime;
			yield return 0;
		}
		// Hides all notifications at the end.
		foreach (CanvasGroup cg in notifications) {
			if (cg != null)
				cg.alpha = 0;
		}
	}
	/// <summary>
	/// Button numbers are 1-based indexes into the lists that findWeaponButtons fills. Text and
	/// active state are set only when they differ. An ammo text of "-" hides the whole button.
	/// </summary>
	void WeaponButtonHandler (int weaponButtonNum, bool weaponButtonActive, string weaponButtonAmmoText) {
		try {
			if (weaponButtonsTexts [weaponButtonNum - 1].text != weaponButtonAmmoText) {
				weaponButtonsTexts [weaponButtonNum - 1].text = weaponButtonAmmoText;
			}
			if (weaponButtonsBackgrounds [weaponButtonNum - 1].gameObject.activeSelf != weaponButtonActive) {
				weaponButtonsBackgrounds [weaponButtonNum - 1].gameObject.SetActive (weaponButtonActive);
			}
			if (weaponButtonAmmoText == "-") {
				weaponButtons [weaponButtonNum - 1].SetActive (false);
			} else {
				weaponButtons [weaponButtonNum - 1].SetActive (true);
			}
		} catch {
		}
	}
	/// <summary>
	/// The event's pause time becomes the message's total show time.
	/// </summary>
	void NewWaweHandler (float pauseTime, int waveNum) {
		StartCoroutine (ShowWaveMessage(pauseTime, waveNum.ToString()));
	}

	/// <summary>
	/// Same timing shape as notifications: a pause time of 6 gives 1 s fade in, 3 s hold and 1 s
	/// fade out.
	/// </summary>
	IEnumerator ShowWaveMessage (float maxShowTime, string message) {

		if (!waveMessageDisplay) {
			waveMessageDisplay = true;

			waveNumberText.text = message;
			float partTime = maxShowTime / 6;
			float pauseEndTime = (Time.realtimeSinceStartup + partTime);
			float pauseStartTime = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup < pauseEndTime) {
				waveNumberImage.alpha = (Time.realtimeSinceStartup - pauseStartTime) / (partTime);
				yield return 0;
			}
			pauseEndTime = Time.realtimeSinceStartup + (partTime * 3f);
			while (Time.realtimeSinceStartup < pauseEndTime)
				yield return 0;
			pauseEndTime = Time.realtimeSinceStartup + partTime;
			while (Time.realtimeSinceStartup < pauseEndTime) {
				waveNumberImage.alpha = (pauseEndTime - Time.realtimeSinceStartup) / (partTime);
				yield return 0;
			}
			// The fade loop exits with alpha just above zero, so it is set to exactly 0 here.
			waveNumberImage.alpha = 0f;
			waveMessageDisplay = false;
		}
	}
	/// <summary>
	/// Escape leaves pause for the screen that was recorded before it. On any other screen, it
	/// opens pause.
	/// </summary>
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			switch (currentMode) {
			case "pause":
				changeMode ("previous");
				break;
			default:
				changeMode ("pause");
				break;
			}
		}
	}
	/// <summary>
	/// Build indexes 1 to 4 each get their own board; any other index, including 0, uses the
	/// default board.
	/// </summary>
	public string getLeaderboard () {
		switch (SceneManager.GetActiveScene().buildIndex) {
		case 1:
			return "YOUR_LEADERBOARD_ID_1";
		case 2:
			return "YOUR_LEADERBOARD_ID_2";
		case 3:
			return "YOUR_LEADERBOARD_ID_3";
		case 4:
			return "YOUR_LEADERBOARD_ID_4";
		default:
			return "YOUR_LEADERBOARD_ID_DEFAULT";
		}
	}
	/// <summary>
	/// Sets GetSplash to 1 on quit, whereas exit sets it to 0.
	/// </summary>
	void OnApplicationQuit () {
		PlayerPrefs.SetInt ("GetSplash", 1);
		PlayerPrefs.Save ();
	}
	/// <summary>
	/// GameObject.Find only returns active objects, so all these objects must be active at Awake;
	/// changeMode hides them later. Found values replace anything set in the Inspector.
	/// </summary>
	void FindComponents () {
		adManager = GameObject.Find("Chartboost").GetComponent<AdManager>();

		screenFlashImage = GameObject.Find ("ScreenFlashImage").GetComponent<Image> ();
		waveNumberText = GameObject.Find ("WaveNumberText").GetComponent<Text> ();
		gameOverScoreText = GameObject.Find ("GameOverScoreText").GetComponent<Text> ();
		scoreText = GameObject.Find ("ScoreText").GetComponent<Text> ();
		adCount = GameObject.Find ("AdCount");
		plusNotificationCG = GameObject.Find ("PlusNotificationCG").GetComponent<CanvasGroup> ();
		notifications.Add (plusNotificationCG);
		minusNotificationCG = GameObject.Find ("MinusNotificationCG").GetComponent<CanvasGroup> ();
		notifications.Add (minusNotificationCG);
		gpLoginFailedNotificationCG = GameObject.Find ("GpLoginFailedNotificationCG").GetComponent<CanvasGroup> ();
		notifications.Add(gpLoginFailedNotificationCG);
		noOrbitalSupportNotificationCG = GameObject.Find("NoOrbitalSupportNotificationCG").GetComponent<CanvasGroup>();
		notifications.Add(noOrbitalSupportNotificationCG);
		waveNumberImage = GameObject.Find ("WaveNumberImage").GetComponent<CanvasGroup> ();
		findWeaponButtons ();
		EventSystem = GameObject.Find ("EventSystem");
		gameUI = GameObject.Find ("GameUI");
		gameOverUI = GameObject.Find ("GameOverUI");
		uiScreens.Add (gameOverUI);
		gamePauseUI = GameObject.Find ("GamePauseUI");
		uiScreens.Add (gamePauseUI);
		orbitalSupportUI = GameObject.Find ("OrbitalSupportUI");
		uiScreens.Add (orbitalSupportUI);
		orbitalSupportGameOverUI = GameObject.Find ("OrbitalSupportGameOverUI");
		uiScreens.Add (orbitalSupportGameOverUI);
		notEnoughCrystalsUI = GameObject.Find ("NotEnoughCrystalsUI");
		uiScreens.Add (notEnoughCrystalsUI);
		notEnoughCrystalsAdUI = GameObject.Find ("NotEnoughCrystalsAdUI");
		uiScreens.Add (notEnoughCrystalsAdUI);
		noAdUI = GameObject.Find ("NoAdUI");
		uiScreens.Add (noAdUI);
		gpLoginUI = GameObject.Find ("GPLoginUI");
		uiScreens.Add (gpLoginUI);
		tutorialUI = GameObject.Find("TutorialUI");
		uiScreens.Add(tutorialUI);
		minusNotificationText = GameObject.Find ("MinusNotificationText").GetComponent<Text>();
		plusNotificationText = GameObject.Find ("PlusNotificationText").GetComponent<Text>();
		crystalsText = GameObject.Find ("CrystalCoutText").GetComponent<Text> ();
		crystalsText.text = CrystalsManager.getCrystalsCount ().ToString();
	}

	/// <summary>
	/// The events are static, so each += here is paired with a -= in OnDisable. This keeps a
	/// destroyed manager from staying subscribed after a scene reload.
	/// </summary>
	void eventsSubscribe () {
		AdManager.onVideoAdShowFinished += videoAdSuccess;
		AdManager.onVideoAdShowFailed += videoAdFail;
		AdManager.onVideoAdShowSkipped += videoAdSkipped;
		CharacterStats.screenFlash += ScreenFlashHandler;
		Shooter.weaponButtonEvent += WeaponButtonHandler;
		Director.displayNewWawe += NewWaweHandler;
		Director.displayScore += scoreHandler;
		Bonus.OnGetCrystals += GetCrystals;
		CrystalsManager.OnChangeCrystalsCount += ShowNotification;

	}
	void eventsUnSubscribe () {
		AdManager.onVideoAdShowFinished -= videoAdSuccess;
		AdManager.onVideoAdShowFailed -= videoAdFail;
		AdManager.onVideoAdShowSkipped -= videoAdSkipped;
		CharacterStats.screenFlash -= ScreenFlashHandler;
		Shooter.weaponButtonEvent -= WeaponButtonHandler;
		Director.displayNewWawe -= NewWaweHandler;
		Director.displayScore -= scoreHandler;
		Bonus.OnGetCrystals -= GetCrystals;
		CrystalsManager.OnChangeCrystalsCount -= ShowNotification;

	}
}
