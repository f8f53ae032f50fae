/*
 * Keeps the audio mix in step with the audio settings service for as long as the mixer view
 * exists.
 */
using strange.extensions.mediation.impl;

namespace CyneRen.Audio
{
    public class AudioMixerControlMediator : ViewMediator<AudioMixerControl>
    {
        [Inject] public IAudioSettingsManager AudioSettingsManager { get; set; }
        
        protected override void Start()
        {
            base.Start();

            // Applies the stored state before subscribing, so the mix is correct even if no change
            // event ever fires.
            OnMusicStateUpdated(AudioSettingsManager.MusicOn);
            AudioSettingsManager.OnMusicStateUpdated += OnMusicStateUpdated;
            
            OnSoundStateUpdated(AudioSettingsManager.SoundOn);
            AudioSettingsManager.OnSoundStateUpdated += OnSoundStateUpdated;
        }

        /// <summary>
        /// The settings service is a singleton that outlives this view, so without unsubscribing
        /// its events would keep calling into a destroyed view.
        /// </summary>
        private void OnDestroy()
        {
            this.AudioSettingsManager.OnMusicStateUpdated -= this.OnMusicStateUpdated;
            this.AudioSettingsManager.OnSoundStateUpdated -= this.OnSoundStateUpdated;
        }

        private void OnMusicStateUpdated(bool musicOn)
        {
            this.View.MusicOn = musicOn;
        }

        private void OnSoundStateUpdated(bool soundOn)
        {
            this.View.SoundOn = soundOn;
        }
    }
}
