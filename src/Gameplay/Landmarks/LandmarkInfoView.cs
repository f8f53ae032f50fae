using strange.extensions.mediation.impl;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CyneRen.Gameplay.Landmarks
{
    /// <summary>
    /// The panel a LandmarkPin opens: shows the landmark's info text until it is closed.
    /// </summary>
    public class LandmarkInfoView : View
    {
        [SerializeField]
        private GameObject content;
        [SerializeField]
        private Image background;
        [SerializeField]
        private Text infoText;
        [SerializeField]
        private Button closeButton;

        public event Action Dismissed;

        public override void Init()
        {
            closeButton.onClick.AddListener(OnCloseButton);
        }

        public string InfoText
        {
            set { infoText.text = value; }
        }

        public bool Visible
        {
            get { return content.gameObject.activeInHierarchy; }
            set { content.gameObject.SetActive(value); background.gameObject.SetActive(value); }
        }

        private void OnCloseButton()
        {
            Visible = false;

            if (Dismissed != null)
            {
                Dismissed();
            }
        }
    }
}
