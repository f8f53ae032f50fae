/*
 * Shows safety progress as a slider and an "x / max" label. The mediator sets the maximum once at
 * start from the safety provider, then pushes the current value on each view update.
 */
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
namespace CyneRen.Gameplay.Safety
{
	[RequireComponent (typeof(Slider))]
	public class SafetyLevelView: View
	{
		public int MaxSafety{
			set {
				safetyLevelSlider.maxValue = value;
			}
		}

		public int CurrentSafety { 
			set {
				safetyLevelSlider.value = value;
				// The label reads its maximum from the slider, so MaxSafety must be set first.
				// With a maximum of 20 and a value of 7, the label reads "7 / 20".
				safetyLevelText.text = value + " / " + safetyLevelSlider.maxValue;
			}
		}

		public override void Init ()
		{
			// Both setters use the slider fetched here, so they must not run before Init.
			safetyLevelSlider = GetComponent<Slider> ();
		}

#region private
		[SerializeField]
		private  Text safetyLevelText;
		private  Slider safetyLevelSlider;
#endregion
	}

	public class SafetyLevelViewMediator: ViewMediator<SafetyLevelView>
	{


		[Inject]
		public ISafetyLevelProvider SafetyLevelProvider{ get; set; }

		protected override void Start ()
		{
			base.Start ();
			View.MaxSafety = SafetyLevelProvider.MaxSafety;
		}

		protected override void UpdateView ()
		{
			View.CurrentSafety = SafetyLevelProvider.CurrentSafety;
		}

	}
}
