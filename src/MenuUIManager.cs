/*
 * Drives the main menu: on wake it shows a preloader, loads colours, challenges and saved session
 * data, then either starts the tutorial or colours the pages and plays the intro animation.
 * Leaving for the game runs Hide's staged scale-out while the game scene loads in the background.
 * The two can finish in either order, and the shared flags gameSceneLoaded and animationFinished
 * let whichever ends last allow scene activation. Page colours sit in colorsList, indexed by
 * scroll page, and UpdateUIColors pushes the current page's colour to every registered text and
 * button. Leaderboard results can only raise the stored highest levels, after which the UI is
 * recoloured.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 
public class MenuUIManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake and returned by GetInstance; if more than one manager wakes, the last one to
    /// wake wins.
    /// </summary>
    private static MenuUIManager instance;

    /// <summary>
    /// Activated without animation in Awake and afterwards hidden only by scaling it to zero, never
    /// by SetActive(false).
    /// </summary>
    public GameObject preloaderDialog;

    public GameObject Header, TitleText;
    public GameObject CreditsUpperText, CreditsButton, CreditsLowerText, 
        ClassicButton, ClassicText, TimeTrialButton, TimeTrialText, ChallengesList;

    public GameObject pageIndicatorObject;

    public List<TextColorTransitionController> textsList;
    public List<ButtonColorTransitionController> buttonsList;

    /// <summary>
    /// One colour per menu page, indexed like menuScroll.currentPageIndex. UpdateUICoroutine writes
    /// entries 1 and 3 and UpdateChallengeColors writes entry 2, so the list must hold at least
    /// four entries.
    /// </summary>
    public List<Color> colorsList = new List<Color>();

    /// <summary>
    /// Page titles, indexed like colorsList; each must be non-empty because UpdateUIColors reads
    /// its first character.
    /// </summary>
    public List<string> pagesName = new List<string>();

    public ScrollSnap menuScroll;

    public GameObject PageIndicatorHolder;
    public GameObject BottomControls;

    /// <summary>
    /// z stays 1 so that only x and y collapse to zero.
    /// </summary>
    protected static Vector3 hiddenScale = new Vector3(0, 0, 1);
    protected static Vector3 visibleScale = new Vector3(1, 1, 1);

    private GameSessionData classicSession;
    private GameSessionData timeTrialSession;

    private BlockColor classicColor;
    private BlockColor timeTrialColor;

    /// <summary>
    /// Both must be true before the game scene may activate; GotToGameScene clears them and
    /// PostGoToGameScene checks them.
    /// </summary>
    private bool gameSceneLoaded, animationFinished;

    /// <summary>
    /// Restarts the hide animation by name; the string form is needed so that StopCoroutine can
    /// find a run that was started the same way.
    /// </summary>
    public void Hide() {
        StopCoroutine("HideCoroutine");
        StartCoroutine("HideCoroutine");
    }

    /// <summary>
    /// Zero-duration scales hide the header, the classic page items, the page indicator and each
    /// bottom control at once, so that ShowCoroutine can later grow them from nothing.
    /// </summary>
    public void HideInstant() {
        AnimatorExecutive.AnimateScale(this, Header, hiddenScale, 0, Ease.Linear);

        AnimatorExecutive.AnimateScale(this, ClassicButton, hiddenScale, 0, Ease.Linear);
        AnimatorExecutive.AnimateScale(this, ClassicText, hiddenScale, 0, Ease.Linear);

        AnimatorExecutive.AnimateScale(this, PageIndicatorHolder, hiddenScale, 0, Ease.Linear);

        foreach (Transform child in BottomControls.transform) {
            AnimatorExecutive.AnimateScale(this, child.gameObject, hiddenScale, 0, Ease.Linear);
        }
    }

    /// <summary>
    /// Scales elements out one group after another with short waits between them: the header, the
    /// page indicator, each bottom control in turn, then only the items of the page currently
    /// shown. At the end it calls HideAnimationFinished, which is what lets a pending scene switch
    /// go ahead.
    /// </summary>
    public IEnumerator HideCoroutine() {
        AnimatorExecutive.AnimateScale(this, Header, hiddenScale, 0.2f, Ease.EaseInSine);
        yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.1f);

        AnimatorExecutive.AnimateScale(this, PageIndicatorHolder, hiddenScale, 0.15f, Ease.EaseInSine);  
        yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.1f);

        foreach (Transform child in BottomControls.transform) {
            AnimatorExecutive.AnimateScale(this, child.gameObject, hiddenScale, 0.15f, Ease.EaseInSine);
            yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.1f);
        }

        // Index 0 hides the credits items, 1 the classic button and text, 2 the challenges list
        // and 3 the time trial button and text; any other index skips this step and its wait.
        switch (menuScroll.currentPageIndex) {
            case 0:
                AnimatorExecutive.AnimateScale(this, CreditsUpperText, hiddenScale, 0.3f, Ease.EaseInSine);
                AnimatorExecutive.AnimateScale(this, CreditsButton, hiddenScale, 0.3f, Ease.EaseInSine);
                AnimatorExecutive.AnimateScale(this, CreditsLowerText, hiddenScale, 0.3f, Ease.EaseInSine);
                yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);
                break;
            case 1:
                AnimatorExecutive.AnimateScale(this, ClassicButton, hiddenScale, 0.3f, Ease.EaseInSine);
                AnimatorExecutive.AnimateScale(this, ClassicText, hiddenScale, 0.3f, Ease.EaseInSine);
                yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);
                break;
            case 2:
                AnimatorExecutive.AnimateScale(this, ChallengesList, hiddenScale, 0.3f, Ease.EaseInSine);
                yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);
                break;
            case 3:
                AnimatorExecutive.AnimateScale(this, TimeTrialButton, hiddenScale, 0.3f, Ease.EaseInSine);
                AnimatorExecutive.AnimateScale(this, TimeTrialText, hiddenScale, 0.3f, Ease.EaseInSine);
                yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);
                break;
        }

        HideAnimationFinished();
        yield break;
    }

    public void Show() {
        StopCoroutine("ShowCoroutine");
        StartCoroutine("ShowCoroutine");
    }

    /// <summary>
    /// Mirrors the hide sequence with longer waits, but at the end only the classic page items are
    /// brought back.
    /// </summary>
    public IEnumerator ShowCoroutine() {
        AnimatorExecutive.AnimateScale(this, Header, visibleScale, 0.3f, Ease.EaseOutSine);
        yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.3f);

        AnimatorExecutive.AnimateScale(this, PageIndicatorHolder, visibleScale, 0.2f, Ease.EaseOutSine);  
        yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);

        foreach (Transform child in BottomControls.transform) {
            AnimatorExecutive.AnimateScale(this, child.gameObject, visibleScale, 0.2f, Ease.EaseOutSine);
            yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.1f);
        }

        // The button grows to 1.1 and then eases back to 1, which gives a pop; ClassicText grows
        // in only while the button settles.
        AnimatorExecutive.AnimateScale(this, ClassicButton, visibleScale * 1.10f, 0.3f, Ease.EaseOutSine);
        yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.3f);   
        AnimatorExecutive.AnimateScale(this, ClassicButton, visibleScale, 0.2f, Ease.EaseInSine);
        AnimatorExecutive.AnimateScale(this, ClassicText, visibleScale, 0.2f, Ease.EaseOutSine);
        
        yield break;
    }

    /// <summary>
    /// The preloader is switched on without animation so it covers the menu while data loads, and
    /// both flags start false so no scene can activate early.
    /// </summary>
    void Awake() {
        instance = this;

        gameSceneLoaded = false;
        animationFinished = false;

        ActivatePreloader(false);
        LoadGameData();
    }

    void Start() {
        HideInstant();
        gameSceneLoaded = false;
    }

    public static MenuUIManager GetInstance() {
        return instance;
    }

    private void LoadGameData() {
        StartCoroutine(LoadGameDataCoroutine());
    }

    /// <summary>
    /// Tutorial path: sets the mode, starts Hide, then loads the game scene. gameSceneLoaded is
    /// never set here, so the PostGoToGameScene call from HideAnimationFinished returns early, and
    /// this coroutine allows activation itself once the hide has ended and the preloader has shrunk
    /// away.
    /// </summary>
    private IEnumerator GoToTutorialCoroutine() {
        GameModel.gameModeData = new TutorialGameMode();
        Hide();

        yield return StartCoroutine(SceneSwitcher.LoadGameSceneAsyncStatic(false));

        // Polls once per frame until HideAnimationFinished has run, because the load may finish
        // before the hide does.
        while (!animationFinished) {
            yield return null;
        }

        AnimatorExecutive.AnimateScale(this, preloaderDialog, hiddenScale, 0.4f, Ease.EaseInSine);
        yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.4f);

        SceneModel.gameScene.allowSceneActivation = true;
    }

    /// <summary>
    /// Records the mode, resets both gates, starts the hide and, 1.2 s later, the scene load.
    /// Whichever of the two finishes second triggers activation through PostGoToGameScene.
    /// </summary>
    public void GotToGameScene(IGameModeData gameData) {
        GameModel.gameModeData = gameData;

        gameSceneLoaded = false;
        animationFinished = false;

        Hide();

        StartCoroutine(GoToGameSceneCoroutine(1.2f));
    }

    private IEnumerator GoToGameSceneCoroutine(float delay = 0) {
        // High priority lets the background load use more time per frame.
        Application.backgroundLoadingPriority = ThreadPriority.High;

        yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(delay);
        yield return StartCoroutine(SceneSwitcher.LoadGameSceneAsyncStatic(false));

        gameSceneLoaded = true;
        PostGoToGameScene();
    }

    /// <summary>
    /// Pops the preloader into view so something stays on screen while the load may still be
    /// running.
    /// </summary>
    private void HideAnimationFinished() {
        animationFinished = true;

        ActivatePreloader(true);
        PostGoToGameScene();
    }

    /// <summary>
    /// Example: if the load ends first, this call returns; when the hide ends later and calls it
    /// with both flags true, activation is allowed.
    /// </summary>
    private void PostGoToGameScene() {
        if (!gameSceneLoaded || !animationFinished) {
            return;
        }

        SceneModel.gameScene.allowSceneActivation = true;
    }

    /// <summary>
    /// The first yield defers the work by one frame, so Start has already collapsed the menu before
    /// anything can be shown.
    /// </summary>
    private IEnumerator LoadGameDataCoroutine() {
        yield return null;

        if (!ColorsModel.colorsLoaded)
            ColorsModel.Init();
        ChallengesModel.ReadChallenges();
        ChallengesList.GetComponent<ChallengesPageController>().UpdateUI();

        // A missing saved session is replaced by a fresh one at level 1, so UpdateUICoroutine has
        // a level to look up for both modes.
        classicSession = GameModel.GetPlayerData().classicGameSessionData;
        timeTrialSession = GameModel.GetPlayerData().timeTrialGameSessionData;

        if (classicSession == null) {
            classicSession = new GameSessionData();
            classicSession.gameMode = GameMode.CLASSIC;
            classicSession.allTimeHighestLevel = 1;
        }

        if (timeTrialSession == null) {
            timeTrialSession = new GameSessionData();
            timeTrialSession.gameMode = GameMode.TIME_TRIAL;
            timeTrialSession.allTimeHighestLevel = 1;
        }

        // Leaderboard values are fetched only when the connectivity check has finished and
        // reported a connection.
        if (ConnectivityManager.GetInstance().ConnectionChecked && ConnectivityManager.GetInstance().IsConnected()) {
            TryGettingScoreFromLeaderboard();
        }

        // Before the tutorial has started, the menu is skipped entirely. Otherwise the UI is
        // coloured first and then the preloader shrinks away, which in turn plays Show.
        if (!TutorialModel.tutorialStarted) {
            StartCoroutine(GoToTutorialCoroutine());
        } else {
            yield return StartCoroutine(UpdateUICoroutine());
            DisablePreloader();
        }
    }

    private void UpdateUI() {
        StartCoroutine(UpdateUICoroutine());     
    }

    /// <summary>
    /// Maps each mode's highest level to a block colour, falling back to level 1 when the lookup
    /// returns null. The colours then go to the page colour list, the page indicators, and the
    /// classic and time trial buttons and texts.
    /// </summary>
    private IEnumerator UpdateUICoroutine() {
        classicColor = ColorsModel.GetBlockColorByLevel(classicSession.allTimeHighestLevel);
        timeTrialColor = ColorsModel.GetBlockColorByLevel(timeTrialSession.allTimeHighestLevel);

        if (classicColor == null) {
            classicColor = ColorsModel.GetBlockColorByLevel(1);
        }

        if (timeTrialColor == null) {
            timeTrialColor = ColorsModel.GetBlockColorByLevel(1);
        }

        colorsList[1] = classicColor.GetUnityColor();
        colorsList[3] = timeTrialColor.GetUnityColor();

        UpdateUIColors(menuScroll.currentPageIndex, 0.2f);

        // Assumes pageIndicatorObject has at least as many PageIndicatorController children as
        // colorsList has entries; the array is fetched again on each pass.
        for (int i = 0; i < colorsList.Count; ++i) {
            pageIndicatorObject.GetComponentsInChildren<PageIndicatorController>()[i].activeColor = colorsList[i];
        }

        // Indicator 1 takes the classic colour instantly instead of through an animation, and it
        // repaints only if it is currently active.
        pageIndicatorObject.GetComponentsInChildren<PageIndicatorController>()[1].UpdateActiveColorInstant(classicColor.GetUnityColor());

        ClassicButton.GetComponent<ButtonColorTransitionController>().UpdateColor(classicColor.GetUnityColor(), 0);
        ClassicText.GetComponent<Text>().color = classicColor.GetUnityColor();
        ClassicText.GetComponent<Text>().text = classicColor.GetFullNameWithLevelRichText(46);  

        TimeTrialButton.GetComponent<ButtonColorTransitionController>().UpdateColor(timeTrialColor.GetUnityColor(), 0);
        TimeTrialText.GetComponent<Text>().color = timeTrialColor.GetUnityColor();
        TimeTrialText.GetComponent<Text>().text = timeTrialColor.GetFullNameWithLevelRichText(46);

        yield break;
    }

    /// <summary>
    /// Without animation the dialog is just activated at its current scale; with animation it pops
    /// to 1.2 and then settles to 1.
    /// </summary>
    private void ActivatePreloader(bool animate) {
        if (!animate) {
            preloaderDialog.SetActive(true);
            return;
        }

        StartCoroutine(ActivatePreloaderCoroutine());
    }

    private IEnumerator ActivatePreloaderCoroutine() {
        preloaderDialog.SetActive(true);

        AnimatorExecutive.AnimateScale(this, preloaderDialog, visibleScale * 1.2f, 0.5f, Ease.EaseOutSine);
        yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.5f);
        AnimatorExecutive.AnimateScale(this, preloaderDialog, visibleScale, 0.1f, Ease.EaseInSine);
        yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.1f);

        yield break;
    }

    private void DisablePreloader() {
        StartCoroutine(DisablePreloaderCoroutine());
    }

    /// <summary>
    /// Pops the preloader to 1.2, shrinks it to zero, and only then plays the menu's Show
    /// animation.
    /// </summary>
    private IEnumerator DisablePreloaderCoroutine() {
        AnimatorExecutive.AnimateScale(this, preloaderDialog, visibleScale * 1.2f, 0.2f, Ease.EaseOutSine);
        yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);
        AnimatorExecutive.AnimateScale(this, preloaderDialog, hiddenScale, 0.4f, Ease.EaseInSine);
        yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.4f);

        Show();
        yield break;
    }

    /// <summary>
    /// If sign-in has not happened yet, the fetch waits for the static SignInSuccessful event;
    /// OnDisable removes that handler.
    /// </summary>
    private void TryGettingScoreFromLeaderboard() {
        if (ServicesFramework.GetInstance().GetGooglePlayServicesManager().IsAuthenticated) {
            GetScoresFromLeaderboard();
        } else {
            GooglePlayServicesManager.SignInSuccessful += GetScoresFromLeaderboard;
        }
    }

    private void GetScoresFromLeaderboard() {
        Debug.Log("MenuUIManager: GetScoreFromLeaderboard");

        // Only the classic score is requested, with UpdateInfo as the callback.
        ServicesFramework.GetInstance().GetGooglePlayServicesManager().
            GetScoreFromLeaderboard(UpdateInfo, GameMode.CLASSIC);
    }

    /// <summary>
    /// Keeps the higher of the stored and received level: a stored 5 with a leaderboard 8 becomes
    /// 8, and with a leaderboard 3 it stays 5. The UI is recoloured in either case.
    /// </summary>
    private void UpdateInfo(int value, GameMode mode) {
        switch (mode) {
            case GameMode.CLASSIC:
                if (classicSession.allTimeHighestLevel < value) {
                    classicSession.allTimeHighestLevel = value;
                }
                break;
            case GameMode.TIME_TRIAL:
                if (timeTrialSession.allTimeHighestLevel < value) {
                    timeTrialSession.allTimeHighestLevel = value;
                }
                break;
        }

        Debug.Log("GooglePlayServicesManager: UpdateUIWithLeaderboardInfo classicSession.allTimeHighestLevel = " + classicSession.allTimeHighestLevel);

        UpdateUI();
    }

    void OnDisable() {
        GooglePlayServicesManager.SignInSuccessful -= GetScoresFromLeaderboard;
    }

    /// <summary>
    /// Entry 2 belongs to the challenges page. Colours are reapplied at once only while that page
    /// is shown; otherwise the next UpdateUIColors call for page 2 picks up the new colour.
    /// </summary>
    public void UpdateChallengeColors(Color newColor) {
        colorsList[2] = newColor;

        if (menuScroll.currentPageIndex == 2) {
            UpdateUIColors(menuScroll.currentPageIndex, 0.2f);
        }
    }

    /// <summary>
    /// Sets the title and tints every non-null registered text and button with the page colour over
    /// the given duration. The first letter of the page name is wrapped in a size tag, so Classic
    /// becomes &lt;size=60&gt;C&lt;/size&gt;lassic.
    /// </summary>
    public void UpdateUIColors(int index, float duration) {
        TitleText.GetComponent<Text>().text = "<size=60>" + pagesName[index][0] + "</size>" 
            + pagesName[index].Substring(1);

        Color pageColor = colorsList[index];

        foreach (TextColorTransitionController text in textsList) {
            if (text != null) {
                text.UpdateColor(pageColor, duration);
            }
        }

        foreach (ButtonColorTransitionController button in buttonsList) {
            if (button != null) {
                button.UpdateColor(pageColor, duration);
            }
        }
    }
}
