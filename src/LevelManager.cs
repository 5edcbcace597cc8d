/*
 * Runs one round of a hidden-object level. Start lays out the chosen level's items, picks distinct
 * items to find, builds a list of their icons, hides surplus objects and starts a per-second timer
 * for the current game mode. Each tap is raycast: a listed item is checked off through
 * CheckClickedItem, while taps on nothing and on unlisted items count as misses, and five misses
 * inside roughly three seconds pause play and show a continue popup. Finding the last item stops
 * the timer and rates the time in stars, and in TimeAttack mode running out of time shows the lose
 * screen instead. The shared GlobalVariables.paused flag gates both input and the timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour {

	[Header("Hint")]
	public Animator arrows;
	/// <summary>
	/// Hints remaining. It also indexes hintsLeftSprites, so that array needs hints+1 entries; for
	/// example, 3 hints needs sprites 0 to 3.
	/// </summary>
	public int hints;
	public Image hintsLeft;
	public Sprite[] hintsLeftSprites;
	
	[Header("Level Setup")]
	public Image bg;
	public Text timeDisplay;
	/// <summary>
	/// Seconds allowed in TimeAttack; gameTimer ends the round with the lose screen once
	/// currentTime reaches this value.
	/// </summary>
	public int timeAttackTimeLimit;
	/// <summary>
	/// Number of distinct items put on the find list. It must not exceed the number of children
	/// under hiddenObjectsHolder, or the duplicate-skipping loop in ChooseItems never ends.
	/// </summary>
	public int itemsToFind;
	/// <summary>
	/// Number of hidden objects left visible. ChooseItems hides childCount minus this many and
	/// never hides a listed item, so it must be at least itemsToFind.
	/// </summary>
	public int itemsDisplayed;
	public Transform itemsToFindHolder;
	public GameObject itemsToFindPrefab;
	public Transform hiddenObjectsHolder;
	/// <summary>
	/// Indexed by GlobalVariables.levelIndex. Each entry's items array is matched by position to
	/// the children of hiddenObjectsHolder.
	/// </summary>
	public AdvancedLevelData[] levels;

	[Header("Win Screen Holders")]
	public GameObject winScreen;
	public GameObject loseScreen;
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
	public Text winText;

	[Header("Spam Protection PopUp")]
	public Transform missX;
	public GameObject popUpContinue;

	[Header("Buttons To Block")]
	public Button pauseButton;
	public Button HintButton;

	private int randomIndex;
	private GameObject clone;
	/// <summary>
	/// Whole seconds elapsed, advanced only by gameTimer while not paused; it also decides the star
	/// count.
	/// </summary>
	private float currentTime;
	/// <summary>
	/// Times of recent misses. Each frame drops entries older than three seconds.
	/// </summary>
	private List<float> taps = new List<float>();
	/// <summary>
	/// Indices of hiddenObjectsHolder children still to be found; entry 0 is the one a hint points
	/// at.
	/// </summary>
	private List<int> chosenItems;
	/// <summary>
	/// True while a hint animation points at chosenItems[0]; it blocks further hints until that
	/// item is found.
	/// </summary>
	private bool hintShown;
	private RaycastHit2D hit;

	private void Awake() {
		chosenItems = new List<int>();
	}
	
	private void Start () {

		pauseButton.interactable = true;
		HintButton.interactable = true;

		hintsLeft.sprite = hintsLeftSprites [hints];
		GlobalVariables.paused = false;
		currentTime = 0.0f;

		// Order matters: items are laid out before ChooseItems reads their sprites and hides some,
		// and StartGame styles the list entries that ChooseItems created.
		LoadLevelData (GlobalVariables.levelIndex);
		ChooseItems ();
		StartGame ();
		hintShown = false;
	}
	
	private void OnDestroy() {
		// Clears the shared pause flag so the next scene does not start paused.
		GlobalVariables.paused = false;
	}

	private void Update() {

		// Input is ignored while paused, but the miss list below is still aged every frame.
		if (GlobalVariables.paused == false) {

			if((Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended) || (Input.GetMouseButtonUp(0))) {

				// A zero direction makes the raycast test only the point under the pointer.
				hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);		

				if (hit.collider != null) {

					if(hit.collider.gameObject.name == "ItemImage") {

						// The collider sits two levels below a child of hiddenObjectsHolder, so
						// the grandparent's sibling index is the item index stored in chosenItems.
						if(CheckClickedItem(hit.collider.transform.parent.parent.GetSiblingIndex())==false) {							
							MissAnimation(Camera.main.ScreenToWorldPoint(Input.mousePosition));
							taps.Add(Time.timeSinceLevelLoad);
						}

					} else if (hit.collider.gameObject.name == "ItemsToFind") {					

						Debug.Log("Scroll vertical normalized: " + itemsToFindHolder.parent.parent.GetComponent<ScrollRect>().verticalNormalizedPosition);

						// Above 0.8 (near the top of the scroll list) selects arrow state 0, below
						// 0.2 (near the bottom) selects state 2, and anything in between selects
						// state 1.
						if(itemsToFindHolder.parent.parent.GetComponent<ScrollRect>().verticalNormalizedPosition > 0.8f) {

							arrows.SetInteger("State", 0);
						
						} else if(itemsToFindHolder.parent.parent.GetComponent<ScrollRect>().verticalNormalizedPosition < 0.2f) {

							arrows.SetInteger("State", 2);
						
						} else {

							arrows.SetInteger("State", 1);
						}

						// Taps on the list never count as misses.
						return;

					} else {

						// Other colliders are ignored and not counted as misses.
						return;
					}

				} else {

					// A tap on empty space counts as a miss.
					MissAnimation(Camera.main.ScreenToWorldPoint(Input.mousePosition));
					taps.Add(Time.timeSinceLevelLoad);

				}

				// Example: misses at 1.0, 1.5, 2.0, 2.6 and 3.1 seconds all fall within three
				// seconds of each other, so the fifth one opens the popup.
				if(taps.Count >= 5) {
					taps.Clear();
					GlobalVariables.paused = true;
					// Stops MenuManager's coroutines, such as a pending delayed pause or popup
					// hide, before the continue popup is shown.
					GameObject.Find("Canvas").GetComponent<MenuManager>().StopAllCoroutines();
					GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpMenu(popUpContinue);
				}
			}
		}

		// A miss is kept for three seconds; for example, one recorded at 2.0 is removed once
		// timeSinceLevelLoad reaches 5.0.
		for (int i = 0; i < taps.Count; i++) {
			if(taps[i] <= Time.timeSinceLevelLoad - 3.0f) {
				taps.RemoveAt(i);
			}
		}
	}

	private void OnApplicationPause(bool paused) {
		if(paused) {
			// Backgrounding the app goes through MenuManager.Pause, which sets the flag after a
			// short delay and opens the pause popup in Gameplay.
			GameObject.Find("Canvas").GetComponent<MenuManager>().Pause(true);
		}
	}

	// Load level data to images
	private void LoadLevelData(int levelIndex) {

		bg.sprite = levels [levelIndex].bgSprite;
		
		// Child i takes its layout from items[i], so items needs at least as many entries as there
		// are children.
		for (int i = 0; i < hiddenObjectsHolder.childCount; i++) {

			// Set item position
			hiddenObjectsHolder.GetChild(i).localPosition = levels [levelIndex].items [i].itemPosition;
			// Set item scale
			hiddenObjectsHolder.GetChild(i).GetChild(0).GetChild(0).localScale = levels [levelIndex].items [i].scale;
			// Set item rotation
			hiddenObjectsHolder.GetChild(i).GetChild(0).GetChild(0).localRotation = levels[levelIndex].items[i].rotation;
			// Set item layer
			hiddenObjectsHolder.GetChild(i).GetChild(0).GetChild(0).GetComponent<Canvas>().sortingOrder = levels [levelIndex].items [i].orderInLayer;
		}
	}

	// Choose items to find
	private void ChooseItems() {

		chosenItems.Clear ();

		// The holder grows by 50 before the list and 50 after it, plus 95 per item in
		// InstantiateItemToFind; five items add 50+475+50=575.
		itemsToFindHolder.GetComponent<RectTransform>().sizeDelta += new Vector2(0,50f);
		
		// Choose first item to find randomly 
		randomIndex = Random.Range (0, hiddenObjectsHolder.childCount);
		chosenItems.Add (randomIndex);
		InstantiateItemToFind (randomIndex);

		// Choose other items to find 
		for (int i = 0; i < itemsToFind - 1; i++) {	
			// randomIndex still holds the previous pick, so this always draws again until an
			// unused index comes up.
			while (chosenItems.Contains(randomIndex)) {
				randomIndex = Random.Range (0, hiddenObjectsHolder.childCount);	
			}
			chosenItems.Add (randomIndex);
			InstantiateItemToFind (randomIndex);
		}

		itemsToFindHolder.GetComponent<RectTransform>().sizeDelta += new Vector2(0,50f);

		// A value of 1 scrolls the list to the top.
		itemsToFindHolder.parent.parent.GetComponent<ScrollRect> ().verticalNormalizedPosition = 1;

		// Display only specified number of items
		for (int i = 0; i < hiddenObjectsHolder.childCount - itemsDisplayed; i++) {
			randomIndex = Random.Range (0, hiddenObjectsHolder.childCount);

			// This skips listed items and already hidden ones, so exactly childCount minus
			// itemsDisplayed distinct objects are hidden; for example, 30 children with
			// itemsDisplayed 20 hides 10.
			while((chosenItems.Contains(randomIndex)==true) || (hiddenObjectsHolder.GetChild(randomIndex).gameObject.activeSelf == false)) {
				randomIndex = Random.Range (0, hiddenObjectsHolder.childCount);
			}

			hiddenObjectsHolder.GetChild(randomIndex).gameObject.SetActive(false);
		}		
	}

	/// <summary>
	/// Adds one entry to the find list for the hidden object at index.
	/// </summary>
	private void InstantiateItemToFind(int index) {

		// Resize items to find holder
		itemsToFindHolder.GetComponent<RectTransform>().sizeDelta += new Vector2(0,95f);

		// Instantiate item to find
		clone = (GameObject)Instantiate (itemsToFindPrefab, Vector3.zero, Quaternion.identity);
		// Each entry is named after its item index, which CheckClickedItem uses to find it again.
		// Child 0 shows the hidden object's sprite, and child 1 is switched on when the item is
		// found.
		clone.name = index.ToString ();
		clone.transform.SetParent (itemsToFindHolder);
		clone.transform.SetAsLastSibling ();
		// Scale and position are reset after parenting so the entry fits the layout whatever the
		// parent's transform is.
		clone.transform.localScale = Vector3.one;
		clone.transform.localPosition = Vector3.zero;
		clone.transform.GetChild (0).GetComponent<Image> ().sprite = hiddenObjectsHolder.GetChild (index).GetChild (0).GetChild (0).GetComponent<Image> ().sprite;
	}

	// Start game depending on the mode
	private void StartGame() {

		// Every mode restarts gameTimer, and StopAllCoroutines first ends any earlier timer on
		// this component so only one timer ticks.
		if (GlobalVariables.gameMode == "Silhouette") {

			for (int i = 0; i < itemsToFindHolder.childCount; i++) {

				Image itemToFindImage = itemsToFindHolder.GetChild (i).GetComponent<Image> ();
				// Adds 0.3 to the entry background's alpha and paints the icon black, so each item
				// shows only as a black shape.
				itemToFindImage.color = itemToFindImage.color + new Color (0, 0, 0, 0.3f);
				itemsToFindHolder.GetChild (i).GetChild (0).GetComponent<Image> ().color = Color.black;
			}

			timeDisplay.text = "0";
			StopAllCoroutines ();
			StartCoroutine (gameTimer(1.0f));

		} else if (GlobalVariables.gameMode == "TimeAttack") {

			// TimeAttack counts down, so the display starts at the limit.
			timeDisplay.text = timeAttackTimeLimit.ToString();
			StopAllCoroutines ();
			StartCoroutine (gameTimer(1.0f));

		} else {

			StopAllCoroutines ();
			StartCoroutine (gameTimer(1.0f));
			timeDisplay.text = "0";
		
			Debug.Log ("Game Mode: Normal");
		}
	}

	// Game timer
	IEnumerator gameTimer(float timeStep) {
		// The first tick comes one step after the start.
		yield return new WaitForSeconds (timeStep);

		while (true) {
			
			if(GlobalVariables.paused) {
				// While paused, the loop yields one frame at a time, so the clock stops without
				// ending the coroutine.
				yield return null;
			}
			else {
				
				currentTime += timeStep;

				if (GlobalVariables.gameMode == "TimeAttack") {
					// Shows the time remaining; with a limit of 60, after 45 ticks it shows 15.
					timeDisplay.text = (timeAttackTimeLimit - currentTime).ToString ();
				
					if(currentTime >= timeAttackTimeLimit) {
						pauseButton.interactable = false;
						HintButton.interactable = false;
						Debug.Log ("Time is up! Game Over!!!");
						GlobalVariables.paused = true;
						GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpMenu (loseScreen);
						break;
					}
				
				} else {
					timeDisplay.text = currentTime.ToString ();
				}
				
				yield return new WaitForSeconds (timeStep);
			}
		}
	}

	// Check if clicked item is on the list of current items to find
	public bool CheckClickedItem(int itemIndex) {
		
		// A match removes the item from chosenItems, while false sends Update down the miss path.
		if(chosenItems.Contains(itemIndex) == true) {
			
			Debug.Log("Hit!!!");
			SoundManager.Instance.Play_ObjectHit();

			// The found item was the hinted one, so a new hint is allowed again.
			if(hintShown == true && itemIndex == chosenItems[0]) {
				hintShown = false;
			}

			chosenItems.Remove(itemIndex);	
			hiddenObjectsHolder.GetChild (itemIndex).GetChild (0).GetComponent<Animator> ().Play ("Hit");
			// Finds the list entry by the name InstantiateItemToFind gave it and switches on its
			// child 1.
			itemsToFindHolder.FindChild(itemIndex.ToString()).GetChild(1).gameObject.SetActive(true);
			
			if(chosenItems.Count <= 0) {
				pauseButton.interactable = false;
				HintButton.interactable = false;
				Debug.Log("Game Over!!! Win!!!");
				// Stops gameTimer so currentTime stays fixed for the rating.
				StopAllCoroutines();

				// Under 40 seconds gives 3 stars, 40 up to 55 gives 2, and 55 or more gives 0; for
				// example, 47 gives 2.
				if (currentTime < 40) {
					UpdateWinScreen (3, currentTime.ToString ());
				} 
				else if (currentTime >= 40 && currentTime < 55) {
					UpdateWinScreen (2, currentTime.ToString ());
				} 
				else if (currentTime >= 55) {
					UpdateWinScreen (0, currentTime.ToString ());
				}

				// Pausing blocks input during the one-second Invoke delay before the win screen
				// appears.
				GlobalVariables.paused = true;
				Invoke("ShowWinScreen", 1.0f);
			}
			
			return true;		
		} else {
			
			return false;
		}
	}

	private void ShowWinScreen() {
		
		GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpMenu (winScreen);
	}

	/// <summary>
	/// Stars 2 and 3 get child images 1 and 2 switched on, and child 4 of each star holds its
	/// sound, enabled only when SoundManager.soundOn is 1. Any count other than 2 or 3 leaves stars
	/// 2 and 3 as they are.
	/// </summary>
	public void UpdateWinScreen(int numOfStars, string time) {
		winText.text = "Congratulations! You have finished in: " + time + " seconds";

		if (SoundManager.soundOn == 1) {
			star1.transform.GetChild (4).GetComponent<AudioSource> ().enabled = true;
		}

		switch (numOfStars) {
		case 2:
			star2.transform.GetChild (1).GetComponent<Image> ().enabled = true;
			star2.transform.GetChild (2).GetComponent<Image> ().enabled = true;
			if (SoundManager.soundOn == 1) {
				star2.transform.GetChild (4).GetComponent<AudioSource> ().enabled = true;
			}
			break;
		case 3:
			star2.transform.GetChild (1).GetComponent<Image> ().enabled = true;
			star2.transform.GetChild (2).GetComponent<Image> ().enabled = true;
			star3.transform.GetChild (1).GetComponent<Image> ().enabled = true;
			star3.transform.GetChild (2).GetComponent<Image> ().enabled = true;
			if (SoundManager.soundOn == 1) {
				star2.transform.GetChild (4).GetComponent<AudioSource> ().enabled = true;
				star3.transform.GetChild (4).GetComponent<AudioSource> ().enabled = true;
			}
			break;
		default :
			break;
		}

	}

	public void Hint() {
		
		Debug.Log ("Hint is shown: " + hintShown);
		Debug.Log ("Chosen items 0" + chosenItems [0]);

		// Only one hint at a time; hintShown is cleared when the hinted item is found.
		if (hintShown == true || chosenItems.Count <= 0) {
			return;
		} 

		if (hints > 0) {
			SoundManager.Instance.Play_HintSound ();
			hintShown = true;
			// Points at chosenItems[0], the earliest-picked item that is still unfound.
			hiddenObjectsHolder.GetChild (chosenItems [0]).GetChild (0).GetComponent<Animator> ().Play ("Hint");
			hints--;
			// hints has already been decremented, so this shows the new count; 3 becomes 2 and
			// sprite 2 is shown.
			hintsLeft.sprite = hintsLeftSprites [hints];
		} else {
			// With no hints left, the button asks AdsManager for a rewarded video instead.
			AdsManager.Instance.ShowVideoReward ();
		}
	}

	private void MissAnimation(Vector2 position) {
		
		Debug.Log ("Mouse pos: " + position);
		
		// Switching the marker off before moving it and on again re-enables it even if it is still
		// showing from an earlier miss.
		missX.gameObject.SetActive (false);
		missX.position = position;
		missX.gameObject.SetActive (true);

		SoundManager.Instance.Play_MissSound ();
	}
}
