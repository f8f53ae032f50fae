/*
 * Wraps a UI Button as a selectable violation choice. Init sets the violation, icon and label and
 * wires up the click. Each click then raises OnSelected with the button itself, so a listener can
 * read its ViolationType.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CyneRen.Configuration;
namespace CyneRen.Gameplay.Inspection
{
	[RequireComponent (typeof(Button))]
	[RequireComponent (typeof(Image))]
	public class ViolationButton: MonoBehaviour
	{
		public event Action<ViolationButton> OnSelected;
		public ViolationType ViolationType{ get; private set; }
		public void Init (ViolationType violationType, Sprite icon, string violationName)
		{
			ViolationType = violationType;
			GetComponent<Image> ().sprite = icon;
			nameText.text = violationName;
			// Removing the listener before adding it stops a repeated Init from registering
			// OnClick twice, so one click raises OnSelected only once.
			GetComponent<Button> ().onClick.RemoveListener (OnClick);
			GetComponent<Button> ().onClick.AddListener (OnClick);
			Interactable = true;
		}

		public bool Interactable{ 
			get {
				return GetComponent<Button> ().interactable;
			}
			set {
				GetComponent<Button> ().interactable = value;
			}
		}

		private void OnClick ()
		{
			if (OnSelected != null) {
				OnSelected (this);
			}
		}

#region private
		[SerializeField]
		private Text  nameText;
#endregion
	}
}
