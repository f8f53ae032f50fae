/*
 * Shows a character on a UI Image whose sprite follows a Pose. A pause/play icon appears only for
 * Observe and Inspect, and a speech bubble can be shown with text or hidden. Init fills the
 * pose-to-sprite map from the serialized sprites and starts in Observe. CurrentPose can only be
 * set, and it has an effect only after Init has filled the map.
 */
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace CyneRen.Gameplay.Inspection
{
    [RequireComponent(typeof(Image))]
    public class GameCharacter : View
    {
        public enum Pose
        {
            Observe,
            Inspect,
            Success,
            Failure,
            Timeout
        }
        [Header("Pause / Play Icon")]
        [SerializeField] private Image pausePlayIcon;
        [SerializeField] private Sprite pauseSprite;
        [SerializeField] private Sprite playSprite;

        [Header("Poses")]
        [SerializeField] private Sprite observePoseSprite;
        [SerializeField] private Sprite inspectPoseSprite;
        [SerializeField] private Sprite successPoseSprite;
        [SerializeField] private Sprite failurePoseSprite;
        [SerializeField] private Sprite timeoutPoseSprite;

        [Header("Speech")]
        [SerializeField] private RectTransform gameCharacterSpeechBubble;
        [SerializeField] private Text gameCharacterSpeechText;

        /// <summary>
        /// Filled in Init; CurrentPose ignores any pose missing from it.
        /// </summary>
        private readonly Dictionary<Pose, Sprite> poseToPoseSprite = new Dictionary<Pose, Sprite>();

        private Image image;

        public override void Init()
        {
            image = GetComponent<Image>();

            poseToPoseSprite[Pose.Observe] = observePoseSprite;
            poseToPoseSprite[Pose.Inspect] = inspectPoseSprite;
            poseToPoseSprite[Pose.Success] = successPoseSprite;
            poseToPoseSprite[Pose.Failure] = failurePoseSprite;
            poseToPoseSprite[Pose.Timeout] = timeoutPoseSprite;

            CurrentPose = Pose.Observe;
        }

        public Pose CurrentPose
        {
            set
            {
                // Init maps all five poses, so this check only skips values outside the enum, or
                // calls made before Init.
                if (poseToPoseSprite.ContainsKey(value))
                {
                    image.sprite = poseToPoseSprite[value];

                    // Observe shows the pause sprite and Inspect shows the play sprite; Success,
                    // Failure and Timeout hide the icon.
                    if (value == Pose.Observe)
                    {
                        pausePlayIcon.sprite = pauseSprite;
                        pausePlayIcon.gameObject.SetActive(true);
                    }
                    else if (value == Pose.Inspect)
                    {
                        pausePlayIcon.sprite = playSprite;
                        pausePlayIcon.gameObject.SetActive(true);
                    }
                    else {
                        pausePlayIcon.gameObject.SetActive(false);
                    }
                }
            }
        }

        public void DisplayGameCharacterSpeech(string text)
        {
            // The text is set before the bubble is shown, so it never appears with old text.
            gameCharacterSpeechText.text = text;

            gameCharacterSpeechBubble.gameObject.SetActive(true);
        }

        public void HideGameCharacterSpeech()
        {
            gameCharacterSpeechBubble.gameObject.SetActive(false);
        }
    }
}
