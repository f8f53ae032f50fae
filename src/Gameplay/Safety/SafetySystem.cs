/*
 * Tracks the selected level's safety value and a randomly chosen safety focus, reacting to
 * inspection results. A successful catch adds one point. If the catch matches the focus violation,
 * it adds the focus bonus instead and picks a new focus. The value is capped at the level's safe
 * threshold. The first time that threshold is reached, gameplay switches to LevelComplete. The
 * value is written to the selected level's state object rather than held here.
 */
using System;
using CyneRen.Configuration;
using CyneRen.GameState;
using CyneRen.Gameplay.Inspection;
using UnityEngine;
namespace CyneRen.Gameplay.Safety
{
	public class SafetySystem: ISafetyLevelProvider, ISafetyFocusProvider
	{
		public SafetySystem (ConfigurationData configurationData, IGameStateManager gameStateManager, IGameplayStateProvider gameplayStateProvider, IInspectionResolver inspectionResolver)
		{
			levelData = configurationData.Levels [gameStateManager.SelectedLevel.LevelNo];
			levelState = gameStateManager.SelectedLevel;
			if (levelState.SafetyValue >= levelData.SafeTreshold) {
				//start the level with the safe status if there was already enough safety achieved in the past
				reachedMaxSafety = true;
			}
			this.gameplayStateProvider = gameplayStateProvider;
			UpdateSafetyFocus ();
			inspectionResolver.OnInspection += OnInspection;
		}

		public int CurrentSafety {
			get {
				return levelState.SafetyValue;
			}
		}

		public int MaxSafety {
			get {
				return levelData.SafeTreshold;
			}
		}

		public SafetyFocus CurrentSafetyFocus{ get; private set; }

#region private
		private void UpdateSafetyFocus ()
		{
			// Picks the violation uniformly from the level's violations and the bonus uniformly
			// from 3, 5 or 10. Unity's integer Random.Range excludes the upper bound, so both
			// indices stay in range.
			CurrentSafetyFocus = new SafetyFocus (levelData.Violations [UnityEngine.Random.Range (0, levelData.Violations.Length)].Type, safetyBonuses [UnityEngine.Random.Range (0, safetyBonuses.Length)]);
		}

		private void OnInspection (InspectionResult inspectionResult)
		{
			if (inspectionResult.Successful) {
				if (inspectionResult.ViolationType == CurrentSafetyFocus.ViolationType) {
					// Example with safety 8, focus bonus 5 and threshold 10: the value becomes 13,
					// and the cap below brings it back to 10.
					levelState.SafetyValue += CurrentSafetyFocus.Bonus;
					UpdateSafetyFocus ();
				} else {
					levelState.SafetyValue++;
				}
				// The cap applies on every success, but LevelComplete is set only once. If the
				// level started at or above the threshold, reachedMaxSafety is already true and
				// the state is never switched here.
				if (CurrentSafety >= levelData.SafeTreshold) {
					levelState.SafetyValue = levelData.SafeTreshold;
					if (!reachedMaxSafety) {
						reachedMaxSafety = true;
						gameplayStateProvider.State = GameplayState.LevelComplete;
					}
				}
			}
		}

		private readonly LevelState levelState;
		private readonly LevelData levelData;
		private readonly  int[] safetyBonuses = new int[]{ 3, 5, 10 };
		private bool reachedMaxSafety;
		private IGameplayStateProvider gameplayStateProvider;
#endregion
	}
}
