/*
 * Displays the gameplay timer as a horizontally filled bar with sounds and a fading adjustment
 * label. The mediator listens for time adjustments to show the amount. On each view update, it
 * sets the fill fraction and moves between the normal, running-low and out-of-time outputs. Two
 * flags make each output fire only when its condition is first entered.
 */
using System;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace CyneRen.Gameplay.Timer
{
	[RequireComponent (typeof(Image))]
	[RequireComponent (typeof(AudioSource))]
	public class TimerView: View
	{
		public float RemainingFraction{ 
			set {
				bar.fillAmount = value;
			}
		}

		public void DisplayAdjustmentAmount (int adjustmentAmount)
		{
			// Negative numbers already get a minus sign from ToString, so only zero and positive
			// amounts get a "+". For example, -5 shows as "-5" in red and 5 shows as "+5" in
			// green.
			adjustmentText.text = adjustmentAmount < 0 ? string.Empty : "+";
			adjustmentText.text += adjustmentAmount.ToString ();
			adjustmentText.color = adjustmentAmount < 0 ? Color.red : new Color (0.29f, 0.64f, 0.03f);
			// The colour set above makes the label visible, since Init starts it clear. The label
			// then fades to transparent over three seconds.
			adjustmentText.DOFade (0, 3f);
		}

		public void OutputTimeNormal ()
		{
			bar.color = timeBarRegularColour;
		}

		public void OutputTimeRunningLow ()
		{
			bar.color = timeBarLowTimeColour;
			audioSource.clip = timeRunningLowSound;
			audioSource.Play ();
		}

		public void OutputOutOfTime ()
		{
			audioSource.clip = outOfTimeSound;
			audioSource.Play ();
		}

		public override void Init ()
		{
			bar = GetComponent<Image> ();
			bar.color = timeBarRegularColour;
			bar.type = Image.Type.Filled;
			bar.fillMethod = Image.FillMethod.Horizontal;
			bar.fillOrigin = 0;
			bar.fillAmount = 1f;
			audioSource = GetComponent<AudioSource> ();
			audioSource.loop = false;
			adjustmentText.color = Color.clear;
		}

#region private
		[SerializeField]
		private Color timeBarRegularColour;
		[SerializeField]
		private Color timeBarLowTimeColour;
		[SerializeField]
		private AudioClip timeRunningLowSound;
		[SerializeField]
		private AudioClip outOfTimeSound;
		[SerializeField]
		private Text adjustmentText;
		private Image bar;
		private AudioSource audioSource;
#endregion
	}

	public class TimerViewMediator: ViewMediator<TimerView>
	{

		[Inject]
		public IGameplayTimer GameplayTimer{ get; set; }

		protected override void Start ()
		{
			base.Start ();
			GameplayTimer.OnTimeAdjusted += OnTimeAdjusted;
		}

		private void OnTimeAdjusted (float adjustmentAmount)
		{
			// The cast to int truncates any fractional seconds toward zero.
			View.DisplayAdjustmentAmount ((int)adjustmentAmount);
		}

		protected override void UpdateView ()
		{
			// With an initial time of 60 and 15 remaining, the fraction is 0.25. That inclusive
			// value already triggers the running-low branch below.
			View.RemainingFraction = GameplayTimer.RemainingTime / GameplayTimer.InitialTime;

			if (GameplayTimer.RemainingTime <= 0f) {
				// Once set, outOfTime is never cleared, so the out-of-time sound plays at most
				// once.
				if (!outOfTime) {
					View.OutputOutOfTime ();
					outOfTime = true;
				}
			} else {
				if (GameplayTimer.RemainingTime <= GameplayTimer.InitialTime * 0.25f) {
					if (!timeRunningLow) {
						View.OutputTimeRunningLow ();
						timeRunningLow = true;
					}
				} else {
					// The bar returns to its normal colour only when coming back from low time,
					// for example after a bonus lifts the remaining time above a quarter.
					if (timeRunningLow) {
						View.OutputTimeNormal ();
						timeRunningLow = false;
					}
				}
			}
		}

		private bool timeRunningLow;
		private bool outOfTime;
	}
}
