/*
 * Simulates player input by timing taps. When a level finishes loading, one tap time is computed
 * for each input step. Game start launches a coroutine that sets the static AUTO_INPUT flag as
 * each time passes. Game over or a level win stops it.
 */
using UnityEngine;
using System.Collections;

public class AutoplayerObject : MonoBehaviour {
	
	float[] times;

	public static bool autoplayer;
	public static bool AUTO_INPUT ;

	void OnEnable () {
		GameManager.Instance.OnGameStart += StartAutoplayCoroutine;
		GameManager.Instance.OnGameOver += StopAutoplayCoroutine;
		GameManager.Instance.OnGameLevelWin += StopAutoplayCoroutine;

		LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;

		autoplayer = true;
	}
	
	void OnDisable () {
		autoplayer = false;		
		if(GameManager.Instance != null)
		{
			GameManager.Instance.OnGameStart -= StartAutoplayCoroutine;
			GameManager.Instance.OnGameOver -= StopAutoplayCoroutine;
			GameManager.Instance.OnGameLevelWin -= StopAutoplayCoroutine;			

			LevelManager.Instance.OnLevelLoadIsDone -= HandleLevelLoadIsDone;
		}

		StopAutoplayCoroutine();

	}

	void HandleLevelLoadIsDone (int levelID)
	{
		PrepareAutoplayCoroutine();
	}

	void StartAutoplayCoroutine () {
			StartCoroutine(AutoplayCoroutine());
	}

	void StopAutoplayCoroutine () {
		StopAllCoroutines();
	}

	void PrepareAutoplayCoroutine () {
		times = new float[GameTimer.Instance.currentInputTab.Length];	

		// Input flags are read starting from the first brick's arrayDepth, shifted by one per
		// step.
		int arrayDepth = SceneLookManager.Instance.GetFirstBrick().arrayDepth;		
		for (int i = 0; i < times.Length; ++i) {
			if(GameTimer.Instance.currentInputTab.Length > arrayDepth)
			if(GameTimer.Instance.currentInputTab[arrayDepth]){		
				// A tap falls mid-step: with interval 0.4 and i = 2, 2 * 0.4 + 0.2 = 1.0. Steps
				// without input stay 0.
				times[i] = i * GameTimer.Instance.currentStepInterval + GameTimer.Instance.currentStepInterval * 0.5f;
			}
			arrayDepth++;
		}
	}

	IEnumerator AutoplayCoroutine () {	
		int index = -1;
		bool run = true;
		float startTime = GameTimer.Instance.GameTime;
		
		do {
			// Skips zero entries; running past the end stops the loop.
			do {
				++index;			
				if(index >= times.Length){
					run = false;
					break;			
				}

			} while (times[index] == 0);
			
			if(!run) break;


			// Waits frame by frame until game time since start exceeds the tap time.
			do {
				yield return null;
			} while (GameTimer.Instance.GameTime - startTime <= times[index]);
			
			AUTO_INPUT = true;
		
		} while (run);

		yield return null;
	}


}
