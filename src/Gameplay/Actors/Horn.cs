using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CyneRen.Gameplay.Actors
{
    /// <summary>
    /// Plays the horn sound and shows its indicator on a random on and off cycle.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class Horn : MonoBehaviour
    {
        public Image HornIndicatorImage;

        private AudioSource hornAudio;

        /// <summary>
        /// The Range attributes only limit Inspector input. Random.Range returns a value between
        /// the minimum and maximum, so each wait stays within those bounds.
        /// </summary>
        [Range(0.5f, 1.5f)]
        public float MinHornDuration;
        [Range(1.5f, 3.0f)]
        public float MaxHornDuration;

        [Range(1f, 5f)]
        public float MinHornInterval;
        [Range(3f, 10f)]
        public float MaxHornInterval;

        /// <summary>
        /// Runs on every activation, since deactivating the horn object ends the loop.
        /// </summary>
        private void OnEnable()
        {
            hornAudio = gameObject.GetComponent<AudioSource>();

            StartCoroutine(HornLoop());
        }

        private void OnDisable()
        {
            StopHorn();
        }

        private void BlowHorn()
        {
            // The horn sound is switched by enabling the AudioSource, not by calling Play.
            hornAudio.enabled = true;
            HornIndicatorImage.gameObject.SetActive(true);
        }

        private void StopHorn()
        {
            hornAudio.enabled = false;
            HornIndicatorImage.gameObject.SetActive(false);
        }

        private IEnumerator HornLoop()
        {
            // The loop checks enabled only between cycles. Disabling the component silences the
            // horn at once (OnDisable), and the loop ends after the current wait.
            while (enabled)
            {
                BlowHorn();

                yield return new WaitForSeconds(UnityEngine.Random.Range(MinHornDuration, MaxHornDuration));
                StopHorn();

                yield return new WaitForSeconds(UnityEngine.Random.Range(MinHornInterval, MaxHornInterval));
            }
        }
    }
}
