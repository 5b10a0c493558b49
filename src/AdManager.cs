/*
 * Keeps a single shared AdManager that initializes Unity Ads on supported platforms and, when an
 * ad is ready, shows it and hands the ShowResult to a caller's callback. ShowTestAd pauses the
 * game through GameManager before asking for an ad.
 */
using UnityEngine.Advertisements;
using System.Collections;
using UnityEngine;

public delegate void AdReturnCallback(ShowResult result);

public class AdManager : MonoBehaviour {
	public static AdManager instance = null;
	public bool testVersion;
	static AdReturnCallback ReturnResult;

	/// <summary>
	/// The first instance claims the static slot; a later duplicate removes this component and
	/// returns before initializing ads a second time.
	/// </summary>
	void Awake () {
		if (instance == null) instance = this;
		else if (instance != this) {
			Destroy(this);
			return;
		}

		if (Advertisement.isSupported) {
			Advertisement.allowPrecache = true;
			Advertisement.Initialize("YOUR_GAME_ID",testVersion);
		}
	}
	
	/// <summary>
	/// If no ad is ready, nothing is shown and ReturnMethod is never called, so callers must not
	/// wait on it.
	/// </summary>
	public void ShowAd(AdReturnCallback ReturnMethod) {
		if (Advertisement.isReady()) {
			ShowOptions showOptions = new ShowOptions();
			showOptions.resultCallback = delegate(ShowResult result) {
				ReturnMethod(result);
			};
			Advertisement.Show(null,showOptions);
		}
	}

	public bool CanShowAds() {
		return Advertisement.isReady();
	}
	
	public void ShowTestAd() {
		GameManager.instance.PauseGame();
		ShowAd(delegate(ShowResult result) {});
	}

	IEnumerator WaitForAd() {
		float currentTimeScale = Time.timeScale;
		Time.timeScale = 0f;
		yield return null;
		while (Advertisement.isShowing) yield return null;
		Time.timeScale = currentTimeScale;
	}
}
