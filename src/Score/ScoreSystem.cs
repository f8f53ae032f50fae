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
using System.Linq;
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
		/// Loaded at start (this week's start when none is saved), set by ResetCumulativeScore and
		/// saved as an invariant-culture string.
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

			scoreAccumulatedSince = persistentDataSystem.DataExists(ScoreAccumulatedSinceKey, true)
				? DateTime.Parse(persistentDataSystem.Load<string>(ScoreAccumulatedSinceKey, true), CultureInfo.InvariantCulture)
				: DateTimeExtensions.PreviousDayOfWeek(DateTime.Now, ScoreWeekStartDay);

			routineRunner.StartCoroutine(HandleScoreValidity());
		}

		/// <summary>
		/// Rewards player for catching a violator
		/// </summary>
		public void RewardViolationCatch()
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
				// Compares whole names, so a name that appears inside a stored name still pays.
				if (!landmarksViewed.Split(',').Contains(landmarkName))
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
			// With 100 banked, spending 100 leaves 0 and spending 101 returns false.
			if (CumulativeScore >= spendingAmount)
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
				// Fires once the week in local time began after the accumulation start, so a poll
				// that skips 00:00:00 of the start day, or a closed app, still resets on the next one.
				if (DateTimeExtensions.PreviousDayOfWeek(now, ScoreWeekStartDay) > scoreAccumulatedSince)
				{
					ResetCumulativeScore();
				}

				yield return new WaitForSeconds(1);
			}
		}
	}
}
