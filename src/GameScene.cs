/*
 * Drives the game's top-level flow between states. When isDebug is set, Start jumps straight into
 * PlayState with the intro camera setup; otherwise it goes to the menu through ReadyGame.
 * StartGame enters CountdownState and stamps lastStartTime, which ReadyGame later turns into the
 * play time passed to the ad manager. On Android the back key pauses time behind an exit dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameScene : MonoBehaviour
{
	public bool isDebug = true;
	
	private float lastStartTime;

	private GamePlayManager gamePlayManager;
	private StateManager stateManager;
	private AdManager adManager;
	private MainCamera mainCamera;
	private BumperManager bumperManager;
	private UserStateManager userStateManager;
	
	private void Awake()
	{
		ActionEngine.AE.PreallocateAll(20);
		
		gamePlayManager = ServiceLocator.GetService<GamePlayManager>();
		stateManager = ServiceLocator.GetService<StateManager>();
		adManager = ServiceLocator.GetService<AdManager>();
		mainCamera = ServiceLocator.GetService<MainCamera>();
		bumperManager = ServiceLocator.GetService<BumperManager>();
		userStateManager = ServiceLocator.GetService<UserStateManager>();
	}

	private void Start()
	{
		if (isDebug)
		{
			mainCamera.interpolationTime = 0.5f;
			mainCamera.rotation = 50;
			mainCamera.ChangeTarget(bumperManager.PlayerBumper.transform, 50);
			stateManager.SetState<PlayState>();
		}
		else
			ReadyGame(false);
	}

	private void Update()
	{
		if (Application.platform == RuntimePlatform.Android)
			ProcessAndroidInputs();
	}
	
	private void ProcessAndroidInputs()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			AndroidNativeFunctions.ShowAlert("Do you want to exit?", "Truck.io", "Yes", "No",
				null, OnAlertPressed);
			// Time stays frozen until OnAlertPressed restores timeScale to 1, whichever button is
			// pressed.
			Time.timeScale = 0;
		}
	}

	private void OnAlertPressed(DialogInterface button)
	{
		Time.timeScale = 1;
		if (button == DialogInterface.Positive)
			Application.Quit();
	}

	public void ReadyGame(bool isRestart)
	{
		if (isRestart)
		{
			CustomEventManager.SendReadyGame();
		
			// A restart first checks for newly unlocked map sets. If there are any, ToastState is
			// shown instead and later moves to the menu by itself, and no ad is considered that
			// time.
			var unlockedMaps = userStateManager.UnlockMapSetsIfPossible();
			if (unlockedMaps.Count > 0)
			{
				stateManager.SetState<ToastState>(); // 잠금 해제 UI 보여준 후 Menu 보내지게 함
				return;
			}
		}
		
		var lastRank = gamePlayManager.LastRank;
		var timeElapsed = (Time.time - lastStartTime);
		// An ad is only tried on restarts; when ShowInterstitial returns true, the switch to the
		// menu waits 0.1 s.
		if (isRestart && adManager.ShowInterstitial(lastRank, timeElapsed))
		{
			CustomEventManager.SendShowAd();
			StartCoroutine(DelayedMoveToMenu());
		}
		else
			stateManager.SetState<MenuState>();
	}

	public void StartGame()
	{
		stateManager.SetState<CountdownState>();
		lastStartTime = Time.time;
		
		CustomEventManager.SendPlayGame();
	}

	private bool IsPlayTimeEnoughToShowInterstitial()
	{
		var playAtLeast = 15; // 최소 15초 이상은 플레이해야
		return Time.time - lastStartTime > playAtLeast;
	}

	private IEnumerator DelayedMoveToMenu()
	{
		yield return new WaitForSeconds(.1f);
		
		stateManager.SetState<MenuState>();
	}
}
