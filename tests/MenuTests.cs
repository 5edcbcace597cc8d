/*
 * Drives the start scenes, the main menu, level selection, pause and the dress-up room through
 * GameTest's helpers, then checks GlobalVariables, stored preferences, printed lines and component
 * states. Each test starts a scene, moves time on with waits, and acts with clicks, back and pause
 * commands or with direct calls on the canvas's MenuManager. The wait lengths encode the game's
 * delays, so a changed delay or clip length shows up here first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The start, the menus and the dress-up room.</summary>
public class MenuTests : GameTest {
	static bool Playing(string music) => Find("SoundManager/" + music).GetComponent<AudioSource>().isPlaying;
	/// <summary>
	/// offsetMax zero means the top-right corner sits on its anchors.
	/// </summary>
	static Vector2 Strip(string path) => Find(path).GetComponent<RectTransform>().offsetMax;
	static string State(string path) => Find(path).GetComponent<Animator>().state;

	/// <summary>
	/// Each start scene moves on by itself after about two seconds, so one wait of 2.1 covers one
	/// step.
	/// </summary>
	[Fact]
	public void StartGoesFromIntroThroughSplashToMainScene() {
		Start("Intro");
		Run("wait 2.1");
		Assert.Equal("Splash", Application.loadedLevelName);
		Run("wait 2.1");
		Assert.Equal("MainScene", Application.loadedLevelName);
	}

	/// <summary>
	/// mainSceneLoadCount counts MainScene loads in the run: 1 after the start, 2 after coming back
	/// from DressUp. Leaving the menu swaps menu music for gameplay music, which keeps playing into
	/// the round.
	/// </summary>
	[Fact]
	public void SceneStartHidesPopUpsPlaysItsMusicAndStretchesStripsWithoutAds() {
		GlobalVariables.removeAds = true;
		Start("MainScene");
		Run("wait 0.1");
		Assert.Null(Find("PopUpRate") ?? Find("ButtonRemoveAds"));
		Assert.Equal((1, true), (GlobalVariables.mainSceneLoadCount, Playing("MenuMusic")));
		Run("click ButtonDressUp", "wait 1.1");
		Assert.Equal((false, true), (Playing("MenuMusic"), Playing("GameplayMusic")));
		Assert.Equal(Vector2.zero, Strip("CategoryHolder") + Strip("CategorySelectionHolder"));
		Run("back", "wait 0.1", "click ButtonNormal", "wait 1.1");
		Assert.Equal((2, false, true), (GlobalVariables.mainSceneLoadCount, Playing("MenuMusic"), Playing("GameplayMusic")));
		Assert.Equal(Vector2.zero, Strip("Canvas/Main/UserInterface"));
	}

	/// <summary>
	/// The seven runs share one preference file. Unrated, only the sixth start shows the popup and
	/// the stored count ends at 1; rated, no start shows it and the count stays 0.
	/// </summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void RatePopUpShowsOnTheSixthStartUnlessRated(bool rated) {
		PlayerPrefs.SetInt("alreadyRated", rated ? 1 : 0);
		for (int start = 1; start <= 7; start++) {
			NewRun();
			Start("MainScene");
			Run("wait 0.1");
			Assert.Equal(!rated && start == 6, Find("PopUpRate") != null);
			// A second load of the main scene in the same run counts no start.
			Run("click ButtonDressUp", "wait 1.1", "back", "wait 0.1");
		}
		Assert.Equal(rated ? 0 : 1, PlayerPrefs.GetInt("appStartedNumber"));
	}

	/// <summary>
	/// Back first undoes level selection, then closes only the popup opened last, PopUpMessage, and
	/// leaves PopUpInterstitial open. In the menu, back quits only once ads are removed. In
	/// Gameplay, back opens PopUpPause after its delay.
	/// </summary>
	[Fact]
	public void BackClosesTheLastOpenPopUpOrActsForTheScene() {
		Start("MainScene");
		Run("wait 0.1", "click ButtonPlay", "back");
		Assert.Equal((false, "HomePressed"), (GlobalVariables.paused, State("LevelSelection/AnimationHolder")));
		Menus.ShowPopUpMenu(Menus.disabledObjects[1]);
		Menus.ShowPopUpMenu(Menus.disabledObjects[2]);
		Run("back");
		Assert.Equal((true, false), (IsOpen("PopUpInterstitial"), IsOpen("PopUpMessage")));
		// Paused with a popup open: back goes to the main scene.
		Run("click ButtonPlay", "back");
		Assert.Contains("Scene loaded: MainScene", Printed());
		Run("wait 0.1", "back");
		Assert.False(SceneManager.quit);
		GlobalVariables.removeAds = true;
		Run("back");
		Assert.True(SceneManager.quit);

		Start("Gameplay");
		Run("wait 0.1", "back", "wait 0.3");
		Assert.True(IsOpen("PopUpPause"));
		Run("click PopUpPause/AnimationHolder/Body/ButtonHome", "click ButtonDressUp", "wait 1.1", "back");
		Assert.Equal("MainScene", Application.loadedLevelName);
	}

	/// <summary>
	/// A button load waits for the transition: at 0.9 seconds the old scene is still loaded, and by
	/// 1.1 the new one is. Direct LoadScene and LoadSceneAsync calls load within 0.1 seconds, and
	/// an empty name prints one message per call.
	/// </summary>
	[Fact]
	public void ScenesLoadDirectlyOrAfterTheTransitionAndNotWithoutAName() {
		Start("MainScene");
		Run("click ButtonDressUp", "wait 0.9");
		Assert.Equal(("MainScene", "ShowTransition"), (Application.loadedLevelName, State("Transition")));
		Run("wait 0.2");
		Assert.Equal("DressUp", Application.loadedLevelName);
		Menus.LoadSceneAsync("MainScene");
		Run("wait 0.1");
		Assert.Equal("MainScene", Application.loadedLevelName);
		Menus.LoadScene("DressUp");
		Run("wait 0.1");
		Assert.Equal("DressUp", Application.loadedLevelName);
		Printed();
		Menus.LoadScene("");
		Menus.LoadSceneAsync("");
		Run("wait 0.1");
		Assert.Equal("Can't load scene: Level name to set\nCan't load scene: Level name to set\n", Printed());
	}

	/// <summary>
	/// disabledObjects holds PopUpRate, PopUpInterstitial and PopUpMessage at indexes 0 to 2.
	/// ShowMenu closes the menu that was open. After ClosePopUpMenu the popup is still active at
	/// 1.1 seconds and inactive by 1.3.
	/// </summary>
	[Fact]
	public void MenusAndPopUpsOpenCloseAndHide() {
		Start("MainScene");
		Run("wait 0.1");
		GameObject rate = Menus.disabledObjects[0], interstitial = Menus.disabledObjects[1], message = Menus.disabledObjects[2];
		Assert.Equal(Vector2.zero, rate.GetComponent<RectTransform>().offsetMax);
		Menus.ShowMenu(rate);
		Menus.ShowMenu(interstitial);
		Assert.Equal((false, true), (rate.GetComponent<Menu>().IsOpen, IsOpen("PopUpInterstitial")));
		Menus.CloseMenu(interstitial);
		Menus.DisableObject(rate);
		Assert.False(interstitial.activeSelf || rate.activeSelf);
		Menus.EnableObject(interstitial);
		Menus.ClosePopUpMenu(interstitial);
		Run("wait 1.1");
		Assert.True(interstitial.activeSelf);
		Run("wait 0.2");
		Assert.False(interstitial.activeSelf);
		// The closing clips end with Menu's ResetObject and DisableObject(name), before HidePopUp.
		Menus.ShowPopUpMenu(rate);
		Menus.ShowPopUpMenu(message);
		Run("click PopUpRate/AnimationHolder/Body/ButtonExit", "click PopUpMessage/AnimationHolder/Body/ButtonExit", "wait 0.6");
		Assert.False(rate.activeSelf || message.activeSelf);
	}

	/// <summary>
	/// The message and dialog setters write the same two texts, so each call overwrites the last. A
	/// title alone opens nothing; a message text, or both texts, opens PopUpMessage.
	/// </summary>
	[Fact]
	public void MessagePopUpsSetTheirTextsAndShow() {
		Start("MainScene");
		Run("wait 0.1");
		Transform body = Menus.disabledObjects[2].transform.Find("AnimationHolder/Body");
		Text header = body.Find("HeaderHolder/TextHeader").GetComponent<Text>(), message = body.Find("ContentHolder/TextBG/TextMessage").GetComponent<Text>();
		string Texts() => header.text + message.text + IsOpen("PopUpMessage");
		Menus.ShowPopUpMessageTitleText("A");
		Menus.ShowPopUpDialogTitleText("B");
		Assert.Equal("BFalse", Texts());
		Menus.ShowPopUpMessageCustomMessageText("C");
		Assert.Equal("BCTrue", Texts());
		Menus.ShowPopUpDialogCustomMessageText("D");
		Assert.Equal("BDTrue", Texts());
		Menus.ShowPopUpMessage("E", "F");
		Assert.Equal("EFTrue", Texts());
		Menus.ShowPopUpDialog("G", "H");
		Assert.Equal("GHTrue", Texts());
		Menus.ShowMessage("Logged");
		Assert.EndsWith("Logged\n", Printed());
	}

	[Fact]
	public void PrivacyPolicyOpensTheAdServiceLink() {
		Start("MainScene");
		Run("click ButtonPrivacyPolicy");
		Assert.Contains("Open URL: " + Scenes.privacyPolicyLink, Printed());
	}

	/// <summary>
	/// Room 2 then Play marks only the third room animator Shown, stores levelIndex 2 and pauses.
	/// Home then a mode button clears every Shown flag, unpauses and stores the mode.
	/// </summary>
	[Fact]
	public void LevelSelectionShowsOneRoomAndStoresLevelAndMode() {
		Start("MainScene");
		Run("wait 0.1", "click ButtonRoom2", "click ButtonPlay");
		Assert.Equal(new[] { false, false, true }, Menus.rooms.Select(room => room.GetBool("Shown")));
		Assert.Equal((2, true, "Play"), (GlobalVariables.levelIndex, GlobalVariables.paused, State("LevelSelection/AnimationHolder")));
		Run("click LevelSelection/AnimationHolder/ButtonHome", "click ButtonSilhouette");
		Assert.DoesNotContain(Menus.rooms, room => room.GetBool("Shown"));
		Assert.Equal((false, "Silhouette"), (GlobalVariables.paused, GlobalVariables.gameMode));
	}

	/// <summary>
	/// A pause request acts 0.35 seconds later, not yet at 0.25. Pause(false), called while a
	/// click's pause is pending, replaces that request.
	/// </summary>
	[Fact]
	public void PauseTakesEffectLaterAndANewerRequestReplacesAPendingOne() {
		Start("Gameplay");
		Run("wait 0.1", "click ButtonPause", "wait 0.25");
		Assert.False(GlobalVariables.paused);
		Run("wait 0.1");
		Assert.True(GlobalVariables.paused && IsOpen("PopUpPause"));
		Run("click PopUpPause/AnimationHolder/Body/ButtonExit", "wait 0.35", "click ButtonPause");
		Menus.Pause(false);
		Run("wait 0.5");
		Assert.False(GlobalVariables.paused || IsOpen("PopUpPause"));
		Run("pause", "wait 0.35");
		Assert.True(GlobalVariables.paused && IsOpen("PopUpPause"));
	}

	/// <summary>
	/// The five item clicks and ButtonDress print five apply sounds and seven click sounds between
	/// them. With soundOn 0 a choice is still stored, but no sound line is printed.
	/// </summary>
	[Fact]
	public void DressUpStoresChoicesWithSoundsOnlyWhenSoundIsOn() {
		Start("DressUp");
		Run("click Tiara1", "click Earrings2", "click Necklace1", "click Dress2", "click Shoes1", "click ButtonDress");
		Assert.Equal((1, 2, 1, 2, 1), (GlobalVariables.currentTiara, GlobalVariables.currentEarrings,
			GlobalVariables.currentNecklace, GlobalVariables.currentDress, GlobalVariables.currentShoes));
		string printed = Printed();
		Assert.Equal((5, 7), (printed.Split("AccessorieApply").Length - 1, printed.Split("ButtonClick").Length - 1));
		SoundManager.soundOn = 0;
		Run("click Tiara2", "click ButtonTiara");
		Assert.Equal(2, GlobalVariables.currentTiara);
		Assert.DoesNotContain("Sound:", Printed());
	}
}
