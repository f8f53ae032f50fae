/*
 * Counts down the selected level's time while traffic is observed and adjusts it on inspection
 * results. A coroutine started through the routine runner subtracts frame time every frame. At
 * zero, it clamps the time and shows the result for three seconds before switching to end of
 * gameplay. A success adds bonus time, capped at the initial time. A failure subtracts penalty
 * time but never drops below one second. OnTimeAdjusted reports the signed configured amount, not
 * the amount actually applied.
 */
using System;
using System.Collections;
using UnityEngine;
using strange.extensions.context.api;
using CyneRen.Configuration;
using CyneRen.GameState;
using CyneRen.Gameplay.Inspection;
namespace CyneRen.Gameplay.Timer
{
	public class GameplayTimer: IGameplayTimer
	{
		public GameplayTimer (ConfigurationData configurationData, IGameStateManager gameStateManager, IGameplayStateProvider gameplayStateProvider, IInspectionResolver inspectionResolver, IRoutineRunner routineRunner)
		{
			LevelData selectedLevelData = configurationData.Levels [gameStateManager.SelectedLevel.LevelNo];
			InitialTime = selectedLevelData.InitialTime;
			RemainingTime = InitialTime;
			bonusTime = selectedLevelData.BonusTime;
			penaltyTime = selectedLevelData.PenaltyTime;
			this.gameplayStateProvider = gameplayStateProvider;
			inspectionResolver.OnInspection += OnInspection;
			routineRunner.StartCoroutine (TimeTick ());
		}

		public float InitialTime{ get; private set; }

		public float RemainingTime{ get; private set; }

		public event Action<float> OnTimeAdjusted;

#region private
		private IEnumerator TimeTick ()
		{
			while (true) {
				// Any other state pauses the countdown. The RemainingTime > 0 check keeps the
				// end-of-time switch from firing again once time has hit zero.
				if (gameplayStateProvider.State == GameplayState.ObserveTraffic && RemainingTime > 0) {
					RemainingTime -= Time.deltaTime;
					if (RemainingTime <= 0f) {
						RemainingTime = 0f;
						gameplayStateProvider.SwitchStateTemporary (GameplayState.DisplayGameplayResult, GameplayState.EndOfGameplay, GameplayResultDisplayDuration);
					}
				}
				yield return null;
			}
		}

		private void OnInspection (InspectionResult inspectionResult)
		{
			if (inspectionResult.Successful) {
				// Example with initial time 60, 58 remaining and a bonus of 5: the time becomes
				// 63, is capped to 60, and the event still reports 5.
				RemainingTime += bonusTime;
				if (RemainingTime > InitialTime) {
					RemainingTime = InitialTime;
				}
				if (OnTimeAdjusted != null) {
					OnTimeAdjusted (bonusTime);
				}
			} else {
				// Example with a penalty of 5: 10 seconds remaining becomes 5, but 6 seconds (not
				// above 6) becomes 1. A failed inspection alone therefore never drops the time to
				// zero.
				if (RemainingTime > penaltyTime + 1) {
					RemainingTime -= penaltyTime;
				} else {
					RemainingTime = 1;
				}
				if (OnTimeAdjusted != null) {
					OnTimeAdjusted (-penaltyTime);
				}
			}
		}

		private const float GameplayResultDisplayDuration = 3f;
		private readonly  IGameplayStateProvider gameplayStateProvider;
		private readonly int bonusTime;
		private readonly int penaltyTime;
#endregion
	}
}
