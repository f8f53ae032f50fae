/*
 * Shows a panel of violation buttons. InitButton fills one button with a type, icon and name. Any
 * button selection disables all the buttons and raises OnViolationSelected with the chosen type.
 * Visible reads and sets the panel's active state.
 */
using System;
using CyneRen.Configuration;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace CyneRen.Gameplay.Inspection
{
    public class InspectionInput : View
    {
        [SerializeField] private GameObject panel;
        [SerializeField] private ViolationButton[] violationButtons;

        public event Action<ViolationType> OnViolationSelected;

        public override void Init()
        {
            foreach(var violationButton in violationButtons)
            {
                // Each button reports itself, so one handler serves every button.
                violationButton.OnSelected += OnViolationButtonSelected;
            }
        }

        public void InitButton(int buttonIndex, ViolationType violationType, Sprite icon, string violationName)
        {
            // Indices outside the serialized button array are ignored.
            if(buttonIndex >= 0 && buttonIndex < violationButtons.Length)
            {
                violationButtons[buttonIndex].Init(violationType, icon, violationName);
            }
        }

        public bool Visible
        {
            // activeInHierarchy is also false when a parent is inactive, even if the panel itself
            // is set active.
            get { return panel.activeInHierarchy; }
            set { panel.SetActive(value); }
        }

        private void DisableViolationButtons()
        {
            foreach(var violationButton in violationButtons)
            {
                violationButton.Interactable = false;
            }
        }

        private void OnViolationButtonSelected(ViolationButton violationButton)
        {
            // The buttons are disabled before the event is raised, so the choice is locked in
            // before any handler runs.
            DisableViolationButtons();

            if(OnViolationSelected != null)
            {
                OnViolationSelected(violationButton.ViolationType);
            }
        }
    }
}
