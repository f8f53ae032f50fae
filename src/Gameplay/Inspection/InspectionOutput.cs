/*
 * Plays the success or failure clip on the assigned AudioSource; setting the clip before Play
 * replaces whatever clip was loaded.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace CyneRen.Gameplay.Inspection
{
    public class InspectionOutput : View
    {
        [Header("Sounds")]
        [SerializeField] private AudioSource audioSource;
        [SerializeField] private AudioClip successfulSound;
        [SerializeField] private AudioClip failureSound;

        public void PlayResultSound(bool success)
        {
            audioSource.clip = success ? successfulSound : failureSound;
            audioSource.Play();
        }
    }
}
