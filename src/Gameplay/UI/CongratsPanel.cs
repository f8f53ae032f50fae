/*
 * Panel for a completed level with three buttons. Close and keep playing both hide it and raise
 * Dismissed. Next level raises NextLevelRequested and leaves the panel's visibility unchanged.
 */
using strange.extensions.mediation.impl;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CyneRen.Gameplay.UI
{
    public class CongratsPanel : View
    {
        [SerializeField]
        private GameObject content;
        [SerializeField]
        private Image background;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Button keepPlayingButton;
        [SerializeField]
        private Button nextLevelButton;

        public event Action Dismissed;
        public event Action NextLevelRequested;

        /// <summary>
        /// The buttons do nothing until Init has attached their listeners.
        /// </summary>
        public override void Init()
        {
            closeButton.onClick.AddListener(OnCloseButton);
            keepPlayingButton.onClick.AddListener(OnKeepPlaying);
            nextLevelButton.onClick.AddListener(OnNextLevel);
        }

        /// <summary>
        /// Shows or hides content and background together; the getter reads only content.
        /// </summary>
        public bool Visible
        {
            get { return content.activeInHierarchy; }
            set { content.SetActive(value); background.gameObject.SetActive(value); }
        }

        private void OnCloseButton()
        {
            Visible = false;

            if (Dismissed != null)
            {
                Dismissed();
            }
        }

        private void OnKeepPlaying()
        {
            OnCloseButton();
        }

        private void OnNextLevel()
        {
            if (NextLevelRequested != null)
            {
                NextLevelRequested();
            }
        }
    }
}
