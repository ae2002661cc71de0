/*
 * Wraps the platform game service for sign-in, achievement and leaderboard screens, achievement
 * unlocks, and cloud save and load. The base class uses Unity's Social API. The Android subclass
 * activates Play Games with saved games enabled and sends saves and loads through a slot-picker
 * dialog. A save first writes all data locally, then opens a fixed save name and commits the raw
 * Easy Save bytes with a PNG cover. A load shows a cover, reads the chosen slot's bytes, fades the
 * camera and hands the bytes to GameDataManager; failures reported by the saved-game client end in
 * LoadCloudComplete, which closes the cover.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class CustomGameService
{
	public virtual void Initialize()
	{
		this.SignIn();
	}

	/// <summary>
	/// Calls act at once with true when already signed in, otherwise after Authenticate with its
	/// result; when localUser is null it returns without ever calling act, so callers such as
	/// ShowAchievementUI then do nothing.
	/// </summary>
	public virtual void SignIn(Action<bool> act = null)
	{
		if (Social.localUser == null)
		{
			return;
		}

		if (Social.localUser.authenticated)
		{
			if (act != null)
				act(true);
		}
		else
		{
			Social.localUser.Authenticate((bool success) =>
			{
				if (act != null)
					act(success);
			});
		}
	}

	public virtual void signOut()
	{
	}

	public void ShowAchievementUI()
	{
		SignIn((bool signedIn) =>
		{
			if (signedIn)
				Social.ShowAchievementsUI();
		});
	}

	public virtual void ShowLeaderboardUI()
	{
		SignIn((bool signedIn) =>
		{
			if (signedIn)
				Social.ShowLeaderboardUI();
		});
	}

	/// <summary>
	/// Never prompts sign-in: an unsigned user's unlock is dropped. The index is cast to
	/// Achievement and mapped by GPGSIds; progress 100.0 marks it fully complete, and the null
	/// callback means the result is never checked.
	/// </summary>
	public void UnlockAchievement(int index)
	{
		if (Social.localUser == null || !Social.localUser.authenticated)
		{
			return;
		}

        string achieveID = GPGSIds.GetAchieveID((Achievement)index);

        if (string.IsNullOrEmpty(achieveID))
        {
            return;
        }

        Social.ReportProgress(achieveID, 100.0, null);
	}

	//
	// Save & Load
	//
	public virtual void SaveCloud()
	{
		// Writes all game data locally first, because the Android save later reads that local file
		// back from Easy Save to upload it.
		GameDataManager.GET.SaveAll();
	}

	public virtual void LoadCloud()
	{
	}

	/// <summary>
	/// Closes the cover opened by LoadCloud; the success flag is not read here.
	/// </summary>
	public virtual void LoadCloudComplete(bool success = false)
	{
		UIControlManager.Instance.ClosePurchaseCover();
	}

	/// <summary>
	/// Data that is null or shorter than 10 bytes is dropped with no fade and no message. Otherwise
	/// the options window closes, the camera fades for 2 seconds, and only in the fade callback is
	/// the data loaded before CustomCloudLoad runs. Returns whether the data was taken.
	/// </summary>
	protected bool DoLoad(byte[] data)
	{
		if (data == null || data.Length < 10)
		{
			return false;
		}

		UIControlManager.Instance.CloseOption();

		// fade
		CameraManager.Instance.FadeOut(CameraManager.FADE_TYPE.INGAME, 2f, () =>
		{
			// load
			GameDataManager.GET.DoLoad(data);
			SuperManager.ins.CustomCloudLoad(0f);
		});
		return true;
	}

	public virtual void OpenSavedGame(string filename)
	{
	}

	public virtual void MakeScreenShot()
	{
	}

}

public class CustomGameService_Android : CustomGameService
{
	/// <summary>
	/// Cover image for cloud saves, created lazily at 1024x700 by CheckScreenImage and reused for
	/// every later save.
	/// </summary>
	protected Texture2D mScreenImage;

	public override void Initialize()
	{
		// Saved games must be enabled here for PlayGamesPlatform.Instance.SavedGame to work.
		// Activate makes Play Games the Social.Active platform, which the casts in SaveCloud and
		// LoadCloud rely on.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.Build();

		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = false;
		PlayGamesPlatform.Activate();

		base.Initialize();
	}

	public override void SignIn(Action<bool> act = null)
	{
		if (PlayGamesPlatform.Instance.IsAuthenticated())
		{
			if (act != null)
				act(true);
		}
		else
		{
			PlayGamesPlatform.Instance.Authenticate((bool success) =>
			{
				if (act != null)
					act(success);
			});
		}
	}

	public override void signOut()
	{
		PlayGamesPlatform.Instance.SignOut();
	}

	/// <summary>
	/// Returns false only on the call that creates the texture, telling the caller it holds no
	/// pixels yet.
	/// </summary>
	public bool CheckScreenImage()
	{
		if (mScreenImage == null)
		{
			mScreenImage = new Texture2D(1024, 700);
			return false;
		}

		return true;
	}

	public override void MakeScreenShot()
	{
		CheckScreenImage();
		// Reads from the current render target as much of it as the 1024x700 texture holds.
		mScreenImage.ReadPixels(new Rect(0, 0, Math.Min(Screen.width, 1024), Math.Min(Screen.height, 700)), 0, 0);
	}

	public override void SaveCloud()
	{
		base.SaveCloud();

		SignIn((signedIn) =>
		{
			if (!signedIn)
			{
				UIControlManager.Instance.ShowCenterMessage(EditText.Text(100287), 0);
				return;
			}

			((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI("Select Slot to Save", 2, true, true, (status, game) =>
			{
				// Whatever slot is picked, the fixed name OasisSav is opened with longest-playtime
				// conflict resolution, and OnSavedOpen continues the save; cancelling does
				// nothing.
				if (status == SelectUIStatus.SavedGameSelected)
				{
					((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution("OasisSav", DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnSavedOpen);
				}
			});
		});
	}

	public override void LoadCloud()
	{
		base.LoadCloud();

		// The cover stays up until LoadCloudComplete runs on one of the later paths.
		UIControlManager.Instance.ShowPurchaseCover(150);

		SignIn((signedIn) =>
		{
			if (!signedIn)
			{
				UIControlManager.Instance.ShowCenterMessage(EditText.Text(100287), 0);
				LoadCloudComplete();
				return;
			}

			((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI("Select Slot to Load", 2, false, false, (status, game) =>
			{
				// The load dialog offers no create or delete. Any status other than a selection,
				// such as a cancel, closes the cover.
				if (status == SelectUIStatus.SavedGameSelected)
				{
					((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution("OasisSav", DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnLoadedOpened);
				}
				else
				{
					LoadCloudComplete();
				}
			});
		});
	}

	/// <summary>
	/// Uploads the raw bytes of the local Easy Save file with zero playtime; a failed open shows
	/// nothing.
	/// </summary>
	public void OnSavedOpen(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			byte[] saveData = ES2.LoadRaw(ES2EX.SAVE_NAME);
			SaveGame(game, saveData, TimeSpan.Zero);
		}
	}

	public void OnLoadedOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			LoadGameData(game);
		}
		else
		{
			LoadCloudComplete();
		}
	}

	/// <summary>
	/// Metadata gets zero playtime, a description with the current local time, and a PNG cover. If
	/// the texture was only just created, a screenshot is taken now; otherwise the image kept from
	/// an earlier capture is used. The popup appears only when the commit succeeds.
	/// </summary>
	void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime)
	{
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

		SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
		builder = builder
			.WithUpdatedPlayedTime(totalPlaytime)
			.WithUpdatedDescription("Saved game at " + DateTime.Now);
		if (!CheckScreenImage())
		{
			MakeScreenShot();
		}
		byte[] pngData = mScreenImage.EncodeToPNG();
		builder = builder.WithUpdatedPngCoverImage(pngData);

		SavedGameMetadataUpdate updatedMetadata = builder.Build();
		savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
	}

	public void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			UIControlManager.Instance.ShowChild<WindowPanel>("Popup_CloudSave");
		}
	}

	void LoadGameData(ISavedGameMetadata game)
	{
		if (PlayGamesPlatform.Instance.SavedGame == null)
		{
			LoadCloudComplete();
		}
		else
		{
			PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, OnSavedGameDataRead);
		}
	}

	/// <summary>
	/// Data that DoLoad drops ends like a failed read.
	/// </summary>
	public void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
	{
		if (status == SavedGameRequestStatus.Success && DoLoad(data))
		{
			UIControlManager.Instance.ShowChild<WindowPanel>("Popup_CloudLoad");

			LoadCloudComplete(true);
		}
		else
		{
			LoadCloudComplete();
		}
	}

	/// <summary>
	/// Opens the named file and goes on through OnSavedOpen, so it uploads local data rather than
	/// reading the file.
	/// </summary>
	public override void OpenSavedGame(string filename)
	{
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnSavedOpen);
	}
}
