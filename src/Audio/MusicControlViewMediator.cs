/*
 * Connects the music toggle button to the shared audio settings in both directions, so clicks
 * change the setting and setting changes update the button.
 */
using strange.extensions.mediation.impl;

namespace CyneRen.Audio
{
    public class MusicControlViewMediator : ViewMediator<MusicControlView>
    {
        [Inject] public IAudioSettingsManager AudioSettingsManager { get; set; }

        protected override void Start()
        {
            base.Start();

            // Shows the current setting before any event arrives, so the button is correct from
            // the first frame.
            this.OnMusicStateUpdated(this.AudioSettingsManager.MusicOn);

            // Listen to the audio settings manager
            this.AudioSettingsManager.OnMusicStateUpdated += this.OnMusicStateUpdated;
            
            // Listen to the View
            this.View.OnMusicToggled.AddListener(this.OnMusicToggled);
        }

        private void OnDestroy()
        {
            // Only the service subscription needs removing; the view's signal is destroyed along
            // with the view.
            AudioSettingsManager.OnMusicStateUpdated -= this.OnMusicStateUpdated;
        }

        private void OnMusicToggled(bool musicOn)
        {
            // Setting MusicOn raises OnMusicStateUpdated, which sets the button back to the same
            // value and switches the mixer snapshot before the save.
            AudioSettingsManager.MusicOn = musicOn;
            this.AudioSettingsManager.Save();
        }

        private void OnMusicStateUpdated(bool musicOn)
        {
            View.MusicOn = musicOn;
        }
    }
}
