/*
 * Drives the game's screen flow as one state machine: each change of the state property first
 * slides the previous screen's panel back to its start marker and undoes that screen's effects,
 * then opens the next screen. Update makes the timed changes (startup to sign-in, game over to
 * ranking) using a timer that every state change resets, and maps the back key onto pause, resume
 * and leaving credits. Buttons, zombies and the ad service call the public methods, which mostly
 * just request a state. Kills feed a score counter and a spree counter that unlocks achievements,
 * and the best score is kept in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.OurUtils;
using GooglePlayGames.Native.PInvoke;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour {

  /// <summary>
  /// NONE is the starting value of _state; Update leaves it for Authentication once 0.2 seconds
  /// have passed.
  /// </summary>
  public enum GameState { NONE, Authentication, Menu, Credits, Play, Paused, WatchingAd, GameOver, ShowingScores }

  public bool isPaused;
  public bool socialAuthenticated;
  /// <summary>
  /// Limits the rewarded-ad offer to once per run; GameOverPart2 clears it when the GameOver screen
  /// closes.
  /// </summary>
  private bool adShownFirstTime = false;
  /// <summary>
  /// Tutorial step from 0 to 3: StartGame loads it and moves 0 to 1, DismissTutorial advances it,
  /// and only step 3 is written back to PlayerPrefs, so an unfinished tutorial shows again on the
  /// next launch.
  /// </summary>
  private int tutorialShown;
  /// <summary>
  /// Set by ConfirmationDialogClick and polled by the ConfirmationDialog coroutine, which clears
  /// both flags when the dialog closes.
  /// </summary>
  private bool dialogClicked;
  private bool confirmation;

  public Image positiveFeedbackOnAds;
  public Image negativeFeedbackOnAds;
  public GameObject watchingAdsInscriptions;
  public GameObject watchingAdsButton1;
  public GameObject watchingAdsButton2;

  public GameObject loading;
  public GameObject background;
  /// <summary>
  /// Indexed by the *Pos fields below and by controlsPos: a panel is shown by tweening it to its
  /// parent's position and hidden by tweening it to the matching entry of uiStartPos.
  /// </summary>
  public GameObject[] uiElements;
  public GameObject[] uiStartPos;
  public GameObject signInButton;
  public CustomCounter killCounter;
  public CustomCounter scoreCounter;
  public CustomCounter bestScoreCounter;
  public GameObject[] gameElements;
  public Button pauseButton;
  public GameObject leftIndicativeArrow;
  public GameObject midIndicativeArrow;
  public GameObject rightIndicativeArrow;
  public GameObject confirmationDialog;
  public string bundleVersion;
  public Text bundleVersionTxt;
  public bool debug;

[HideInInspector]
  public float gameOverTime = 3.0f;
  /// <summary>
  /// Index of the controls panel in uiElements; unlike the other panel indexes it is set in the
  /// Inspector.
  /// </summary>
  public int controlsPos;
  /// <summary>
  /// Time scale restored whenever Paused or WatchingAd closes or Play opens; it also multiplies the
  /// game-over delay in Update.
  /// </summary>
  public float mainTimeScale = 1.0f;
  [HideInInspector]
  public List<GameObject> activeZombies = new List<GameObject>();

  public const int minZombieLayer = 10;
  public const int maxZombieLayer = 49;
  public const int qtyObjectsInZombie = 4;
  /// <summary>
  /// Starts one step below the minimum so that the first read of nextZombieLayer returns exactly
  /// minZombieLayer.
  /// </summary>
  private int _nextZombieLayer = minZombieLayer - qtyObjectsInZombie;


  private int _killingSpree;
  private int _kill;
  private GameState _state;
  private float stateTimer;

  /// <summary>
  /// Each read advances the counter, so read it once per zombie. Blocks of 4 are handed out as 10,
  /// 14, … 46; the next step gives 50, which is above 49, so it wraps to 10.
  /// </summary>
  public int nextZombieLayer {
    get {
      _nextZombieLayer += qtyObjectsInZombie;
      if (_nextZombieLayer > maxZombieLayer)
        _nextZombieLayer = minZombieLayer;
      return _nextZombieLayer;
    }
  }

  public int killingSpree {
    get { return _killingSpree; }
    // Achievements fire only on exact values, so a spree passes each threshold once; reaching 80
    // also reveals the 160 achievement.
    set {
      _killingSpree = value;

      if (_killingSpree == 160)
        AchievementManager.instance.UnlockAchievement("KillingSpree160", 160);
      else if (_killingSpree == 80) {
        AchievementManager.instance.UnlockAchievement("KillingSpree80", 80);
        AchievementManager.instance.RevealAchievement("KillingSpree160");
      } else if (_killingSpree == 40)
        AchievementManager.instance.UnlockAchievement("KillingSpree40", 40);
      else if (_killingSpree == 20)
        AchievementManager.instance.UnlockAchievement("KillingSpree20", 20);

    }

  }

  private int kill
  {
    get { return _kill; }
    // Also pushes the value to killCounter, so the on-screen kill count follows every change,
    // including the reset to 0.
    set { _kill = value; killCounter.num = value; }
  }

  public static GameManager instance = null;
  [HideInInspector]
  public int menuPos = 1;
  [HideInInspector]
  public int infoPos = 2;
  [HideInInspector]
  public int gameOverPos = 3;
  [HideInInspector]
  public int pausePos = 4;
  [HideInInspector]
  public int creditsPos = 5;
  [HideInInspector]
  public int rankingPos = 6;
  [HideInInspector]
  public int showAdsPos = 7;

  /// <summary>
  /// The setter does all transition work. Assigning the current state does nothing, so screens can
  /// request a state without first checking it.
  /// </summary>
  public GameState state
  {
    get { return _state; }
    private set
    {
      // prevent from re-calling the same state
      if (value == _state)
        return;

      // reset state timer to calculate state elapsed time
      stateTimer = 0.0f;

      //======
      // CLOSE PREVIOUS STATE

      switch (_state)
      {
        case GameState.Authentication:
          loading.SetActive(false);
          break;
        case GameState.Menu:
          iTween.MoveTo(uiElements[menuPos], uiStartPos[menuPos].transform.position, 0.5f);
          break;
        case GameState.Credits:
          iTween.MoveTo(uiElements[creditsPos], uiStartPos[creditsPos].transform.position, 0.5f);
          break;
        case GameState.Play:
          // Paused and WatchingAd set the time scale to 0 when they open, so the controls tween
          // must ignore the time scale or it would freeze before it finishes.
          if (value == GameState.Paused || value == GameState.WatchingAd)
            iTween.MoveTo(uiElements[controlsPos], iTween.Hash("position",
              uiStartPos[controlsPos].transform.position, "time", 0.1f, "ignoretimescale", true));
          else iTween.MoveTo(uiElements[controlsPos], uiStartPos[controlsPos].transform.position, 0.1f);
          break;
        case GameState.Paused:
          // Undoes the zero time scale set when Paused opened.
          Time.timeScale = mainTimeScale;
          iTween.MoveTo(uiElements[pausePos], uiStartPos[pausePos].transform.position, 0.5f);
          pauseButton.gameObject.SetActive(true);
          break;
        // Brings back the offer text and buttons that the ShowAd callback hid, and hides both
        // feedback images, so the next offer starts from its first view.
        case GameState.WatchingAd:
          Time.timeScale = mainTimeScale;
          iTween.MoveTo(uiElements[showAdsPos], uiStartPos[showAdsPos].transform.position, 0.5f);
          watchingAdsInscriptions.SetActive(true);
          watchingAdsButton1.SetActive(true);
          watchingAdsButton2.SetActive(true);
          positiveFeedbackOnAds.gameObject.SetActive(false);
          negativeFeedbackOnAds.gameObject.SetActive(false);
          break;
        case GameState.GameOver:
          iTween.MoveTo(uiElements[gameOverPos], uiStartPos[gameOverPos].transform.position, 0.5f);
          // Spawner and arrow reset happen on leaving GameOver, not on entering it, so the last
          // frame of play stays visible behind the game-over panel.
          GameOverPart2();
          break;
        case GameState.ShowingScores:
          iTween.MoveTo(uiElements[rankingPos], uiStartPos[rankingPos].transform.position, 0.5f);
          // Clears the kill count and both counters only after the ranking screen has been shown.
          ResetRanking();
          break;
      }

      //======
      // OPEN NEXT STATE

      switch (value)
      {
        // The sign-in callback may run inside SignIn and set Menu. The early return skips the
        // final assignment, which would otherwise overwrite Menu with Authentication.
        case GameState.Authentication:
          loading.SetActive(true);
          // the answer may come within SignIn and change the state, so it is set first
          _state = value;
          SignIn();
          return;
        case GameState.Menu:
          background.SetActive(true);
          AudioManager.instance.StartMusic();
          iTween.MoveTo(uiElements[menuPos], uiElements[menuPos].transform.parent.position, 1.2f);
          for (int i = 0; i < gameElements.Length; i++)
            gameElements[i].SetActive(false);
          break;
        case GameState.Credits:
          bundleVersionTxt.text = "v." + bundleVersion;
          iTween.MoveTo(uiElements[creditsPos], uiElements[creditsPos].transform.parent.position, 0.5f);
          break;
        case GameState.Play:
          Time.timeScale = mainTimeScale;
          // Returning from pause slides the controls back in 0.1 seconds; coming from any other
          // screen uses a slower 1-second entrance.
          if (_state == GameState.Paused)
            iTween.MoveTo(uiElements[controlsPos], uiElements[controlsPos].transform.parent.position, 0.1f);
          else iTween.MoveTo(uiElements[controlsPos], uiElements[controlsPos].transform.parent.position, 1.0f);
          AudioManager.instance.StopMusic();
          iTween.MoveTo(uiElements[infoPos], uiElements[infoPos].transform.parent.position, 0.8f);
          for (int i = 0; i < gameElements.Length; i++)
            gameElements[i].SetActive(true);
          break;
        case GameState.Paused:
          // Freezing time stops gameplay; the pause panel tween ignores the time scale so it can
          // still slide in.
          Time.timeScale = 0.0f;
          iTween.MoveTo(uiElements[pausePos], iTween.Hash("position", uiElements[pausePos].transform.parent.position, "time", 0.5f, "ignoretimescale", true));
          pauseButton.gameObject.SetActive(false);
          break;
        case GameState.WatchingAd:
          Time.timeScale = 0.0f;
          iTween.MoveTo(uiElements[showAdsPos], iTween.Hash("position", uiElements[showAdsPos].transform.parent.position, "time", 0.5f, "ignoretimescale", true));
          break;
        case GameState.GameOver:
          iTween.MoveTo(uiElements[gameOverPos], uiElements[gameOverPos].transform.parent.position, 0.5f);
          GameOverPart1();
          break;
        case GameState.ShowingScores:
          AudioManager.instance.StartMusic();
          // Reports and displays the score before leaving the screen; ResetRanking clears the
          // score later, when this screen closes.
          UpdateRanking();
          iTween.MoveTo(uiElements[infoPos], uiStartPos[infoPos].transform.position, 0.5f);
          iTween.MoveTo(uiElements[rankingPos], uiElements[rankingPos].transform.parent.position, 0.5f);
          break;
      }

      _state = value;
    }
  }

  private void Awake()
  {
    // ensure we have only one GameManager
    if (instance == null)
      instance = this;
    else if (instance != this)
      Destroy(gameObject);

    // The surviving manager outlives scene loads, so its scene references must also persist.
    DontDestroyOnLoad(gameObject);
  }

  private void Update() {
    // Time.deltaTime is scaled, so the timer stops while paused. For example, with gameOverTime 3
    // and mainTimeScale 2, GameOver waits 6 scaled seconds, which is 3 real seconds.
    stateTimer += Time.deltaTime;
    // game starts after a given time
    if (state == GameState.NONE && stateTimer > 0.2f) {
      // when loaded, start the game
      state = GameState.Authentication;
    }
    // change from Game Over to Ranking automatically
    if (state == GameState.GameOver && stateTimer > (gameOverTime * mainTimeScale)) {
      state = GameState.ShowingScores;
    }
    // check back button
    if (Input.GetKeyDown(KeyCode.Escape)) {
      switch (state) {
        case GameState.Play:
          PauseGame();
          break;
        case GameState.Paused:
          state = GameState.Play;
          break;
        case GameState.Credits:
          state = GameState.Menu;
          break;
      }
    }
  }

  void OnApplicationPause(bool pauseStatus) {
    isPaused = pauseStatus;
    // PauseGame acts only during Play, so the app is paused only if it goes to the background in
    // the middle of a game.
    PauseGame();
  }

  /// <summary>
  /// Start the game (first time)
  /// </summary>
  public void StartGame() {
    state = GameState.Play;
    // GetInt returns 0 when the key is missing, which starts the tutorial on first launch.
    tutorialShown = PlayerPrefs.GetInt("TutorialShown");
    if (tutorialShown == 0) {
      leftIndicativeArrow.SetActive(true);
      rightIndicativeArrow.SetActive(true);
      tutorialShown++;
    }
  }

  /// <summary>
  /// Resume game when returning from pause
  /// </summary>
  public void ResumeGame()
  {
    state = GameState.Play;
  }

  private void GameOverPart1()
  {
    // Stops spawning and disables the ballista when the game ends; GameOverPart2 does the reset
    // later.
    FindObjectOfType<ZombieSpawner>().GameOver();
    FindObjectOfType<Ballista>().GameOver();
  }

  private void GameOverPart2()
  {
    FindObjectOfType<ZombieSpawner>().Reset();
    ArrowContainer.instance.Reset();
    adShownFirstTime = false;
  }

  private void UpdateRanking()
  {
    // The score is reported whatever the result; the local best score below is updated without
    // waiting for the callback.
    Social.ReportScore(kill, "LEADERBOARD_ID_PLACEHOLDER", (bool success) => {
    });

    scoreCounter.num = kill;
    // A missing key counts as no best score yet, so the first run's kill count becomes the best
    // even when it is 0.
    if (PlayerPrefs.HasKey("BestScore"))
    {
      var best = PlayerPrefs.GetInt("BestScore");
      if (kill > best)
      {
        bestScoreCounter.num = kill;
        PlayerPrefs.SetInt("BestScore", kill);
      }
      else bestScoreCounter.num = best;
    } else
    {
      bestScoreCounter.num = kill;
      PlayerPrefs.SetInt("BestScore", kill);
    }

  }

  public void SetTimeScale(float time) {
      mainTimeScale = time;
  }

  private void ResetRanking() {
    kill = 0;
    scoreCounter.num = 0;
    bestScoreCounter.num = 0;
  }

  /// <summary>
  /// Tears down a run directly without a state change, for leaving from the pause dialog.
  /// </summary>
  public void EndGame() {

    iTween.MoveTo(uiElements[infoPos], uiStartPos[infoPos].transform.position, 0.5f);
    GameOverPart1();
    GameOverPart2();
    for (int i = 0; i < gameElements.Length; i++)
      gameElements[i].SetActive(false);
    ResetRanking();
  }

  /// <summary>
  /// Called from the pause dialog, this moves Paused to Play, so closing Paused also restores the
  /// time scale.
  /// </summary>
  public void ResetGame() {
    EndGame();
    for (int i = 0; i < gameElements.Length; i++)
      gameElements[i].SetActive(true);
    state = GameState.Play;
  }

  /// <summary>
  /// Passing through Menu runs Menu's open and close effects: leaving ShowingScores clears the
  /// ranking, and Play then turns the game elements back on.
  /// </summary>
  public void TryAgain() {
    state = GameState.Menu;
    state = GameState.Play;
  }


  public void PauseGame() {
    if(state == GameState.Play)
    state = GameState.Paused;
  }

  public void PauseScreenConfirmation(bool isGoToMenu) {
    // Started by name so the bool reaches the coroutine through the string overload.
    StartCoroutine("ConfirmationDialog", isGoToMenu);
  }

  public void ConfirmationDialogClick(bool yes) {
    confirmation = yes;
    dialogClicked = true;
  }
  private IEnumerator ConfirmationDialog(bool isGoToMenu) {
    confirmationDialog.SetActive(true);
    // Yielding null waits one frame at a time and still runs while the time scale is 0, so the
    // dialog works from the pause screen.
    while (!dialogClicked) {
      yield return null;
    }

    if (confirmation) {
      if (isGoToMenu) {
        EndGame();
        GoToMenu();
      } else {
        ResetGame();
      }
    }
    // On "no" the dialog just closes. The flags are cleared so the next dialog waits for a fresh
    // click.
    confirmationDialog.SetActive(false);
    dialogClicked = false;
    confirmation = false;
  }

  public void GoToMenu()
  {
    state = GameState.Menu;
  }

  public void ShowCredits()
  {
    state = GameState.Credits;
  }

  public void QuitGame()
  {
    Application.Quit();
  }

  public void ReplenishArrows(bool returnArrows, params GameObject[] arrowObjs)
  {
    for (int i = 0; i < arrowObjs.Length; i++)
    {
      // True returns each arrow to the player as an icon; false marks it as lost.
      if (returnArrows)
        arrowObjs[i].GetComponent<Arrow>().state = Arrow.ArrowState.Icon;
      else arrowObjs[i].GetComponent<Arrow>().state = Arrow.ArrowState.Lost;
    }
  }

  public void RegisterKill()
  {
    kill++;
    killingSpree++;
  }

  public void GameOver(bool outOfArrows)
  {
    // Only a first out-of-arrows end with ads available offers the ad. Otherwise the guard makes
    // repeated calls, such as those from an attacking zombie every frame, and calls made after the
    // ranking is shown do nothing.
    if (outOfArrows && !adShownFirstTime && AdManager.instance.CanShowAds())
    {
      state = GameState.WatchingAd;
      adShownFirstTime = true;
    }
    else if (state != GameState.GameOver && state != GameState.ShowingScores) state = GameState.GameOver;
  }

  public void DismissTutorial(bool isFromLeftOrRight) {
    // Step 1: the left and right hints give way to the middle hint. Step 2: only an input that is
    // not from the left or right finishes the tutorial and saves step 3. Steps 0 and 3 do nothing.
    if (tutorialShown == 1) {
      leftIndicativeArrow.SetActive(false);
      rightIndicativeArrow.SetActive(false);
      midIndicativeArrow.SetActive(true);
      tutorialShown++;
    } else if (tutorialShown == 2 && !isFromLeftOrRight) {
      midIndicativeArrow.SetActive(false);
      tutorialShown++;
      PlayerPrefs.SetInt("TutorialShown", tutorialShown);
    }
  }

  public void SignIn()
  {
    // Either result moves on to Menu; the sign-in button stays visible only after a failure.
    Social.localUser.Authenticate((bool success) => { 
      socialAuthenticated = success;
      signInButton.SetActive(!success);
      state = GameState.Menu;
    });
  }

  public void ShowAd()
  {
    AdManager.instance.ShowAd((ShowResult result) =>
    {
      // The time scale is 0.05 while the feedback shows, so the 0.1-second wait in EndFeedback
      // lasts 0.1 / 0.05 = 2 real seconds.
      Time.timeScale = 0.05f;
      watchingAdsInscriptions.SetActive(false);
      watchingAdsButton1.SetActive(false);
      watchingAdsButton2.SetActive(false);
      if (result == ShowResult.Finished)
      {
        positiveFeedbackOnAds.gameObject.SetActive(true);
        StartCoroutine("EndFeedback", true);
      }
      else
      {
        negativeFeedbackOnAds.gameObject.SetActive(true);
        StartCoroutine("EndFeedback", false);
      }
    });
  }

  public void DismissAd()
  {
    state = GameState.GameOver;
  }

  IEnumerator EndFeedback(bool positive)
  {
    yield return new WaitForSeconds(0.1f);
    if (positive)
    {
      // A finished ad gives back 3 arrows and re-enables the ballista. Changing to Play then
      // closes WatchingAd, which restores mainTimeScale.
      ArrowContainer.instance.ReturnBonusArrows(3);
      Ballista.instance.OnEnable();
      state = GameState.Play;
    }
    else state = GameState.GameOver;
  }
}
