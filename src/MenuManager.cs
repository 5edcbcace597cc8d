/*
 * Drives the UI of whichever scene holds it, branching on the loaded scene name. Start looks up
 * scene objects, hides the disabledObjects popups, switches music, adjusts the layout when ads are
 * removed and, in MainScene, counts runs to decide when to show the rate popup. Update turns the
 * Cancel button into either closing the topmost open popup or a per-scene action. Menus and popups
 * open and close through each object's Menu.IsOpen, and level, mode, pause and outfit choices go
 * into static GlobalVariables for other scripts to read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// The full-screen menu that ShowMenu closes before opening another; popups are tracked
    /// separately and never replace it.
    /// </summary>
    public Menu currentMenu;
    /// <summary>
    /// Popups hidden at Start. Update treats later entries as lying above earlier ones when Cancel
    /// is pressed, and every entry must be set.
    /// </summary>
    public GameObject[] disabledObjects;
    /// <summary>
    /// Three rooms are toggled by index in SetLevelIndex and HomeButton, so at least three are
    /// needed.
    /// </summary>
    public Animator[] rooms;

    private Menu currentPopUpMenu;
    private GameObject ratePopUp;
    private GameObject crossPromotionInterstitial;
    private Animator playAnim;
    private Animator transition;

    /// <summary>
    /// Only the latest Pause request runs; Pause stops the previous one.
    /// </summary>
    private Coroutine pauseCoroutine;

    void Start()
    {
        // Every scene that uses this component needs a Canvas/Transition object with an Animator.
        transition = GameObject.Find("Canvas/Transition").GetComponent<Animator>();
        Input.multiTouchEnabled = false;
        GlobalVariables.paused = false;

        if (Application.loadedLevelName == "MainScene") {

            // The counter is static, so it counts MainScene loads across the whole run, not just
            // this scene instance.
            GlobalVariables.mainSceneLoadCount++;

            // These lookups come before disabledObjects are deactivated, because GameObject.Find
            // only returns active objects.
            playAnim = GameObject.Find ("Canvas/Main/LevelSelection/AnimationHolder").GetComponent<Animator> ();
            crossPromotionInterstitial = GameObject.Find ("PopUps/PopUpInterstitial");
            ratePopUp = GameObject.Find ("PopUps/PopUpRate");

        }

        if (disabledObjects != null) {
            for (int i = 0; i < disabledObjects.Length; i++) {
                disabledObjects [i].SetActive (false);
            }
        }

        if (Application.loadedLevelName == "MainScene") {

            SoundManager.Instance.Stop_GameplayMusic();
            SoundManager.Instance.Play_MenuMusic();

            if (GlobalVariables.removeAds == true) {
                GameObject.Find ("Canvas/Main/ButtonRemoveAds").SetActive (false);
            }


            // Shows Rate PopUp
            if (PlayerPrefs.HasKey ("alreadyRated")) {
                // A stored alreadyRated other than 0 skips run counting entirely.
                Rate.alreadyRated = (PlayerPrefs.GetInt ("alreadyRated"));
            } else {
                Rate.alreadyRated = 0;
            }

            if (Rate.alreadyRated == 0) {
                Rate.appStartedNumber = (PlayerPrefs.GetInt ("appStartedNumber"));
                // One start counted a run: the main scene's first load.
                if (GlobalVariables.mainSceneLoadCount == 1) {
                    Rate.appStartedNumber++;
                    PlayerPrefs.SetInt ("appStartedNumber", Rate.appStartedNumber);
                    PlayerPrefs.Save ();
                }
                Debug.Log ("appStartedNumber " + Rate.appStartedNumber);

                // Example: the sixth counted run reaches 6, resets the counter to 0 and shows the
                // rate popup, so the prompt recurs every six runs until alreadyRated changes.
                if (Rate.appStartedNumber >= 6) {
                    Rate.appStartedNumber = 0;
                    PlayerPrefs.SetInt ("appStartedNumber", Rate.appStartedNumber);
                    PlayerPrefs.Save ();
                    ShowPopUpMenu (ratePopUp);
                }
            }
        }
            
        if(Application.loadedLevelName == "Gameplay") {

            SoundManager.Instance.Stop_MenuMusic();
            SoundManager.Instance.Play_GameplayMusic();

            if(GlobalVariables.removeAds == true) {
                // Pulls the interface's top edge flush with its parent when ads are removed.
                GameObject.Find("Canvas/Main/UserInterface").GetComponent<RectTransform>().offsetMax = Vector2.zero;
            }
        }

        if(Application.loadedLevelName == "DressUp") {

            SoundManager.Instance.Stop_MenuMusic();
            SoundManager.Instance.Play_GameplayMusic();

            if(GlobalVariables.removeAds == true) {
                GameObject.Find("Canvas/MainMenu/AnimationHolder/CategoryHolder").GetComponent<RectTransform>().offsetMax = Vector2.zero;
                GameObject.Find("Canvas/MainMenu/AnimationHolder/CategorySelectionHolder").GetComponent<RectTransform>().offsetMax = Vector2.zero;
            }
        }
    }
    
    private void Update()
    {		
        //Android device back button
        if (Input.GetButtonDown("Cancel"))
        {		
            bool result = false;

            // Searches from the last popup down and handles only the first active one per press.
            for (int i = disabledObjects.Length - 1; i >= 0; i--)
            {

                if (disabledObjects[i].activeInHierarchy)
                {

                    // If a popup is open while paused, the game goes back to MainScene; otherwise
                    // the popup's own exit button is clicked so its usual close logic runs.
                    if (GlobalVariables.paused == true) {
                        Application.LoadLevel ("MainScene");
                    } else {
                        disabledObjects [i].transform.Find ("AnimationHolder/Body/ButtonExit").GetComponent<Button> ().onClick.Invoke ();
                    }

                    result = true;
                    break;

                }
            }

            // No popup is open, so the action depends on the scene.
            if (result == false)
            {

                if (Application.loadedLevelName == "MainScene") {
                    // PlayButton sets paused while level selection is open, so Cancel there
                    // presses its home button.
                    if (GlobalVariables.paused == true) {
                        GameObject.Find ("Canvas/Main/LevelSelection/AnimationHolder").transform.Find ("ButtonHome").GetComponent<Button> ().onClick.Invoke ();
                    } else {
                        // On the main menu with nothing open, Cancel quits only when removeAds is
                        // set and otherwise does nothing more.
                        if (GlobalVariables.removeAds == true) {
                            Application.Quit ();
                        }
                    }
                }

                if (Application.loadedLevelName == "Gameplay") {
                    // In Gameplay, Cancel presses the pause button.
                    GameObject.Find ("Canvas/UserInterface/ButtonPause").GetComponent<Button> ().onClick.Invoke ();
                }

                if(Application.loadedLevelName == "DressUp") {
                    Application.LoadLevel("MainScene");
                }
            }

            Debug.Log("Back pressed");
        }
    }
    
    public void EnableObject(GameObject gameObject)
    {
        if (gameObject != null && gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }
    }

    public void DisableObject(GameObject gameObject)
    {
        if (gameObject != null && gameObject.activeSelf == true)
        {
            gameObject.SetActive(false);
        }
    }
    
    public void LoadScene(string levelName)
    {
        // An empty name is only logged, and load errors are caught and logged rather than thrown.
        if (levelName != string.Empty)
        {
            try
            {
                Application.LoadLevel(levelName);
            }
            catch (Exception e)
            {
                Debug.Log("Can't load scene: " + e.Message);
            }
        }
        else
        {
            Debug.Log("Can't load scene: Level name to set");
        }
    }
    
    public void LoadSceneWithTransition(string levelName) {
        // Only records the target and starts the transition animation; this method loads no scene
        // itself.
        GlobalVariables.sceneToLoad = levelName;
        transition.Play ("ShowTransition");
    }

    public void LoadSceneAsync(string levelName)
    {
        if (levelName != string.Empty)
        {
            try
            {
                Application.LoadLevelAsync(levelName);
            }
            catch (Exception e)
            {
                Debug.Log("Can't load scene: " + e.Message);
            }
        }
        else
        {
            Debug.Log("Can't load scene: Level name to set");
        }
    }
    
    public void ShowMenu(GameObject menu)
    {
        // The previous menu only gets IsOpen set to false and stays active, so its close animation
        // can play.
        if (currentMenu != null)
        {
            currentMenu.IsOpen = false;
        }

        // The object is activated first so its Animator is running when IsOpen is set; menu must
        // carry a Menu component.
        menu.gameObject.SetActive(true);
        currentMenu = menu.GetComponent<Menu>();
        currentMenu.IsOpen = true;
    }
    
    public void CloseMenu(GameObject menu)
    {
        // Deactivates at once, unlike ClosePopUpMenu, which waits for the close animation.
        if (menu != null)
        {
            menu.GetComponent<Menu>().IsOpen = false;
            menu.SetActive(false);
        }
    }
    
    public void ShowPopUpMenu(GameObject menu)
    {
        // Earlier popups are not closed; currentPopUpMenu only remembers the newest.
        menu.gameObject.SetActive(true);
        currentPopUpMenu = menu.GetComponent<Menu>();
        currentPopUpMenu.IsOpen = true;
    }
    
    public void ClosePopUpMenu(GameObject menu)
    {
        // Started by name, so StopCoroutine with the name HidePopUp, or StopAllCoroutines as
        // LevelManager calls it, can cancel a pending hide.
        StartCoroutine ("HidePopUp", menu);
    }

    IEnumerator HidePopUp(GameObject menu)
    {
        menu.GetComponent<Menu>().IsOpen = false;
        // Waiting 1.2 seconds lets the close animation play before the object is deactivated.
        yield return new WaitForSeconds(1.2f);
        menu.SetActive(false);
    }
    
    public void ShowMessage(string message)
    {
        Debug.Log(message);
    }
    
    public void ShowStartInterstitial()
    {
    }
    
    public void ShowExitInterstitial()
    {
    }
    
    // -------------------
    // Custom PopUp dialog
    // -------------------
    
    public void ShowPopUpMessage(string messageTitleText, string messageText)
    {
        // All message and dialog methods write into the same PopUpMessage object, found relative
        // to this transform.
        transform.Find("PopUps/PopUpMessage/AnimationHolder/Body/HeaderHolder/TextHeader").GetComponent<Text>().text = messageTitleText;
        transform.Find("PopUps/PopUpMessage/AnimationHolder/Body/ContentHolder/TextBG/TextMessage").GetComponent<Text>().text = messageText;
        ShowPopUpMenu(transform.Find("PopUps/PopUpMessage").gameObject);
    }
    
    public void ShowPopUpMessageTitleText(string messageTitleText)
    {
        // Only sets the title without opening the popup, so a showing method must be called after
        // it.
        transform.Find("PopUps/PopUpMessage/AnimationHolder/Body/HeaderHolder/TextHeader").GetComponent<Text>().text = messageTitleText;
    }
    
    public void ShowPopUpMessageCustomMessageText(string messageText)
    {
        transform.Find("PopUps/PopUpMessage/AnimationHolder/Body/ContentHolder/TextBG/TextMessage").GetComponent<Text>().text = messageText;
        ShowPopUpMenu(transform.Find("PopUps/PopUpMessage").gameObject);
    }
    
    public void ShowPopUpDialog(string dialogTitleText, string dialogMessageText)
    {
        transform.Find("PopUps/PopUpMessage/AnimationHolder/Body/HeaderHolder/TextHeader").GetComponent<Text>().text = dialogTitleText;
        transform.Find("PopUps/PopUpMessage/AnimationHolder/Body/ContentHolder/TextBG/TextMessage").GetComponent<Text>().text = dialogMessageText;
        ShowPopUpMenu(transform.Find("PopUps/PopUpMessage").gameObject);
    }
    
    public void ShowPopUpDialogTitleText(string dialogTitleText)
    {
        // Like the message version, this only sets the title and leaves the popup closed.
        transform.Find("PopUps/PopUpMessage/AnimationHolder/Body/HeaderHolder/TextHeader").GetComponent<Text>().text = dialogTitleText;
    }
    
    public void ShowPopUpDialogCustomMessageText(string dialogMessageText)
    {
        transform.Find("PopUps/PopUpMessage/AnimationHolder/Body/ContentHolder/TextBG/TextMessage").GetComponent<Text>().text = dialogMessageText;
        ShowPopUpMenu(transform.Find("PopUps/PopUpMessage").gameObject);
    }

    public void OpenPrivacyPolicyLink()
    {
        Application.OpenURL(AdsManager.Instance.privacyPolicyLink);
    }

    public void SetLevelIndex(int levelIndex) {

        // levelIndex must be 0 to 2. All rooms are hidden before the chosen one is shown, and
        // LevelManager later uses the same index to pick levels[levelIndex].
        rooms [0].SetBool ("Shown", false);
        rooms [1].SetBool ("Shown", false);
        rooms [2].SetBool ("Shown", false);
        rooms[levelIndex].SetBool("Shown", true);

        GlobalVariables.levelIndex = levelIndex;
    }

    public void SetGameMode(string modeName) {
        
        // LevelManager recognises Silhouette and TimeAttack; any other name plays as normal mode.
        GlobalVariables.gameMode = modeName;
    }

    public void Pause(bool paused) {
        // Restarting cancels an earlier pending change, so rapid calls leave only the last value.
        if (pauseCoroutine != null) {
            StopCoroutine (pauseCoroutine);
        }
        pauseCoroutine = StartCoroutine (PauseWithDelay(paused));

    }

    private IEnumerator PauseWithDelay(bool paused) {
        // The flag changes 0.3 seconds after the request.
        yield return new WaitForSeconds (0.3f);
        GlobalVariables.paused = paused;

        // Unpausing only clears the flag, and the pause popup is shown only in Gameplay.
        if (paused == true) {

            if (Application.loadedLevelName == "Gameplay") {
                ShowPopUpMenu (GameObject.Find ("Canvas/PopUps/PopUpPause"));
            }
        }

    }

    public void PlayButton() {

        // Here paused marks level selection as open, which Update uses when Cancel is pressed.
        GlobalVariables.paused = true;
        playAnim.SetTrigger ("Play");

    }

    public void HomeButton() {
        rooms[0].SetBool("Shown", false);
        rooms [1].SetBool ("Shown", false);
        rooms [2].SetBool ("Shown", false);
        playAnim.Play ("HomePressed");
        // Hides all rooms and clears the flag set by PlayButton.
        GlobalVariables.paused = false;
    }

    public void BuyInApp(string s) {
    }

    public void ButtonClickSound() {

        SoundManager.Instance.Play_ButtonClick();

    }

    public void ActionHomeReplay() {
    }

    public void ActionGameFinish() {

        AdsManager.Instance.ShowInterstitial ();

    }

    public void VideoReward() {
    }

    public void ChangeCurrentTiara(int index) {

        // Outfit choices are only stored in GlobalVariables; nothing in this class applies them.
        GlobalVariables.currentTiara = index;

    }

    public void ChangeCurrentEarrings(int index) {

        GlobalVariables.currentEarrings = index;

    }

    public void ChangeCurrentNecklace(int index) {

        GlobalVariables.currentNecklace = index;

    }

    public void ChangeCurrentDress(int index) {

        GlobalVariables.currentDress = index;

    }

    public void ChangeCurrentShoes(int index) {

        GlobalVariables.currentShoes = index;

    }

    public void PlayChangeCloath() {

        SoundManager.Instance.Play_AccessorieApplySound();

    }

    public void PlayCategorySelection() {

        SoundManager.Instance.Play_ButtonClick();

    }
}
