/*
 * Maps designer-set aliases to achievement codes and reports them through Unity's Social API or
 * the Google Play Games plugin. Awake keeps the first instance as a static singleton and destroys
 * the component on later copies. Start fills the alias table from achievementList, so lookups work
 * only after Start. Non-incremental achievements are reported at 100% progress, and incremental
 * ones are increased by a positive value.
 */
using UnityEngine;
using GooglePlayGames.BasicApi;
using System.Collections;

public class AchievementManager : MonoBehaviour
{	
	[System.Serializable]
	public class AchievementInfo {
		[SerializeField]
		public string alias;
		[SerializeField]
		public string code;
		[SerializeField]
		public bool incremental;
	}

	private Hashtable achievs = new Hashtable();
	public AchievementInfo[] achievementList;

	//make a singlenton of myself
	public static AchievementManager instance = null ;
	void Awake() {
		if(instance == null)
			instance = this;
		else if(instance != this)
			Destroy(this);
	}
	
	void Start() {
		for (int i = 0; i < achievementList.Length; i++) {
			// Hashtable.Add throws if two entries share an alias.
			achievs.Add(achievementList[i].alias, achievementList[i]);
		}
	}

	public void RevealAchievement(string alias) {
		//Reveal achievement
		Social.ReportProgress(((AchievementInfo) achievs[alias]).code, 0.0f, (bool success) => {
		});
	}
	
	public void UnlockAchievement(string alias) {
		UnlockAchievement(alias, 0);
	}
	
	public void UnlockAchievement(string alias, int value) {
		// Unknown aliases are ignored here.
		if(achievs.ContainsKey(alias)) {
			AchievementInfo info = (AchievementInfo) achievs[alias];
			
			if(info.incremental) {
				// The one-argument overload passes 0, so for incremental achievements it reports
				// nothing.
				if(value <= 0)
					return;
				
				GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(info.code, value, (bool success) => {
				});
			} else {
				Social.ReportProgress(info.code, 100.0f, (bool success) => {
				});
			}
		}
	}

	public void IncrementAchievement(string alias) {
				//Incementally unlock achievements
		GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(((AchievementInfo) achievs[alias]).code, 1, (bool success) => {
		});
	}
}
