using System.Collections.Generic;

namespace CyneRen.GameState
{
  public interface IGameStateManager
  {
    Dictionary<int, LevelState> LevelStates { get; }
    LevelState SelectedLevel { get; }
    void SelectLevel(int levelNo);
    void StartGameplay();
    void EndGameplay();
    void SaveLevelStates();
    void ResetLevelStates();
  }
}
