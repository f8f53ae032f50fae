/*
 * Shows an integer score in the Text component on the same object, and its public CumulativeScore
 * flag tells the mediator which score to show. Init must run before Score is read or written.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace CyneRen.Score
{
	[RequireComponent(typeof(Text))]
	public class ScoreView : View
	{
		public bool CumulativeScore;

		private Text scoreText;

		public override void Init()
		{
			scoreText = GetComponent<Text>();
		}

		public int Score
		{
			get
			{
				// Reading parses the displayed text, so non-numeric text gives 0.
				int.TryParse(scoreText.text, out var value);
				return value;
			}
			set { scoreText.text = value.ToString(); }
		}
	}
}
