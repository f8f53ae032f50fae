/*
 * Tracks a session score and a persisted cumulative score, plus a comma-joined list of landmarks
 * already rewarded. Rewards add to CurrentScore, scaled by the selected level's city Order.
 * SaveCumulativeScore folds that into CumulativeScore and stores the total, the accumulation start
 * and the landmark list as protected values. Spending and resetting both end in
 * SaveCumulativeScore, so they also bank any pending current score. A coroutine polls the clock
 * each second for the weekly reset.
 */
using System;
using System.Collections;
using System.Globalization;
using CyneRen.Configuration;
using CyneRen.GameState;
using CyneRen.PersistentData;
using strange.extensions.context.api;
using UnityEngine;

namespace CyneRen.Score
{
	/// <summary>
	/// Handles the score calculation
	/// </summary>
	public class ScoreSystem : IScoreManager
	{
		public int CurrentScore { get; private set; }
		public int CumulativeScore { get; private set; }

		const string CumulativeScoreKey = "CumulativeScore";

		/// <summary>
		/// Set only by ResetCumulativeScore and saved as an invariant-culture string.
		/// </summary>
		DateTime scoreAccumulatedSince;
		const string ScoreAccumulatedSinceKey = "ScoreAccumulatedSince";

		/// <summary>
		/// Comma-separated names of landmarks already rewarded, persisted only through
		/// SaveCumulativeScore.
		/// </summary>
		string landmarksViewed;
		const string LandmarksViewedKey = "LandmarksViewed";

		const DayOfWeek ScoreWeekStartDay = DayOfWeek.Tuesday;

		private readonly IPersistentDataSystem persistentDataSystem;
		private readonly ConfigurationData configurationData;
		private readonly IGameStateManager gameStateManager;

		public ScoreSystem(IPersistentDataSystem persistentDataSystem, ConfigurationData configurationData,
			IGameStateManager gameStateManager, IRoutineRunner routineRunner)
		{
			this.persistentDataSystem = persistentDataSystem;
			this.configurationData = configurationData;
			this.gameStateManager = gameStateManager;

			landmarksViewed = persistentDataSystem.DataExists(LandmarksViewedKey, true)
				? persistentDataSystem.Load<string>(LandmarksViewedKey, true)
				: string.Empty;

			CumulativeScore = persistentDataSystem.DataExists(CumulativeScoreKey, true)
				? persistentDataSystem.Load<int>(CumulativeScoreKey, true)
				: 0;

			routineRunner.StartCoroutine(HandleScoreValidity());
		}

		/// <summary>
		/// Rewards player for catching a violator
		/// </summary>
		public void RewardViolaionCatch()
		{
			if (gameStateManager.SelectedLevel != null)
			{
				// City.Order scales the reward, e.g. Order 3 gives 30 points per catch.
				var cityOrder = configurationData.Levels[gameStateManager.SelectedLevel.LevelNo].City.Order;
				CurrentScore += cityOrder * 10;
			}
		}

		/// <summary>
		/// Rewards player for visiting a landmark. Rewarded only once for each landmark
		/// </summary>
		public void RewardLandmarkView(string landmarkName)
		{
			if (gameStateManager.SelectedLevel != null)
			{
				// Contains tests the joined string for a substring, so a name that appears inside
				// a stored name is treated as already viewed.
				if (!landmarksViewed.Contains(landmarkName))
				{
					var cityOrder = configurationData.Levels[gameStateManager.SelectedLevel.LevelNo].City.Order;
					// A landmark pays ten times a catch, e.g. Order 3 gives 300.
					CurrentScore += cityOrder * 100;

					// The comma goes only between entries: empty, then "A", then "A,B".
					if (landmarksViewed != string.Empty)
					{
						landmarksViewed += ",";
					}

					landmarksViewed += landmarkName;
				}
			}
		}

		/// <summary>
		/// Deduces from the cumulative score, adds all current score to cumulative score
		/// </summary>
		public bool SpendCumulativeScore(int spendingAmount)
		{
			// The test is strictly greater, so with 100 banked, spending 100 returns false and
			// spending 99 leaves 1.
			if (CumulativeScore > spendingAmount)
			{
				CumulativeScore -= spendingAmount;
				// Persists the reduced total and also adds and clears CurrentScore.
				SaveCumulativeScore();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Accumulates the current score to cumulative score, resets the current score
		/// </summary>
		public void SaveCumulativeScore()
		{
			// Example: cumulative 500 and current 70 become cumulative 570 and current 0.
			CumulativeScore += CurrentScore;
			CurrentScore = 0;

			persistentDataSystem.Save(CumulativeScoreKey, CumulativeScore, true);
			persistentDataSystem.Save(ScoreAccumulatedSinceKey,
				scoreAccumulatedSince.ToString(CultureInfo.InvariantCulture), true);
			persistentDataSystem.Save(LandmarksViewedKey, landmarksViewed, true);
		}

		/// <summary>
		/// Resets cumulative score to 0
		/// </summary>
		public void ResetCumulativeScore()
		{
			CumulativeScore = 0;
			// Records the result of PreviousDayOfWeek for now and the week start day as the start
			// of accumulation.
			scoreAccumulatedSince = DateTimeExtensions.PreviousDayOfWeek(DateTime.Now, ScoreWeekStartDay);
			// Saving after zeroing still adds any unbanked CurrentScore to the new total.
			SaveCumulativeScore();
		}

		/// <summary>
		/// Checks for resetting cumulative score every second
		/// </summary>
		IEnumerator HandleScoreValidity()
		{
			while (true)
			{
				var now = DateTime.Now;
				// Fires only when a poll lands on 00:00:00 of the start day in local time; the
				// one-second wait sets how often it polls.
				if (now.DayOfWeek == ScoreWeekStartDay && now.Hour == 0 && now.Minute == 0 && now.Second == 0)
				{
					ResetCumulativeScore();
				}

				yield return new WaitForSeconds(1);
			}
		}
	}
}
