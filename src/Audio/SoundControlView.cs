/*
 * Wraps a toggle button as the sound effects switch, turning its clicks into a signal and letting
 * the mediator set its displayed state.
 */
using CyneRen.UI;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace CyneRen.Audio
{
    [RequireComponent(typeof(ToggleButton))]
    public class SoundControlView : View
    {
        private ToggleButton toggleButton;
        
        public Signal<bool> OnSoundToggled = new Signal<bool>();

        /// <summary>
        /// The ToggleButton is guaranteed by RequireComponent; SoundOn throws if it is used before
        /// Init has fetched it.
        /// </summary>
        public override void Init()
        {
            this.toggleButton = GetComponent<ToggleButton>();
            this.toggleButton.OnClick.AddListener(OnToggleButtonClicked);
        }

        public bool SoundOn
        {
            set { this.toggleButton.IsOn = value; }
            get { return this.toggleButton.IsOn; }
        }

        private void OnToggleButtonClicked()
        {
            // Dispatches the button's IsOn exactly as read when the click handler runs.
            this.OnSoundToggled.Dispatch(toggleButton.IsOn);
        }
    }
}
