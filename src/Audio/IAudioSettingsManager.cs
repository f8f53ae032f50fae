/*
 * Interface pairing music and sound on/off properties with bool-argument events, plus a Save
 * method.
 */
using System;

namespace CyneRen.Audio
{
    public interface IAudioSettingsManager
    {
        event Action<bool> OnMusicStateUpdated;
        bool MusicOn { get; set; }

        event Action<bool> OnSoundStateUpdated;
        bool SoundOn { get; set; }

        void Save();
    }
}
