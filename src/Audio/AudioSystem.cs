/*
 * Holds the music and sound on/off settings, loads them from persistent data when constructed, and
 * raises an event whenever one is set.
 */
using CyneRen.PersistentData;

namespace CyneRen.Audio
{
    public class AudioSystem : IAudioSettingsManager
    {
        /// <summary>
        /// Stored as a volume: the setter writes 1 or 0, and on means greater than 0, so a saved
        /// 0.5 would still read as on.
        /// </summary>
        private float musicVolume;
        private const string MusicVolumeKey = "MusicVolume";
        private float soundVolume;
        private const string SoundVolumeKey = "SoundVolume";
        private readonly IPersistentDataSystem persistentDataSystem;

        public event System.Action<bool> OnMusicStateUpdated;

        public bool MusicOn
        {
            get { return musicVolume > 0f; }
            set
            {
                musicVolume = value ? 1f : 0f;
                // Raised on every set, even when the value is unchanged; mediators rely on it to
                // refresh both the buttons and the mixer.
                OnMusicStateUpdated?.Invoke(value);
            }
        }

        public event System.Action<bool> OnSoundStateUpdated;

        public bool SoundOn
        {
            get { return soundVolume > 0f; }
            set
            {
                soundVolume = value ? 1f : 0f;
                OnSoundStateUpdated?.Invoke(value);
            }
        }

        public AudioSystem(IPersistentDataSystem persistentDataSystem)
        {
            this.persistentDataSystem = persistentDataSystem;

            // A missing key falls back to 1, so on first run music and sound start on.
            this.musicVolume = this.persistentDataSystem.DataExists(MusicVolumeKey, false)
                ? this.persistentDataSystem.Load<float>(MusicVolumeKey, false)
                : 1f;

            this.soundVolume = this.persistentDataSystem.DataExists(SoundVolumeKey, false)
                ? this.persistentDataSystem.Load<float>(SoundVolumeKey, false)
                : 1f;
        }


        /// <summary>
        /// Setters do not persist anything; callers must call Save to keep a change across
        /// sessions.
        /// </summary>
        public void Save()
        {
            this.persistentDataSystem.Save(MusicVolumeKey, this.musicVolume, false);
            this.persistentDataSystem.Save(SoundVolumeKey, this.soundVolume, false);
        }
    }
}
