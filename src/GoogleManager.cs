using UnityEngine;
using System.Collections;
using GooglePlayGames;

/// <summary>
/// Google Play games services: a mission reaching its target unlocks its achievement
/// (GameManager.SendMissionValue).
/// </summary>
public class GoogleManager
{
	private static GoogleManager sInstance;

	public static GoogleManager Instance
	{
		get
		{
			if(sInstance == null)
			{
				sInstance = new GoogleManager();
			}

			return sInstance;
		}
	}

	// 업적 달성 : an achievement is unlocked by reporting it at 100 percent.
	public void UnlockAchievement(string sAchievementID)
	{
		PlayGamesPlatform.Instance.ReportProgress(sAchievementID, 100.0, EndUnlockAchievement);
	}

	private void EndUnlockAchievement(bool bSuccess)
	{
		Debug.Log("UnlockAchievement : " + bSuccess);
	}
}
