/*
 * Fills the level name label when the mediator starts: it looks up the selected level's
 * configuration entry and shows its city name and locale name joined by " - ".
 */
using CyneRen.GameState;
using CyneRen.Configuration;
using strange.extensions.mediation.impl;

namespace CyneRen.Gameplay.UI
{
  public class LevelNameViewMediator : ViewMediator<LevelNameView>
  {
    [Inject]
    public ConfigurationData ConfigurationData { get; set; }

    [Inject]
    public IGameStateManager GameStateManager { get; set; }

    protected override void Start()
    {
      base.Start();

      LevelData levelData = ConfigurationData.Levels[GameStateManager.SelectedLevel.LevelNo];

      View.LevelName = string.Format("{0} - {1}", levelData.City.CityName, levelData.LocaleName);
    }
  }
}
