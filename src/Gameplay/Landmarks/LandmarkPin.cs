/*
 * Makes a clickable landmark marker that bobs in place. Clicks count only while traffic is being
 * observed. The mediator then marks the pin as active, shows its localised info text, rewards the
 * view through the score manager and switches to the landmark-info state. When the info view is
 * dismissed, it returns to traffic observation.
 */
using System;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using CyneRen.Language;
using CyneRen.Score;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace CyneRen.Gameplay.Landmarks
{
	[RequireComponent (typeof(Button))]
	public class LandmarkPin: View
	{
		public event Action Clicked;
		public string LandmarkInfoTextKey;
		public Vector3 LandmarkFocusCameraLookAt;
		public float LandmarkFocusCameraDistance;
		public LandmarkInfoView InfoView;

		public override void Init ()
		{
			GetComponent<Button> ().onClick.AddListener (OnClicked);
			RectTransform rectTransform = GetComponent<RectTransform> ();
			// Moves the pin down by 1 unit over one second and back again. The -1 loop count with
			// Yoyo repeats this forever.
			rectTransform.DOAnchorPosY (rectTransform.anchoredPosition.y - 1f, 1f).SetLoops (-1, LoopType.Yoyo);
		}

		private void OnClicked ()
		{
			if (Clicked != null) {
				Clicked ();
			}
		}
	}

	public class LandmarkPinMediator: ViewMediator<LandmarkPin>
	{
		[Inject]
		public ILocalisedStringProvider LocalisedStringProvider{ get; set; }

		[Inject]
		public IGameplayStateProvider GameplayStateProvider{ get; set; }

		[Inject]
		public IScoreManager ScoreManager{ get; set; }

		protected override void Start ()
		{
			base.Start ();
			View.Clicked += OnPinClicked;
			View.InfoView.Dismissed += OnInfoDismissed;
		}

		private void OnPinClicked ()
		{
			// Clicks in any other state are ignored. This means a second pin cannot be opened
			// while a landmark's info is already displayed, because that state is
			// DisplayLandmarkInfo.
			if (GameplayStateProvider.State == GameplayState.ObserveTraffic) {
				GameplayStateProvider.ActiveLandmarkPin = View;
				View.InfoView.InfoText = LocalisedStringProvider.GetLocalisedString (View.LandmarkInfoTextKey);
				View.InfoView.Visible = true;
				// The info text key is passed as the landmark's identity when rewarding the view.
				ScoreManager.RewardLandmarkView (View.LandmarkInfoTextKey);
				GameplayStateProvider.State = GameplayState.DisplayLandmarkInfo;
			}
		}
		
		private void OnInfoDismissed ()
		{
			GameplayStateProvider.State = GameplayState.ObserveTraffic;
		}
	}
}
