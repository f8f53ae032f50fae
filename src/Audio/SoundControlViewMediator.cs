/*
 * Connects the sound toggle button to the shared audio settings in both directions, so clicks
 * change the setting and setting changes update the button.
 */
using strange.extensions.mediation.impl;

namespace CyneRen.Audio
{
    public class SoundControlViewMediator : ViewMediator<SoundControlView>
    {
        [Inject] public IAudioSettingsManager AudioSettingsManager { get; set; }

        protected override void Start()
        {
            base.Start();

            // Shows the current setting before any event arrives, so the button is correct from
            // the first frame.
            this.OnSoundStateUpdated(this.AudioSettingsManager.SoundOn);

            // Listen to the audio settings manager
            this.AudioSettingsManager.OnSoundStateUpdated += this.OnSoundStateUpdated;
            
            // Listen to the View
            this.View.OnSoundToggled.AddListener(this.OnSoundToggled);
        }

        private void OnDestroy()
        {
            // Only the service subscription needs removing; the view's signal is destroyed along
            // with the view.
            AudioSettingsManager.OnSoundStateUpdated -= this.OnSoundStateUpdated;
        }

        private void OnSoundToggled(bool soundOn)
        {
            // Setting SoundOn raises OnSoundStateUpdated, which sets the button back to the same
            // value and switches the mixer snapshot before the save.
            AudioSettingsManager.SoundOn = soundOn;
            this.AudioSettingsManager.Save();
        }

        private void OnSoundStateUpdated(bool soundOn)
        {
            View.SoundOn = soundOn;
        }
    }
}
