/*
 * Configures Google Play Games with saved games enabled and activates it on Start, so Social calls
 * such as sign-in and score reports go through it. ShowLeaderboard opens its leaderboard screen.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.OurUtils;
using GooglePlayGames.Native.PInvoke;

public class SocialServicesManager : MonoBehaviour {
  void Start () {
    PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
    // enables saving game progress.
    .EnableSavedGames()
    .Build();

    PlayGamesPlatform.InitializeInstance(config);
    // Activate the Google Play Games platform
    PlayGamesPlatform.Activate();
  }

  public void ShowLeaderboard() {
    Social.ShowLeaderboardUI();
  }

}
