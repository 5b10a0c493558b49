using System;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.Native;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test for each thing the game does.</summary>
public class GameTests : Play
{
    /// <summary>
    /// The board the game reports scores to; the tests look scores up under it in PlayGames.scores
    /// and in the leaderboard printout.
    /// </summary>
    const string Board = "LEADERBOARD_ID_PLACEHOLDER";

    /// <summary>
    /// Holds the key for one frame, then lets it go for a frame. GetKeyDown reports only keys held
    /// now but not in the frame before, so the release frame makes each call count as a fresh press
    /// even when two Press calls come back to back.
    /// </summary>
    static void Press(KeyCode key)
    {
        Input.held.Add(key);
        Wait(Scene.FrameTime);
        Input.held.Clear();
        Wait(Scene.FrameTime);
    }

    [Fact]
    public void StartUp_ShowsLoadingThenSignsInAndOpensTheMenu()
    {
        var loading = Game.loading.GetComponent<Text>();
        // At 0.1 s nothing has started yet; by 0.5 s sign-in is under way, the loading text has
        // gained one dot, and the Play Games plug-in is Social.Active.
        Wait(0.1f);
        Assert.Equal(GameManager.GameState.NONE, Game.state);
        Assert.Equal("Loading\n", loading.text);
        Wait(0.4f);
        Assert.Equal(GameManager.GameState.Authentication, Game.state);
        Assert.Equal("Loading\n.", loading.text);
        Assert.Same(PlayGames, Social.Active);
        // Two more seconds let the sign-in succeed and the menu come up. The loading text and
        // sign-in button are hidden, the background and music are on, and no game element is
        // shown.
        Wait(2);
        Assert.Equal(GameManager.GameState.Menu, Game.state);
        Assert.True(PlayGames.authenticated && Game.socialAuthenticated);
        Assert.False(Game.loading.activeSelf || Game.signInButton.activeSelf);
        Assert.True(Game.background.activeSelf && AudioManager.instance.musicSource.enabled);
        Assert.All(Game.gameElements, e => Assert.False(e.activeSelf));
        Assert.True(AtPlace(Game.uiElements[Game.menuPos]));

        // A sign-in that fails in the same call still opens the menu, with the sign-in button.
        Scene.Build();
        // The rebuilt scene gets a platform whose sign-in fails inside the call, and 0.3 s in the
        // menu is already up, offering the sign-in button instead of staying on the loading
        // screen.
        Wait(0.1f);
        Social.Active = new UnavailablePlatform();
        Wait(0.2f);
        Assert.Equal(GameManager.GameState.Menu, Game.state);
        Assert.False(Game.loading.activeSelf);
        Assert.True(Game.signInButton.activeSelf);
    }

    /// <summary>Services that cannot be reached: sign-in fails at once.</summary>
    class UnavailablePlatform : ISocialPlatform, ILocalUser
    {
        /// <summary>
        /// The platform is its own local user, so Social.localUser and Social.Active are one
        /// object.
        /// </summary>
        public ILocalUser localUser => this;
        /// <summary>
        /// The callback runs before Authenticate returns, which is the case the test checks.
        /// </summary>
        public void Authenticate(Action<bool> callback) => callback(false);
        /// <summary>
        /// Reports and the leaderboard do nothing, and their callbacks never run.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback) { }
        public void ReportProgress(string id, double progress, Action<bool> callback) { }
        public void ShowLeaderboardUI() { }
    }

    [Fact]
    public void StartGame_BringsPlayAndTheTutorialOnce()
    {
        Wait(1.5f);
        Game.StartGame();
        // The tutorial's left and right arrows show as soon as the game starts, before the 2.1 s
        // wait that brings in the controls, six arrows with one seated, and the first zombie.
        Assert.True(Game.leftIndicativeArrow.activeSelf && Game.rightIndicativeArrow.activeSelf);
        Wait(2.1f);
        Assert.True(AtPlace(Game.uiElements[Game.controlsPos]) && AtPlace(Game.uiElements[Game.infoPos]));
        Assert.False(AudioManager.instance.musicSource.enabled);
        Assert.Equal(6, ArrowContainer.instance.GetArrowCount());
        Assert.True(Ballista.instance.HasArrow());
        Assert.NotEmpty(Spawner.createdZombies);

        // Each DismissTutorial call steps the tutorial. The first true swaps the side arrows for
        // the middle one, a second true leaves it up, and false closes it. After the three calls,
        // the saved TutorialShown value reads 3.
        Game.DismissTutorial(true);
        Assert.False(Game.leftIndicativeArrow.activeSelf || Game.rightIndicativeArrow.activeSelf);
        Assert.True(Game.midIndicativeArrow.activeSelf);
        Game.DismissTutorial(true);
        Assert.True(Game.midIndicativeArrow.activeSelf);
        Game.DismissTutorial(false);
        Assert.False(Game.midIndicativeArrow.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("TutorialShown"));

        // The saved value outlasts the rebuild, so the second start shows no tutorial arrows.
        Scene.Build();
        Wait(1.5f);
        Game.StartGame();
        Assert.False(Game.leftIndicativeArrow.activeSelf);
    }

    [Fact]
    public void Aim_TurnsWithinLimitsAndNotAfterGameOver()
    {
        StartWithOneZombie(2.5f, 3);
        var ballista = Ballista.instance;
        // Turning one way for 2.5 s ends between 140 and 141 degrees, and the other way between 39
        // and 40. These are the limits of the aim. localEulerAngles folds the angle into 0–360, so
        // a turn of -20 would read 340 rather than -20.
        ballista.StartRotation(1);
        Wait(2.5f);
        Assert.InRange(ballista.transform.localEulerAngles.z, 140, 141);
        // The seated arrow turns with the ballista: its up matches the ballista's right.
        Assert.True(Vector3Near(ballista.transform.right, Seated().transform.up));
        ballista.StartRotation(-1);
        Wait(2.5f);
        Assert.InRange(ballista.transform.localEulerAngles.z, 39, 40);
        ballista.StopRotation();
        // Once GameOver is called, StartRotation has no effect, and the angle holds through 0.5 s
        // more.
        ballista.GameOver();
        ballista.StartRotation(1);
        Wait(0.5f);
        Assert.InRange(ballista.transform.localEulerAngles.z, 39, 40);
    }

    /// <summary>
    /// Compares x and y only, each within 0.01, since every turn is about z and the float sine and
    /// cosine in Transform's Turn leave small errors.
    /// </summary>
    static bool Vector3Near(Vector3 a, Vector3 b) => Math.Abs(a.x - b.x) < 0.01f && Math.Abs(a.y - b.y) < 0.01f;

    [Fact]
    public void Shoot_FliesReloadsAndMissesPastTheBounds()
    {
        StartWithOneZombie(2.5f, 3);
        // The rightmost idle arrow waiting in the container; after a shot, the line is expected to
        // move left by more than 0.2.
        var lastInLine = Arrows().Where(a => a.state == Arrow.ArrowState.Idle).Max(a => a.transform.position.x);
        // A nonzero spree, so the miss can be seen to reset it to 0.
        Game.killingSpree = 5;
        var arrow = Seated();
        Ballista.instance.Release();
        Wait(0.1f);
        Assert.Equal(Arrow.ArrowState.Released, arrow.state);
        Assert.True(arrow.transform.position.y > -2);
        // By 0.9 s the arrow has flown out of bounds. It is marked Missed and hidden, the
        // container's sound is playing, and a different arrow is seated.
        Wait(0.8f);
        Assert.Equal(Arrow.ArrowState.Missed, arrow.state);
        Assert.False(arrow.gameObject.activeSelf);
        Assert.True(ArrowContainer.instance.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0, Game.killingSpree);
        Assert.NotSame(arrow, Seated());
        Wait(1);
        Assert.True(Arrows().Where(a => a.state == Arrow.ArrowState.Idle).Max(a => a.transform.position.x) < lastInLine - 0.2f);

        // After turning for 2 s, the next shot leaves to the left and is missed beyond x = -3.5.
        Ballista.instance.StartRotation(1);
        Wait(2);
        var sideways = Shoot();
        Assert.Equal(Arrow.ArrowState.Missed, sideways.state);
        Assert.True(sideways.transform.position.x < -3.5f);
    }

    [Fact]
    public void Zombies_ComeFromThePoolFasterWithTheirOwnPartsAndSound()
    {
        Wait(1.5f);
        // A larger delayDimRate lets the spawn delay reach minDelay within the 5 s wait, by which
        // time at least five zombies exist.
        Spawner.delayDimRate = 0.2f;
        Game.StartGame();
        Wait(5);
        var zombies = Spawner.createdZombies.Select(z => z.GetComponent<ZombieBehaviour>()).ToList();
        Assert.True(zombies.Count >= 5);
        Assert.Equal(Spawner.minDelay, Spawner.delay);
        Assert.All(zombies, z =>
        {
            Assert.Equal("Zombie", z.gameObject.name);
            Assert.InRange(z.transform.position.x, -Spawner.range, Spawner.range);
            Assert.True(z.transform.position.y < Spawner.transform.position.y);
            Assert.Equal(ZombieBehaviour.ZombieState.Parachute, z.state);
            // Body and parachute sprite names end in the same character, so each zombie's body and
            // parachute match, and its head sorts three above its parachute.
            Assert.Equal(z.bodySprite.sprite.name.Last(), z.parachuteSprite.sprite.name.Last());
            Assert.Equal(z.parachuteSprite.sortingOrder + 3, z.headSprite.sortingOrder);
        });
        // No two zombies share a parachute sorting order.
        Assert.Equal(zombies.Count, zombies.Select(z => z.parachuteSprite.sortingOrder).Distinct().Count());
        // The last clip on the main source is the entry sound, and canPlay reads false right after
        // it.
        Assert.Equal("zombie enter", AudioManager.instance.mainSource.clip.name);
        Assert.False(AudioManager.instance.canPlay);
    }

    [Fact]
    public void HeadShot_KillsAndReturnsTheArrowAndThoseInTheBody()
    {
        var zombie = StartWithOneZombie(0.3f, 2);
        // The first shot at this spot lands in the body and stays there.
        var inBody = Shoot();
        Assert.Equal(Arrow.ArrowState.Hit, inBody.state);
        // Moving the zombie to x = 0 puts the next shot on its head, and position keeps the spot
        // to compare the blood against.
        zombie.transform.position = new Vector3(0, zombie.transform.position.y);
        var position = zombie.transform.position;
        var headShot = Shoot();
        // One shot kills: the counter shows 1, the zombie is hidden, the death sound has played,
        // and blood appears below where the zombie stood.
        Assert.Equal("1", Scene.Digits(Game.killCounter));
        Assert.False(zombie.activeSelf);
        Assert.Equal("zombie death", AudioManager.instance.mainSource.clip.name);
        Assert.True(Object.FindObjectOfType<BloodBehaviour>().transform.position.y < position.y);
        // The pool hands back the same dead zombie on the next request, so the kill returned it to
        // the pool.
        Assert.Same(zombie, ObjectPool.instance.GetObject("Zombie", Vector3.zero));
        // The head-shot arrow flies back, and a second later it and the one from the body are both
        // idle, making six again.
        Assert.Equal(Arrow.ArrowState.Returning, headShot.state);
        Wait(1);
        Assert.All(new[] { inBody, headShot }, a => Assert.Equal(Arrow.ArrowState.Idle, a.state));
        Assert.Equal(6, ArrowContainer.instance.GetArrowCount());
    }

    [Fact]
    public void BodyShots_StickUntilTheThirdKills()
    {
        var zombie = StartWithOneZombie(0.3f, 2);
        // Two body shots leave both arrows parented to the zombie, which lives on with no kill
        // counted. The third shot kills it, and after 1.5 s all six arrows are back.
        var stuck = new[] { Shoot(), Shoot() };
        Assert.All(stuck, a => Assert.Same(zombie.transform, a.transform.parent));
        Assert.True(zombie.activeSelf);
        Assert.Equal("0", Scene.Digits(Game.killCounter));
        Shoot();
        Assert.Equal("1", Scene.Digits(Game.killCounter));
        Assert.False(zombie.activeSelf);
        Wait(1.5f);
        Assert.Equal(6, ArrowContainer.instance.GetArrowCount());
    }

    [Fact]
    public void Parachute_HitFromHighKillsOnTheGroundAndLosesItsArrows()
    {
        // After one arrow sticks, moving the zombie to x = 0.5 makes the next shot hit the
        // parachute, and the zombie drops fast.
        var zombie = StartWithOneZombie(0.3f, 3);
        var stuck = Shoot();
        zombie.transform.position = new Vector3(0.5f, zombie.transform.position.y);
        Shoot();
        Assert.Equal(ZombieBehaviour.ZombieState.DownFast, zombie.GetComponent<ZombieBehaviour>().state);
        // It dies on landing without counting as a kill. Both arrows it carried are lost, so the
        // count falls from six to four.
        Wait(1);
        Assert.False(zombie.activeSelf);
        Assert.Equal("0", Scene.Digits(Game.killCounter));
        Assert.Equal(Arrow.ArrowState.Lost, stuck.state);
        Assert.Equal(4, ArrowContainer.instance.GetArrowCount());
    }

    [Fact]
    public void Parachute_HitLowLandsAttacksAndEndsTheGame()
    {
        // A parachute hit from this lower start lets the zombie land alive, and within a second it
        // attacks and the game is over.
        var zombie = StartWithOneZombie(0.5f, -2.5f).GetComponent<ZombieBehaviour>();
        Shoot();
        Wait(1);
        Assert.Equal(ZombieBehaviour.ZombieState.Attacking, zombie.state);
        Assert.Equal(GameManager.GameState.GameOver, Game.state);
    }

    [Fact]
    public void GameOver_ShowsScoresKeepsTheBestAndPlaysAgain()
    {
        Wait(1.5f);
        Game.StartGame();
        Game.RegisterKill();
        Game.RegisterKill();
        // The scores screen comes about 3 s after GameOver(false): the state is still GameOver at
        // 2.9 s and ShowingScores by 3.1 s.
        Game.GameOver(false);
        Wait(2.9f);
        Assert.Equal(GameManager.GameState.GameOver, Game.state);
        Wait(0.2f);
        Assert.Equal(GameManager.GameState.ShowingScores, Game.state);
        // Two kills give a score of 2, which becomes the best and is reported to the board.
        Assert.Equal("2", Scene.Digits(Game.scoreCounter));
        Assert.Equal("2", Scene.Digits(Game.bestScoreCounter));
        Assert.Contains(2L, PlayGames.scores[Board]);
        // TryAgain starts play at once, with the kill counter back at 0.
        Game.TryAgain();
        Assert.Equal(GameManager.GameState.Play, Game.state);
        Assert.Equal("0", Scene.Digits(Game.killCounter));

        // After the rebuild, a game with no kills scores 0 while the best stays at 2, kept across
        // the rebuild, and GoToMenu goes straight to the menu.
        Scene.Build();
        Wait(1.5f);
        Game.StartGame();
        Game.GameOver(false);
        Wait(3.1f);
        Assert.Equal("0", Scene.Digits(Game.scoreCounter));
        Assert.Equal("2", Scene.Digits(Game.bestScoreCounter));
        Game.GoToMenu();
        Assert.Equal(GameManager.GameState.Menu, Game.state);
    }

    [Fact]
    public void OutOfArrows_OffersAnAdOnceForThreeBonusArrows()
    {
        StartWithOneZombie(2.5f, 3);
        // Shooting all six arrows moves the game to WatchingAd, with time stopped.
        for (int i = 0; i < 6; i++) Shoot();
        Assert.Equal(GameManager.GameState.WatchingAd, Game.state);
        Assert.Equal(0, Time.timeScale);
        // ShowAd's printed output includes an Ads: line, and the positive feedback appears.
        var output = Output(Game.ShowAd);
        Assert.Contains("Ads:", output);
        Assert.True(Game.positiveFeedbackOnAds.gameObject.activeSelf);
        // About 2 s later, play resumes at normal speed with three bonus arrows, one already
        // seated.
        Wait(2.1f);
        Assert.Equal(GameManager.GameState.Play, Game.state);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(3, ArrowContainer.instance.GetArrowCount());
        Assert.True(Ballista.instance.HasArrow());
        // Spending those three ends the game instead of offering the ad again.
        for (int i = 0; i < 3; i++) Shoot();
        Assert.Equal(GameManager.GameState.GameOver, Game.state);
    }

    [Fact]
    public void Pause_ByButtonBackKeyOrBackgroundAndResume()
    {
        Wait(1.5f);
        Game.StartGame();
        Wait(1);
        Game.PauseGame();
        Assert.Equal(GameManager.GameState.Paused, Game.state);
        Assert.Equal(0, Time.timeScale);
        // The pause button hides while the game is paused and comes back on resume; the pause
        // panel is in place after 0.6 s.
        Assert.False(Game.pauseButton.gameObject.activeSelf);
        Wait(0.6f);
        Assert.True(AtPlace(Game.uiElements[Game.pausePos]));
        Game.ResumeGame();
        Assert.Equal(1, Time.timeScale);
        Assert.True(Game.pauseButton.gameObject.activeSelf);
        // The back key toggles pause: one press pauses and the next resumes.
        Press(KeyCode.Escape);
        Assert.Equal(GameManager.GameState.Paused, Game.state);
        Press(KeyCode.Escape);
        Assert.Equal(GameManager.GameState.Play, Game.state);
        // OnApplicationPause(true), sent to every script as when the app goes to the background,
        // pauses the game as well.
        UnityEngine.Engine.SendToAll("OnApplicationPause", true);
        Assert.True(Game.isPaused);
        Assert.Equal(GameManager.GameState.Paused, Game.state);
        Game.GoToMenu();
        // From the credits, the back key returns to the menu rather than pausing.
        Game.ShowCredits();
        Press(KeyCode.Escape);
        Assert.Equal(GameManager.GameState.Menu, Game.state);
    }

    [Fact]
    public void PauseConfirmation_NoClosesYesRestartsOrGoesToTheMenu()
    {
        Wait(1.5f);
        Game.StartGame();
        Game.RegisterKill();
        Game.PauseGame();
        // The argument picks what yes will do. As the later steps show, true leads to the menu and
        // false restarts.
        Game.PauseScreenConfirmation(true);
        Assert.True(Game.confirmationDialog.activeSelf);
        // No closes the dialog within 0.1 s and leaves the game paused.
        Game.ConfirmationDialogClick(false);
        Wait(0.1f);
        Assert.False(Game.confirmationDialog.activeSelf);
        Assert.Equal(GameManager.GameState.Paused, Game.state);

        Game.PauseScreenConfirmation(false);
        // Yes on a restart begins a fresh game: the kill is gone and all six arrows are back.
        Game.ConfirmationDialogClick(true);
        Wait(0.1f);
        Assert.Equal(GameManager.GameState.Play, Game.state);
        Assert.Equal("0", Scene.Digits(Game.killCounter));
        Assert.Equal(6, ArrowContainer.instance.GetArrowCount());

        Game.PauseGame();
        Game.PauseScreenConfirmation(true);
        Game.ConfirmationDialogClick(true);
        Wait(0.1f);
        Assert.Equal(GameManager.GameState.Menu, Game.state);
        Assert.All(Game.gameElements, e => Assert.False(e.activeSelf));
        // The music, cut short while fading out, fades in again.
        Wait(2.5f);
        Assert.True(AudioManager.instance.musicSource.enabled && AudioManager.instance.musicSource.volume >= 1);
    }

    [Fact]
    public void Credits_ShowTheVersionAndQuitEnds()
    {
        Wait(1.5f);
        Game.ShowCredits();
        // The version text is set as soon as the credits open, and the panel is in place after 0.6
        // s.
        Assert.Equal("v.1.0", Game.bundleVersionTxt.text);
        Wait(0.6f);
        Assert.True(AtPlace(Game.uiElements[Game.creditsPos]));
        Game.QuitGame();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void SoundAndMusicToggles_SwitchSourcesAndAreRestored()
    {
        Wait(0.5f);
        // Both are switched off and then the scene is rebuilt, so the checks below read the saved
        // choices rather than the running ones.
        AudioManager.instance.ToggleSound();
        AudioManager.instance.ToggleMusic();
        Scene.Build();
        Wait(0.5f);
        var audio = AudioManager.instance;
        // With sound off, the main and secondary sources are disabled; with music off, the music
        // source is disabled. Each button shows its off sprite.
        Assert.False(audio.soundIsActive || audio.mainSource.enabled || audio.secondarySources[0].enabled);
        Assert.False(audio.musicIsActive || audio.musicSource.enabled);
        Assert.Equal("Sound button off", audio.audioButtons[0].button.sprite.name);
        Assert.Equal("Music button off", audio.musicButtons[0].button.sprite.name);
        // Turning sound back on enables the main source and swaps the button sprite at once.
        audio.ToggleSound();
        Assert.True(audio.mainSource.enabled);
        Assert.Equal("Sound button on", audio.audioButtons[0].button.sprite.name);
    }

    [Fact]
    public void Achievements_KillingSpreesIncrementAndOthersUnlock()
    {
        Wait(1.5f);
        Game.StartGame();
        // After 160 kills, each killing-spree achievement has as many steps as its target: 20, 40,
        // 80 and 160.
        for (int i = 0; i < 160; i++) Game.RegisterKill();
        foreach (var spree in new[] { 20, 40, 80, 160 })
            Assert.Equal(spree, PlayGames.steps["achievement_KillingSpree" + spree]);
        // Increments leave the reported progress at 0, even for the one that reached its target,
        // while UnlockAchievement reports 100.
        Assert.Equal(0, PlayGames.progress["achievement_KillingSpree160"]);
        AchievementManager.instance.UnlockAchievement("ThreeParachutes");
        Assert.Equal(100, PlayGames.progress["achievement_ThreeParachutes"]);
        // An increment past the target still counts, so 20 steps become 21.
        AchievementManager.instance.IncrementAchievement("KillingSpree20");
        Assert.Equal(21, PlayGames.steps["achievement_KillingSpree20"]);
    }

    [Fact]
    public void LeaderboardAndSignInButtons()
    {
        Wait(1.5f);
        Game.StartGame();
        Game.RegisterKill();
        Game.GameOver(false);
        Wait(3.1f);
        // After a game with one kill, the leaderboard printout lists a score of 1 on the board.
        var board = Output(Object.FindObjectOfType<SocialServicesManager>().ShowLeaderboard);
        Assert.Contains($"leaderboard {Board}: 1", board);
        // With the flag cleared, SignIn prints a sign-in message and the flag is set again about a
        // second later.
        Game.socialAuthenticated = false;
        Assert.Contains("signed in", Output(Game.SignIn));
        Wait(1.1f);
        Assert.True(Game.socialAuthenticated);
    }

    [Fact]
    public void Counter_ShowsOneToFourDigitsAndHidesThemAtZero()
    {
        var counter = Game.killCounter;
        // Each value is shown by its own digits, from one digit up to four, and 0 reads back as
        // "0".
        foreach (var (value, shown) in new[] { (7, "7"), (42, "42"), (305, "305"), (9999, "9999"), (0, "0") })
        {
            counter.num = value;
            Assert.Equal(shown, Scene.Digits(counter));
        }
    }

    [Fact]
    public void MenuHead_RollsWithTiltOrKeysAndStopsAtALimit()
    {
        Wait(1.5f);
        var head = Object.FindObjectOfType<AccelerometerHead>();
        // With a tilt to the right, the head stays put for the first 0.9 s. It then rolls and
        // stops at most 0.05 past maxX.
        Input.acceleration = new Vector3(0.5f, 0);
        Wait(0.9f);
        Assert.Equal(0, head.transform.position.x);
        Wait(1.5f);
        var stop = head.transform.position.x;
        Assert.InRange(stop, head.maxX, head.maxX + 0.05f);
        // With no tilt it stays where it stopped.
        Input.acceleration = Vector3.zero;
        Wait(0.5f);
        Assert.Equal(stop, head.transform.position.x);
        // Holding J rolls it the other way, to minX, again overshooting by at most 0.05.
        Input.held.Add(KeyCode.J);
        Wait(1.5f);
        Assert.InRange(head.transform.position.x, head.minX - 0.05f, head.minX);
    }

    [Fact]
    public void TimeScaleAndTestAd()
    {
        Wait(1.5f);
        // The chosen time scale survives StartGame, and it is restored on resume after the test ad
        // has paused the game.
        Game.SetTimeScale(1.5f);
        Game.StartGame();
        Assert.Equal(1.5f, Time.timeScale);
        Assert.Contains("Ads:", Output(AdManager.instance.ShowTestAd));
        Assert.Equal(GameManager.GameState.Paused, Game.state);
        Game.ResumeGame();
        Assert.Equal(1.5f, Time.timeScale);
    }

    [Fact]
    public void Gizmo_OutlinesTheCameraView()
    {
        // Captures each wire box the gizmo pass prints and looks for the box of the expected size.
        var drawn = Output(() => UnityEngine.Engine.SendToAll("OnDrawGizmos"));
        Assert.Contains("size (5.63, 10.00, 0.00)", drawn);
    }

    [Fact]
    public void PlayGamesPieces_UnsupportedAppStateFailsWithItsMessage()
    {
        // Both state calls throw NotImplementedException carrying the message given to the
        // constructor, and a null message is refused.
        var client = new UnsupportedAppStateClient("no saved state");
        Assert.Equal("no saved state", Assert.Throws<NotImplementedException>(() => client.LoadState(0, null)).Message);
        Assert.Equal("no saved state", Assert.Throws<NotImplementedException>(() => client.UpdateState(0, new byte[1], null)).Message);
        Assert.Throws<ArgumentNullException>(() => new UnsupportedAppStateClient(null));
        // VersionKey joins the version string's three numbers, padding the second and third to two
        // digits: "1.2.3" would give "10203".
        var parts = PluginVersion.VersionString.Split('.');
        Assert.Equal(parts[0] + parts[1].PadLeft(2, '0') + parts[2].PadLeft(2, '0'), PluginVersion.VersionKey);
    }
}
