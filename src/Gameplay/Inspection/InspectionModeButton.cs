/*
 * Wraps the Button on the same object and raises its clicks again as the Clicked event; Init must
 * run to attach the listener.
 */
using System;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace CyneRen.Gameplay.Inspection
{
    [RequireComponent(typeof(Button))]
    public class InspectionModeButton : View
    {
        public event Action Clicked;

        private Button button;

        public override void Init()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            if(Clicked != null)
            {
                Clicked();
            }
        }
    }
}
