// The menu's jobs (scene 0) and the rules they rest on: prices, the crystal balance, purchases, ads.
using System.Globalization;
using System.Linq;
using ChartboostSDK;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	// The menu after an earlier run (no splash) with the given saved balance.
	static MenuManager Menu(int crystals = 0)
	{
		PlayerPrefs.SetInt("GetSplash", 0);
		PlayerPrefs.SetInt("CrystalsCount", crystals);
		// Starting scene 0 and running one frame lets the menu objects set themselves up, so the
		// saved balance and GetSplash value are already in effect when the caller looks things up.
		Host.Start(0);
		Host.Frame();
		return Find<MenuManager>("MenuManager");
	}

	static int Crystals => PlayerPrefs.GetInt("CrystalsCount");
	static string Text(string name) => Find<Text>(name).text;
	static GameObject LevelPart(int level, string part) => GameObject.Find("btnLevelSelect_" + level).transform.Find(part).gameObject;

	// Lets the sphere list come to rest after a fling near pos; returns the buttons moved to (0,0).
	static string Offered(float pos)
	{
		var list = Find<ScrollRect>("SphereList");
		// The list starts near the given position with a leftward velocity. Three simulated
		// seconds let it slow down and settle. Each of the three sphere buttons is then checked
		// for sitting exactly at (0,0), so the result is a comma-joined list such as "Activate",
		// or an empty string when no button is there.
		list.horizontalNormalizedPosition = pos;
		list.velocity = new Vector2(-300, 0);
		Host.Run(3);
		return string.Join(",", new[] { "Activate", "Buy", "Purchase" }.Where(b => Find<RectTransform>("btnPlayerModel" + b).anchoredPosition == Vector2.zero));
	}

	[Fact]
	public void Startup()
	{
		// GetSplash is not set here, so the splash is shown; auto sign-in is requested for when it
		// finishes.
		PlayerPrefs.SetInt("GPautologin", 1);
		Host.Start(0);
		Host.Frame();
		Assert.True(Shown("SplashUI"));
		Assert.False(Shown("MenuUI"));
		// The default of 1 makes this fail if the splash never wrote the key. Writing 0 is what
		// lets the later restart skip the splash.
		Assert.Equal(0, PlayerPrefs.GetInt("GetSplash", 1));
		Host.Run(1.5f);
		// At 1.5 s loading is still under way: the slider lies in [1, 9.99], and sign-in has not
		// happened yet.
		float loading = Find<Slider>("LoadingSlider").value;
		Assert.InRange(loading, 1, 9.99f);
		Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());
		Host.Run(1);
		Assert.True(Shown("MenuUI"));
		Assert.False(Shown("SplashUI"));
		Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
		Assert.True(Find<Canvas>("GPSignedInPanel").enabled);

		// A second start in the same run reads GetSplash 0 and goes straight to the menu.
		Host.Start(0);
		Host.Frame();
		Assert.True(Shown("MenuUI"));
		Assert.False(Shown("SplashUI"));
	}

	[Fact]
	public void Levels()
	{
		// With a balance of 4, level 1 is open and levels 2 to 4 are locked. The price texts read
		// 0, 1, 2, 3, that is, level minus one.
		var menu = Menu(4);
		menu.changeMode("levels");
		Assert.False(Shown("MenuUI"));
		Assert.False(LevelPart(1, "LockedImage").activeSelf);
		for (int i = 2; i <= 4; i++) Assert.True(LevelPart(i, "LockedImage").activeSelf);
		for (int i = 1; i <= 4; i++) Assert.Equal((i - 1).ToString(), LevelPart(i, "PriceText").GetComponent<Text>().text);

		// Choosing a locked level buys it without loading it: level 3 costs 2, so the balance goes
		// 4 → 2 and the label follows at once.
		menu.leadLevel(3);
		Assert.Equal(1, PlayerPrefs.GetInt("LevelUnlocked_3"));
		Assert.Equal(2, Crystals);
		Assert.False(LevelPart(3, "LockedImage").activeSelf);
		Assert.Equal("2", Text("CrystalCoutText"));

		// Level 4 costs 3 against a balance of 2, so nothing is spent or unlocked.
		menu.leadLevel(4);
		Assert.True(Shown("NotEnoughCrystalsUI"));
		Assert.Equal(0, PlayerPrefs.GetInt("LevelUnlocked_4"));
		Assert.Equal(2, Crystals);
		// Escape is held for one frame and then released; the menu treats this as "back" from the
		// not-enough screen.
		Host.SetKey(KeyCode.Escape, true);
		Host.Frame();
		Host.SetKey(KeyCode.Escape, false);
		Assert.True(Shown("MenuUI"));
		Assert.False(Shown("NotEnoughCrystalsUI"));

		// Level 3 is now unlocked, so it loads for free. The scene only changes after the next
		// frame.
		menu.leadLevel(3);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Host.Frame();
		Assert.Equal("Level3", SceneManager.GetActiveScene().name);
		Assert.Equal(2, Crystals);

		// Level buttons sort by level number.
		var buttons = new[] { 3, 1, 2 }.Select(n => new LevelButton(n, 0, null, null, null, null)).ToList();
		// Only lnum decides the order; the other constructor arguments are left at 0 and null.
		buttons.Sort();
		Assert.Equal(new[] { 1, 2, 3 }, buttons.Select(b => b.lnum));
	}

	[Fact]
	public void Spheres()
	{
		// With a balance of 2, position 0.1 rests on the owned sphere 0 and 0.4 rests on sphere 1,
		// which is for sale.
		var menu = Menu(2);
		menu.changeMode("cyberspheres");
		Assert.Equal("Activate", Offered(0.1f));
		Assert.Equal("Buy", Offered(0.4f));
		var buttons = Find<ButtonsListener>("ButtonsListener");
		buttons.PlayerModelChoose();
		Assert.True(Shown("NotEnoughCrystalsUI"));
		Assert.Equal(0, PlayerPrefs.GetInt("PlayerModelUnlocked_1"));
		Assert.Equal(2, Crystals);

		// Adding 2 brings the balance to 4. The purchase then costs 3 (4 → 1), which is why the
		// first attempt with 2 was refused.
		CrystalsManager.changeCrystalsCount(2);
		Host.Frame();
		Assert.True(Shown("CybersphereSelectUI"));
		buttons.PlayerModelChoose();
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerModelUnlocked_1"));
		Assert.Equal(1, Crystals);
		Assert.Equal("Activate", Offered(0.5f));

		// Activating saves model 1 and returns to the menu. Half a second later the player carries
		// sphere 1's maxHealth of 150.
		buttons.PlayerModelChoose();
		Assert.Equal(1, PlayerPrefs.GetInt("ActivePlayerModel"));
		Assert.True(Shown("MenuUI"));
		Host.Run(0.5f);
		Assert.Equal(150, Find<CharacterStats>("Player").maxHealth);

		menu.changeMode("cyberspheres");
		// Sphere 2 is sold through the store rather than for crystals, so its price text reads
		// "Buy". An unpaid answer only logs; nothing is unlocked and the balance is untouched.
		Assert.Equal("Purchase", Offered(0.9f));
		Assert.Equal("Buy", Text("PriceText"));
		menu.BuyProduct();
		Assert.True(Logged("cybersphere_2 was not paid"));
		Assert.Equal(0, PlayerPrefs.GetInt("PlayerModelUnlocked_2"));
		Assert.Equal(1, Crystals);
	}

	[Fact]
	public void CrystalBalance()
	{
		Menu(4);
		Assert.Equal("4", Text("CrystalCoutText"));
		Assert.Equal(0, Find<CanvasGroup>("PlusNotificationCG").alpha);
		// The balance, label and notification change in the same call with no frame needed. The
		// plus text puts a space after the sign ("+ 2"); the minus text does not ("-3").
		CrystalsManager.changeCrystalsCount(2);
		Assert.Equal("6", Text("CrystalCoutText"));
		Assert.Equal("+ 2", Text("PlusNotificationText"));
		Host.Run(1);
		Assert.True(Find<CanvasGroup>("PlusNotificationCG").alpha > 0.9f);

		// A decrease hides the plus notification at once. The minus notification is mid-fade at
		// 0.25 s and nearly gone three seconds later.
		CrystalsManager.changeCrystalsCount(-3);
		Assert.Equal(3, Crystals);
		Assert.Equal("3", Text("CrystalCoutText"));
		Assert.Equal("-3", Text("MinusNotificationText"));
		Assert.Equal(0, Find<CanvasGroup>("PlusNotificationCG").alpha);
		Host.Run(0.25f);
		Assert.InRange(Find<CanvasGroup>("MinusNotificationCG").alpha, 0.2f, 0.8f);
		Host.Run(3);
		Assert.True(Find<CanvasGroup>("MinusNotificationCG").alpha < 0.1f);
	}

	[Fact]
	public void RewardedVideo()
	{
		var menu = Menu();
		menu.changeMode("getcrystals");
		// Both ad sources are primed. The first view pays 1 crystal and leaves the Chartboost
		// video cached; the second view uses that video, which is then gone.
		Advertisement.HostMakeReady(ShowResult.Finished);
		Chartboost.HostGiveRewardedVideo();
		menu.ShowAd("video");
		Assert.Equal(1, Crystals);
		Assert.True(Shown("MenuUI"));
		Assert.True(Chartboost.hasRewardedVideo(CBLocation.Default));

		menu.changeMode("getcrystals");
		menu.ShowAd("video");
		Assert.Equal(2, Crystals);
		Assert.True(Shown("MenuUI"));
		Assert.False(Chartboost.hasRewardedVideo(CBLocation.Default));

		menu.changeMode("getcrystals");
		// A Chartboost video given with false plays and returns to the menu but pays nothing, so
		// the balance stays 2.
		Chartboost.HostGiveRewardedVideo(false);
		menu.ShowAd("video");
		Assert.Equal(2, Crystals);
		Assert.True(Shown("MenuUI"));

		menu.changeMode("getcrystals");
		// With nothing cached, the no-ad screen appears and no crystal is paid.
		menu.ShowAd("video");
		Assert.True(Shown("NoAdUI"));
		Assert.Equal(2, Crystals);

		Chartboost.HostGiveInterstitial();
		menu.ShowAd("static");
		Assert.True(Logged("interstitial shown"));
	}

	[Fact]
	public void PlayGames()
	{
		var menu = Menu();
		Assert.False(Find<Canvas>("GPSignedInPanel").enabled);
		// The leaderboard asked for while signed out opens the login screen first. A successful
		// sign-in then shows the leaderboards, returns to the menu and saves auto-login as 1.
		menu.ShowLeaderboard();
		Assert.True(Shown("GPLoginUI"));
		menu.GPsignIn(true);
		Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
		Assert.True(Logged("Leaderboards:"));
		Assert.True(Shown("MenuUI"));
		Assert.True(Find<Canvas>("GPSignedInPanel").enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("GPautologin"));

		// Signing out clears the signed-in panel and sets auto-login back to 0.
		menu.GPsignOut();
		Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());
		Assert.False(Find<Canvas>("GPSignedInPanel").enabled);
		Assert.Equal(0, PlayerPrefs.GetInt("GPautologin"));

		// A refused sign-in returns to the menu without the panel. The failure notice fades in
		// over about a second.
		PlayGamesLocalUser.HostRefuseSignIn = true;
		menu.changeMode("gpLogin");
		menu.GPsignIn(true);
		Assert.True(Shown("MenuUI"));
		Assert.False(Find<Canvas>("GPSignedInPanel").enabled);
		Host.Run(1);
		Assert.True(Find<CanvasGroup>("GpLoginFailedNotificationCG").alpha > 0.9f);
	}

	[Fact]
	public void SoundSettingsSaved()
	{
		var menu = Menu();
		Assert.True(Find<Toggle>("MusicToggle").isOn);
		Find<Toggle>("MusicToggle").isOn = false;
		Find<SoundHandler>("SoundHandler").setMusic();
		Find<Toggle>("SoundsToggle").isOn = false;
		Find<SoundHandler>("SoundHandler").setSounds();
		// The camera source is muted once music and sounds are both off, and clickPlay then plays
		// no click.
		Assert.True(Find<AudioSource>("Main Camera").mute);
		menu.clickPlay();
		Assert.False(Find<AudioSource>("MenuManager").isPlaying);

		// Reloading the scene restores both toggles and the mute from what was saved. Turning
		// sounds back on brings the click back.
		SceneManager.LoadScene(0);
		Host.Frame();
		Assert.False(Find<Toggle>("MusicToggle").isOn);
		Assert.False(Find<Toggle>("SoundsToggle").isOn);
		Assert.True(Find<AudioSource>("Main Camera").mute);
		Find<Toggle>("SoundsToggle").isOn = true;
		Find<SoundHandler>("SoundHandler").setSounds();
		Find<MenuManager>("MenuManager").clickPlay();
		Assert.True(Find<AudioSource>("MenuManager").isPlaying);
	}

	[Fact]
	public void TextsInSystemLanguage()
	{
		// A German culture falls back to the English texts; a Russian culture gets the Russian
		// ones.
		CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
		Menu();
		Assert.Equal("Play", Text("txtPlay"));
		Assert.Equal("Crystals", Text("CrystalsLabel"));

		CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
		Menu();
		Assert.Equal("Играть", Text("txtPlay"));
		Assert.Equal("Выход", Text("txtExit"));
		Assert.Equal("Кристаллы", Text("CrystalsLabel"));
	}

	[Fact]
	public void RateAndExit()
	{
		var menu = Menu();
		// Rate and exit only log the platform calls. Exit also sets GetSplash to 1 so the next
		// start shows the splash.
		menu.Rate();
		Assert.True(Logged("Application.OpenURL: https://play.google.com/store/apps/details?id=com.cyteno.cybersphere"));
		menu.exit();
		Assert.True(Logged("Application.Quit"));
		Assert.Equal(1, PlayerPrefs.GetInt("GetSplash"));

		// GetSplash is reset to 0 before each of Application.Quit and the pause, so each path is
		// checked on its own.
		PlayerPrefs.SetInt("GetSplash", 0);
		Application.Quit();
		Assert.Equal(1, PlayerPrefs.GetInt("GetSplash"));
		PlayerPrefs.SetInt("GetSplash", 0);
		Host.ApplicationPause(true);
		Assert.Equal(1, PlayerPrefs.GetInt("GetSplash"));
		Host.Start(0);
		Host.Frame();
		Assert.True(Shown("SplashUI"));
	}

	// Level N costs N - 1; a price equal to the balance is allowed, one crystal more is not.
	[Fact]
	public void Rule_LevelPrice()
	{
		// Balance 2: level 4 costs 3 and is refused; level 3 costs exactly 2 and leaves 0; level 2
		// then costs 1 against 0 and stays locked.
		var menu = Menu(2);
		menu.changeMode("levels");
		menu.leadLevel(4);
		Assert.True(Shown("NotEnoughCrystalsUI"));
		Assert.Equal(0, PlayerPrefs.GetInt("LevelUnlocked_4"));
		menu.leadLevel(3);
		Assert.Equal(1, PlayerPrefs.GetInt("LevelUnlocked_3"));
		Assert.Equal(0, Crystals);
		menu.leadLevel(2);
		Assert.Equal(0, PlayerPrefs.GetInt("LevelUnlocked_2"));
		Assert.Equal(0, Crystals);
	}

	// A change that would take the balance below zero is dropped with no notification; down to zero is fine.
	[Fact]
	public void Rule_CrystalsNeverBelowZero()
	{
		Menu(2);
		// 2 - 3 would give -1, so the change is ignored and the minus text stays empty; 2 - 2 = 0
		// is accepted.
		CrystalsManager.changeCrystalsCount(-3);
		Assert.Equal(2, Crystals);
		Assert.Equal("2", Text("CrystalCoutText"));
		Assert.Equal("", Text("MinusNotificationText"));
		CrystalsManager.changeCrystalsCount(-2);
		Assert.Equal(0, CrystalsManager.getCrystalsCount());
		Assert.Equal("0", Text("CrystalCoutText"));
	}

	// Unpaid unlocks nothing; paid unlocks only the sphere that sells the product, and it is then offered for activation.
	[Fact]
	public void Rule_PurchaseUnpaidThenPaid()
	{
		var menu = Menu();
		menu.changeMode("cyberspheres");
		// Position 1 rests on sphere 2. The first store answer is unpaid; AnswerPaidForTest makes
		// the next one paid.
		Assert.Equal("Purchase", Offered(1));
		menu.BuyProduct();
		Assert.Equal(0, PlayerPrefs.GetInt("PlayerModelUnlocked_2"));
		AppStore.AnswerPaidForTest();
		menu.BuyProduct();
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerModelUnlocked_2"));
		Assert.Equal(0, PlayerPrefs.GetInt("PlayerModelUnlocked_1"));
		menu.changeMode("cyberspheres");
		Assert.Equal("Activate", Offered(1));
		Find<ButtonsListener>("ButtonsListener").PlayerModelChoose();
		Assert.Equal(2, PlayerPrefs.GetInt("ActivePlayerModel"));
	}

	// With no ad cached, the ad manager retries caching once, a second later; a screen that needs ads retries again.
	[Fact]
	public void Rule_AdCacheRetry()
	{
		int tries = 0;
		var menu = Menu();
		// Each failed rewarded-video load counts as one try.
		Chartboost.didFailToLoadRewardedVideo += (l, e) => tries++;
		Host.Run(0.5f);
		Assert.Equal(0, tries);
		// The retry lands between 0.5 s and 1.5 s after start, and no third try happens by 4.5 s.
		Host.Run(1);
		Assert.Equal(1, tries);
		Host.Run(3);
		Assert.Equal(1, tries);
		// Opening the not-enough screen starts one more caching attempt within two seconds.
		menu.changeMode("notenougth");
		Host.Run(2);
		Assert.Equal(2, tries);
		Assert.True(Shown("NotEnoughCrystalsUI"));
	}
}
