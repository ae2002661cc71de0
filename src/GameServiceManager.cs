/*
 * Scene singleton that creates the Android game service in Awake and initializes it in Start,
 * which activates Play Games and signs in. Each public call is then forwarded to that service.
 * Instance is only set once this object has awoken, and the null checks skip calls made while no
 * service exists.
 */
using System;
using UnityEngine;

public class GameServiceManager : MonoBehaviour
{
	private CustomGameService gameService;

	static GameServiceManager instance;
	public static GameServiceManager Instance { get { return GameServiceManager.instance; } }

	private void Awake()
	{
		GameServiceManager.instance = this;

		gameService = new CustomGameService_Android();
	}

	private void Start()
	{
		if (gameService != null)
			gameService.Initialize();
	}

	void OpenSavedGame(String filename)
	{
		if (gameService != null)
			gameService.OpenSavedGame(filename);
	}

	public void SaveCloud()
	{
		if (gameService != null)
			gameService.SaveCloud();
	}

	public void LoadCloud()
	{
		if (gameService != null)
			gameService.LoadCloud();
	}

	public void SingOut()
	{
		if (gameService != null)
			gameService.signOut();
	}

	public void ShowAchievementUI()
	{
		if (gameService != null)
			gameService.ShowAchievementUI();
	}

	public void ShowLeaderboardUI()
	{
		if (gameService != null)
			gameService.ShowLeaderboardUI();
	}

	public void UnlockAchievement(int index)
	{
		if (gameService != null)
			gameService.UnlockAchievement(index);
	}

	public void MakeScreenShot()
	{
		if (gameService != null)
			gameService.MakeScreenShot();
	}

}
