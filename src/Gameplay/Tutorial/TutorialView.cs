/*
 * Shows a paged tutorial in which each child of pagesContainer is one page and only the page at
 * activePageIndex is active. The previous and next buttons step between pages and are hidden at
 * the first and last page. GotoFirstPage hides every page and restores page 0. Closing hides the
 * panel and raises Dismissed.
 */
using strange.extensions.mediation.impl;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CyneRen.Gameplay.Tutorial
{
    public class TutorialView : View
    {
        [SerializeField]
        private GameObject content;
        [SerializeField]
        private Image background;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Button previousButton;
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private GameObject pagesContainer;

        public event Action Dismissed;

        private int activePageIndex;

        /// <summary>
        /// The buttons do nothing until Init has attached their listeners.
        /// </summary>
        public override void Init()
        {
            closeButton.onClick.AddListener(OnCloseButton);
            previousButton.onClick.AddListener(OnPreviousButton);
            nextButton.onClick.AddListener(OnNextButton);
        }

        public void GotoFirstPage()
        {
            DeactivateAllPages();
            activePageIndex = 0;
            UpdatePageControlButtons();
            ActivateCurrentPage();
        }

        /// <summary>
        /// Showing or hiding covers both content and background, but reading the value checks only
        /// content.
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

        private void OnPreviousButton()
        {
            if (activePageIndex > 0)
            {
                DeactivateCurrentPage();
                --activePageIndex;
                ActivateCurrentPage();

                UpdatePageControlButtons();
            }
        }

        private void OnNextButton()
        {
            // Bounded by the number of page children: with three pages the index stops at 2.
            if (activePageIndex < pagesContainer.transform.childCount - 1)
            {
                DeactivateCurrentPage();
                ++activePageIndex;
                ActivateCurrentPage();

                UpdatePageControlButtons();
            }
        }

        /// <summary>
        /// With three pages, index 0 hides previous and index 2 hides next; a single page hides
        /// both.
        /// </summary>
        private void UpdatePageControlButtons()
        {
            previousButton.gameObject.SetActive(activePageIndex != 0);
            nextButton.gameObject.SetActive(activePageIndex != (pagesContainer.transform.childCount - 1));
        }

        private void DeactivateCurrentPage()
        {
            pagesContainer.transform.GetChild(activePageIndex).gameObject.SetActive(false);
        }

        private void ActivateCurrentPage()
        {
            pagesContainer.transform.GetChild(activePageIndex).gameObject.SetActive(true);
        }

        private void DeactivateAllPages()
        {
            for (int i = 0; i < pagesContainer.transform.childCount; i++)
            {
                pagesContainer.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
