/*
 * Gives the stub scene manager one builder per scene name. Each builder first makes the sound and
 * ad services if they do not exist yet, then creates the scene's objects and components and fills
 * the scripts' fields. It also wires each Button to MenuManager or LevelManager methods. Canvas()
 * sets the shared menus field, so a builder calls it before any Button() or wiring that reads
 * menus. Make creates the nested objects of a path, and PopUp, Body and Banner give the popup and
 * strip layouts the scripts look up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code, as the editor's scene files would: the objects and components the
/// scripts look up or get in a field, and a Button for each thing a player presses. Art is a
/// placeholder: a Sprite with a name.
/// </summary>
public static class Scenes {
	public const string privacyPolicyLink = "https://example.com/privacy-policy";

	/// <summary>
	/// This is the current scene's MenuManager, replaced by each Canvas() call. Lambdas read the
	/// field when clicked, and method groups bind to the instance when created. Both point to the
	/// same manager while its scene is loaded.
	/// </summary>
	private static MenuManager menus;

	public static void Register() {
		var builders = new Dictionary<string, Action> {
			["Intro"] = Intro, ["Splash"] = Splash, ["MainScene"] = MainScene, ["Gameplay"] = Gameplay, ["DressUp"] = DressUp,
		};
		foreach (var builder in builders) {
			// The wrapper makes Services run ahead of every builder. The foreach variable is fresh
			// on each pass, so each wrapper keeps its own builder.
			SceneManager.scenes[builder.Key] = () => { Services(); builder.Value(); };
		}
	}

	/// <summary>The sound manager and the ad service, with the first scene; both live across loads.</summary>
	private static void Services() {
		// Instance is set only in Awake, and the stub runs Awake after the whole builder returns.
		// In the first scene it stays null during the build. In later scenes the kept manager
		// already exists, so no second one is made.
		if (SoundManager.Instance == null) {
			SoundManager sound = Make("SoundManager").AddComponent<SoundManager>();
			// Each sound gets a child object named after it, so the stub's "Sound:" line shows
			// which one played.
			AudioSource Source(string name) => Make(name, sound.transform).AddComponent<AudioSource>();
			(sound.menuMusic, sound.gameplayMusic, sound.buttonClick, sound.accessorieApplySound) =
				(Source("MenuMusic"), Source("GameplayMusic"), Source("ButtonClick"), Source("AccessorieApply"));
			(sound.objectHit, sound.hintSound, sound.missSound) = (Source("ObjectHit"), Source("Hint"), Source("Miss"));
		}
		if (AdsManager.Instance == null) {
			// AdsManager's Awake keeps this object across loads, so it is made once like the sound
			// manager.
			Make("AdsManager").AddComponent<AdsManager>().privacyPolicyLink = privacyPolicyLink;
		}
	}

	private static void Intro() {
		GameObject intro = Make("Intro");
		intro.AddComponent<IntroLoading>();
		Animator animator = intro.AddComponent<Animator>();
		// The default state plays on Awake. Two seconds later the clip's end sends LoadSpashScreen
		// to this object's scripts, which include IntroLoading.
		animator.SetClip(animator.defaultState = "Intro", 2, "LoadSpashScreen");
	}

	private static void Splash() {
		Animator animator = Canvas().gameObject.AddComponent<Animator>();
		// The clip's end, after two seconds, sends LoadSceneAsync with "MainScene" to the Canvas's
		// MenuManager.
		animator.SetClip(animator.defaultState = "Splash", 2, "LoadSceneAsync", "MainScene");
	}

	private static void MainScene() {
		Transform main = Make("Main", Canvas().transform).transform;
		Button(main, "ButtonPlay", menus.PlayButton);
		Button(main, "ButtonDressUp", () => menus.LoadSceneWithTransition("DressUp"));
		Button(main, "ButtonRemoveAds", () => menus.BuyInApp("removeAds"));
		Button(main, "ButtonPrivacyPolicy", menus.OpenPrivacyPolicyLink);

		Transform holder = Make("LevelSelection/AnimationHolder", main).transform;
		holder.gameObject.AddComponent<Animator>();
		Button(holder, "ButtonHome", menus.HomeButton);
		// i is copied to index because a for loop has a single variable, and without the copy
		// every room's lambda would see 3 when clicked.
		menus.rooms = new Animator[3];
		for (int i = 0; i < 3; i++) {
			int index = i;
			GameObject room = Make("Room" + i, holder);
			menus.rooms[i] = room.AddComponent<Animator>();
			Button(room.transform, "ButtonRoom" + i, () => menus.SetLevelIndex(index));
		}
		// The foreach variable is new on each pass, so each mode button sets its own mode before
		// loading Gameplay with a transition.
		foreach (string mode in new[] { "Normal", "Silhouette", "TimeAttack" }) {
			Button(holder, "Button" + mode, () => { menus.SetGameMode(mode); menus.LoadSceneWithTransition("Gameplay"); });
		}

		Transform popUps = Make("PopUps", menus.transform).transform;
		// Closing the message popup ends, after its clip, by sending DisableObject with
		// "PopUpMessage" to the popup's scripts.
		GameObject message = PopUp(popUps, "PopUpMessage", menus.ClosePopUpMenu, "DisableObject", "PopUpMessage");
		Make("HeaderHolder/TextHeader", Body(message)).AddComponent<Text>();
		Make("ContentHolder/TextBG/TextMessage", Body(message)).AddComponent<Text>();
		// The rate popup closes with ResetObject, and the interstitial popup has no closing event.
		// The message popup already exists and goes last in the list.
		menus.disabledObjects = new[] { PopUp(popUps, "PopUpRate", menus.ClosePopUpMenu, "ResetObject"), PopUp(popUps, "PopUpInterstitial", menus.ClosePopUpMenu), message };
	}

	private static void Gameplay() {
		LevelManager level = Make("LevelManager").AddComponent<LevelManager>();
		Transform ui = Make("UserInterface", Canvas().transform).transform;
		level.pauseButton = Button(ui, "ButtonPause", () => menus.Pause(true));
		level.HintButton = Button(ui, "ButtonHint", level.Hint);
		level.timeDisplay = Make("TextTime", ui).AddComponent<Text>();
		level.hintsLeft = Make("HintsLeft", ui).AddComponent<Image>();
		level.hints = 3;
		// The array has hints + 1 sprites, one per count from 0 to 3, named HintsLeft0 to
		// HintsLeft3.
		level.hintsLeftSprites = Enumerable.Range(0, level.hints + 1).Select(n => new Sprite("HintsLeft" + n)).ToArray();
		Banner(Make("Main/UserInterface", menus.transform));
		level.bg = Make("Background", menus.transform).AddComponent<Image>();

		// Eight items; each room places them in a row of its own, 100 apart.
		level.hiddenObjectsHolder = Make("HiddenObjects", menus.transform).transform;
		// Item i of room r sits at (100 + 100i, 100 + 200r). Room 1, item 2 is at (300, 300) with
		// scale 1.2 and orderInLayer 3.
		level.levels = Enumerable.Range(0, 3).Select(room => new AdvancedLevelData {
			bgSprite = new Sprite("Room" + room),
			items = Enumerable.Range(0, 8).Select(i => new AdvancedLevelData.Item {
				itemPosition = new Vector3(100 + 100 * i, 100 + 200 * room, 0),
				scale = new Vector3(1 + 0.2f * room, 1 + 0.2f * room, 1),
				rotation = new Quaternion(0, 0, 0.1f * room, 1),
				orderInLayer = i + room,
			}).ToArray(),
		}).ToArray();
		// Each item's 60-by-60 collider sits on the image, and its Animator sits on the
		// AnimationHolder above it. The items are created in the same order as the layout entries
		// they take.
		for (int i = 0; i < 8; i++) {
			GameObject image = Make("Item" + i + "/AnimationHolder/ItemImage", level.hiddenObjectsHolder);
			image.transform.parent.gameObject.AddComponent<Animator>();
			image.AddComponent<Image>().sprite = new Sprite("Item" + i);
			image.AddComponent<Canvas>();
			image.AddComponent<Collider2D>().size = new Vector2(60, 60);
		}

		// ItemsToFind, two levels above Content, is placed at (1000, 300) with a 150-by-500
		// collider. A tap inside that box therefore hits the list, not an item under it, as long
		// as the list comes later in hierarchy order.
		level.itemsToFindHolder = Make("ItemsToFind/Viewport/Content", menus.transform).transform;
		GameObject list = level.itemsToFindHolder.parent.parent.gameObject;
		list.transform.localPosition = new Vector3(1000, 300, 0);
		list.AddComponent<ScrollRect>();
		list.AddComponent<Collider2D>().size = new Vector2(150, 500);
		level.arrows = Make("Arrows", menus.transform).AddComponent<Animator>();
		level.missX = Make("MissX", menus.transform).transform;
		(level.timeAttackTimeLimit, level.itemsToFind, level.itemsDisplayed) = (60, 5, 6);

		// The item-to-find prefab stands outside the scene, under an inactive holder.
		level.itemsToFindPrefab = Make("Prefabs/ItemToFind");
		// The inactive holder keeps the prefab from being awoken. Instantiate copies only the
		// prefab itself, which is active, and awakens the copy.
		level.itemsToFindPrefab.transform.parent.gameObject.SetActive(false);
		level.itemsToFindPrefab.AddComponent<Image>();
		Make("Icon", level.itemsToFindPrefab.transform).AddComponent<Image>();
		GameObject found = Make("Found", level.itemsToFindPrefab.transform);
		found.AddComponent<Image>();
		// Found starts inactive in the prefab, so every copy starts with it hidden.
		found.SetActive(false);

		Transform popUps = Make("PopUps", menus.transform).transform;
		// PopUpPause stays active while closed, for PauseWithDelay finds it by path.
		GameObject pause = PopUp(popUps, "PopUpPause", popUp => { popUp.GetComponent<Menu>().IsOpen = false; menus.Pause(false); });
		// This button loads MainScene directly, without a transition.
		Button(Body(pause), "ButtonHome", () => menus.LoadScene("MainScene"));
		level.winScreen = PopUp(popUps, "PopUpWin", menus.ClosePopUpMenu);
		// Each of Star1 to Star3 gets children "0" to "4". Children 1 and 2 hold a disabled Image,
		// and child 4 holds a disabled AudioSource.
		GameObject[] stars = Enumerable.Range(1, 3).Select(n => Make("Star" + n, Body(level.winScreen))).ToArray();
		foreach (GameObject star in stars) {
			for (int child = 0; child < 5; child++) {
				GameObject part = Make(child.ToString(), star.transform);
				if (child == 1 || child == 2) part.AddComponent<Image>().enabled = false;
				if (child == 4) part.AddComponent<AudioSource>().enabled = false;
			}
		}
		(level.star1, level.star2, level.star3) = (stars[0], stars[1], stars[2]);
		level.winText = Make("TextWin", Body(level.winScreen)).AddComponent<Text>();
		level.loseScreen = PopUp(popUps, "PopUpLose", menus.ClosePopUpMenu);
		foreach (GameObject popUp in new[] { level.winScreen, level.loseScreen }) {
			// The foreach variable is fresh on each pass, so each popup's buttons are wired once:
			// Home loads MainScene, and Replay loads Gameplay again.
			Button(Body(popUp), "ButtonHome", () => { menus.ActionGameFinish(); menus.LoadScene("MainScene"); });
			Button(Body(popUp), "ButtonReplay", () => { menus.ActionHomeReplay(); menus.LoadScene("Gameplay"); });
		}
		level.popUpContinue = PopUp(popUps, "PopUpContinue", popUp => { menus.ClosePopUpMenu(popUp); menus.Pause(false); });
		// This list replaces the empty one that Canvas() set.
		menus.disabledObjects = new[] { level.winScreen, level.loseScreen, level.popUpContinue };
	}

	private static void DressUp() {
		Transform holder = Make("MainMenu/AnimationHolder", Canvas().transform).transform;
		// Both strips end 100 units short at the top, leaving room for the banner.
		Transform categories = Banner(Make("CategoryHolder", holder));
		Transform choices = Banner(Make("CategorySelectionHolder", holder));
		var changes = new Dictionary<string, Action<int>> {
			["Tiara"] = menus.ChangeCurrentTiara, ["Earrings"] = menus.ChangeCurrentEarrings, ["Necklace"] = menus.ChangeCurrentNecklace,
			["Dress"] = menus.ChangeCurrentDress, ["Shoes"] = menus.ChangeCurrentShoes,
		};
		foreach (var change in changes) {
			Button(categories, "Button" + change.Key, menus.PlayCategorySelection);
			for (int i = 0; i < 3; i++) {
				int index = i;
				// index is copied from the shared loop variable. The buttons are named Tiara0 to
				// Shoes2, and each click applies its choice and then plays the change sound.
				Button(choices, change.Key + i, () => { change.Value(index); menus.PlayChangeCloath(); });
			}
		}
		Button(holder, "ButtonHome", () => menus.LoadScene("MainScene"));
	}

	/// <summary>Canvas with the scene's MenuManager, and its Transition whose ShowTransition clip ends by loading the stored scene.</summary>
	private static MenuManager Canvas() {
		menus = Make("Canvas").AddComponent<MenuManager>();
		// An empty array lets scenes that set no list still give scripts a non-null one.
		menus.disabledObjects = new GameObject[0];
		GameObject transition = Make("Transition", menus.transform);
		transition.AddComponent<TransitionLoading>();
		// The one-second ShowTransition clip ends by sending LoadStoredScene to TransitionLoading,
		// which loads the scene kept in GlobalVariables.sceneToLoad.
		transition.AddComponent<Animator>().SetClip("ShowTransition", 1, "LoadStoredScene");
		return menus;
	}

	/// <summary>A popup: Menu and Animator, with AnimationHolder/Body/ButtonExit; its closing clip may end with an event.</summary>
	private static GameObject PopUp(Transform popUps, string name, Action<GameObject> exit, string closeEvent = null, object closeArgument = null) {
		GameObject popUp = Make(name, popUps);
		// Laid out smaller in the editor: Menu stretches it to its parent on Awake.
		popUp.GetComponent<RectTransform>().offsetMax = new Vector2(-40, -40);
		Animator animator = popUp.AddComponent<Animator>();
		// "IsOpen=False" is the state the stub Animator enters on SetBool("IsOpen", false). The
		// event fires half a second later, and only if the popup is still in that state.
		if (closeEvent != null) animator.SetClip("IsOpen=False", 0.5f, closeEvent, closeArgument);
		popUp.AddComponent<Menu>();
		// The exit action gets the popup object, so one closing method serves every popup.
		Button(Make("AnimationHolder/Body", popUp.transform).transform, "ButtonExit", () => exit(popUp));
		return popUp;
	}

	/// <summary>
	/// This finds the Body even while the popup is inactive, and gives null if the path is absent.
	/// </summary>
	private static Transform Body(GameObject popUp) => popUp.transform.Find("AnimationHolder/Body");

	/// <summary>A strip that leaves room for the banner ad; MenuManager stretches it when ads are removed.</summary>
	private static Transform Banner(GameObject strip) {
		strip.GetComponent<RectTransform>().offsetMax = new Vector2(0, -100);
		return strip.transform;
	}

	/// <summary>A Button wired as the scene's OnClick would be: the click sound, then its action.</summary>
	private static Button Button(Transform parent, string name, Action onClick) {
		Button button = Make(name, parent).AddComponent<Button>();
		// The sound listener is added first, so the click sound plays before the button's action.
		button.onClick.AddListener(menus.ButtonClickSound);
		button.onClick.AddListener(onClick);
		return button;
	}

	/// <summary>The objects of a path, each the parent of the next; returns the last.</summary>
	private static GameObject Make(string path, Transform parent = null) {
		GameObject o = null;
		// "A/B/C" under P creates P/A/B/C and returns C. Each new object registers as a root and
		// is moved under its parent by SetParent.
		foreach (string name in path.Split('/')) {
			o = new GameObject(name);
			o.transform.SetParent(parent);
			parent = o.transform;
		}
		return o;
	}
}
