/*
 * Shows the current safety focus. The mediator reads the focus from the provider and shows its
 * bonus with a leading plus. It looks up the violation's icon and configured name, then fetches
 * the localised name stored under that name plus "-name". The view exposes only setters, which
 * write straight into its serialized UI elements.
 */
using System;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using CyneRen.Language;
using CyneRen.Configuration;
using UnityEngine;
using UnityEngine.UI;
namespace CyneRen.Gameplay.Safety
{
	public class SafetyFocusView: View
	{
		public Sprite ViolationIcon{
			set {
				violationIcon.sprite = value;
			}
		}

		public string Bonus { 
			set {
				bonusText.text = value;
			}
		}

		public string ViolationName{ 
			set {
				violationNameText.text = value;
			}
		}

#region private
		[SerializeField]
		private  Image violationIcon;
		[SerializeField]
		private  Text bonusText;
		[SerializeField]
		private  Text violationNameText;
#endregion
	}

	public class SafetyFocusViewMediator: ViewMediator<SafetyFocusView>
	{

		[Inject]
		public ISafetyFocusProvider SafetyFocusProvider{ get; set; }

		[Inject]
		public ConfigurationData ConfigurationData{ get; set; }

		[Inject]
		public ILocalisedStringProvider LocalisedStringProvider{ get; set; }

		protected override void UpdateView ()
		{
			try {

				// A bonus of 5 is displayed as "+5".
				View.Bonus = "+" + SafetyFocusProvider.CurrentSafetyFocus.Bonus;
				// If anything here throws, for example because no data exists for the focus
				// violation type, the message is logged and the fields already set stay as they
				// are.
				var violationData = ConfigurationData.ViolationData [SafetyFocusProvider.CurrentSafetyFocus.ViolationType];
				View.ViolationIcon = violationData.Icon;
				View.ViolationName = LocalisedStringProvider.GetLocalisedString (violationData.name + "-name");
			} catch (Exception e) {
				Debug.LogError (e.Message);
			}
		}

	}
}
