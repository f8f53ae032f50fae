/*
 * Pause menu view that turns its four button clicks into events for a mediator. Resume, help and
 * exit hide the menu panel and its background before raising their event, while pause only raises
 * its event and leaves showing the menu to whoever listens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using strange.extensions.mediation.impl;

namespace CyneRen.Gameplay.UI
{
  public class PauseMenu : View
  {
    [SerializeField]
    private Button pauseButton;

    [SerializeField]
    private Image background;

    [SerializeField]
    private GameObject menuPanel;

    [SerializeField]
    private Button resumeButton;

    [SerializeField]
    private Button helpButton;

    [SerializeField]
    private Button exitButton;

    public event Action PauseClicked;

    public event Action ResumeClicked;

    public event Action HelpClicked;

    public event Action ExitClicked;

    /// <summary>
    /// Button clicks reach the events only after Init has wired these listeners.
    /// </summary>
    public override void Init ()
    {
      pauseButton.onClick.AddListener (OnPauseClicked);
      resumeButton.onClick.AddListener (OnResumeClicked);
      helpButton.onClick.AddListener (OnHelpClicked);
      exitButton.onClick.AddListener (OnExitClicked);
    }

    /// <summary>
    /// The getter reads only the panel, but the setter switches the panel and the background
    /// together so both stay in step.
    /// </summary>
    public bool MenuVisible
    {
      get
      {
        return menuPanel.activeInHierarchy;
      }
      set
      {
        menuPanel.SetActive (value);
        background.gameObject.SetActive (value);
      }
    }

    private void OnPauseClicked ()
    {
      if (PauseClicked != null)
        PauseClicked ();
    }

    private void OnResumeClicked ()
    {
      MenuVisible = false;

      if (ResumeClicked != null)
        ResumeClicked ();
    }

    private void OnHelpClicked ()
    {
      MenuVisible = false;

      if (HelpClicked != null)
        HelpClicked ();
    }

    private void OnExitClicked ()
    {
      MenuVisible = false;

      if (ExitClicked != null)
        ExitClicked ();
    }
  }
}
