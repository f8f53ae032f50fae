/*
 * Connects pause menu clicks to gameplay state. Pausing sets the PauseMenu state and shows the
 * menu, resume restores the previous state, help switches to the tutorial and exit ends gameplay.
 */
using strange.extensions.mediation.impl;

namespace CyneRen.Gameplay.UI
{
  public class PauseMenuMediator : ViewMediator<PauseMenu>
  {
    [Inject]
    public IGameplayStateProvider GameplayStateProvider { get; set; }

    protected override void Start ()
    {
      base.Start ();

      View.PauseClicked += OnPauseButtonClicked;
      View.ResumeClicked += OnResumeClicked;
      View.HelpClicked += OnHelpClicked;
      View.ExitClicked += OnExitClicked;
    }

    private void OnPauseButtonClicked ()
    {
      GameplayStateProvider.State = GameplayState.PauseMenu;
      View.MenuVisible = true;
    }

    private void OnResumeClicked ()
    {
      // Returns to whatever state the provider reports as previous rather than to a fixed state.
      GameplayStateProvider.State = GameplayStateProvider.PreviousState;
    }

    private void OnHelpClicked ()
    {
      GameplayStateProvider.State = GameplayState.Tutorial;
    }

    private void OnExitClicked ()
    {
      GameplayStateProvider.State = GameplayState.EndOfGameplay;
    }
  }
}
