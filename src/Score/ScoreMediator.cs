/*
 * Copies a score from the injected score manager into its ScoreView, choosing the cumulative or
 * the current score by the view's CumulativeScore flag.
 */
using strange.extensions.mediation.impl;

namespace CyneRen.Score
{
	public class ScoreMediator : ViewMediator<ScoreView>
	{
		[Inject]
		public IScoreManager ScoreManager { get; set; }

		protected override void UpdateView()
		{
			View.Score = View.CumulativeScore ? ScoreManager.CumulativeScore : ScoreManager.CurrentScore;
		}
	}
}
