/*
 * Applies the music and sound on/off choices to the audio mix by switching between
 * inspector-assigned mixer snapshots, one pair for music and one for sound.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.Audio;

namespace CyneRen.Audio
{
    public class AudioMixerControl : View
    {
        [Header("Music")]
        public AudioMixerSnapshot MusicOnSnapshot;
        public AudioMixerSnapshot MusicOffSnapshot;
        [Header("Sound")]
        public AudioMixerSnapshot SoundOnSnapshot;
        public AudioMixerSnapshot SoundOffSnapshot;
        
        /// <summary>
        /// Write-only: the mixer is the only record of the state, and the settings service holds
        /// the real value.
        /// </summary>
        public bool MusicOn
        {
            set { StartCoroutine(value ? SnapshotTransitionTo(MusicOnSnapshot) : SnapshotTransitionTo(MusicOffSnapshot)); }
        }

        public bool SoundOn
        {
            set { StartCoroutine(value ? SnapshotTransitionTo(SoundOnSnapshot) : SnapshotTransitionTo(SoundOffSnapshot)); }
        }

        /// <summary>
        /// Waits one frame before switching, then transitions with a duration of 0, so the change
        /// is instant rather than faded.
        /// </summary>
        private IEnumerator SnapshotTransitionTo(AudioMixerSnapshot snapshot)
        {
            yield return null;
            snapshot.TransitionTo(0);
        }

    }
}
