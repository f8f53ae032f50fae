/*
 * Keeps per-level progress (unlock flag, tutorial flag, safety value) keyed by level number, and
 * switches between the menu scene and level scenes. The constructor loads the saved states, adds
 * default states for configured levels missing from the save, and drops states for levels no
 * longer configured. If the runner object already sits in a level's scene, the constructor records
 * that scene and selects that level. StartGameplay needs a prior SelectLevel; it loads the level
 * additively and then unloads the menu, and EndGameplay does the reverse using the recorded scene
 * name. SaveLevelStates recomputes each unlock from the previous level's safety value before
 * persisting.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using DG.Tweening;
using strange.extensions.context.api;
using CyneRen.Configuration;
using CyneRen.PersistentData;

namespace CyneRen.GameState
{
  public class GameStateSystem : IGameStateManager
  {
    /// <summary>
    /// Key under which the whole level state collection is saved and loaded.
    /// </summary>
    private const string LevelStatesKey = "LevelStates";


    private readonly IPersistentDataSystem persistentDataSystem;
    private readonly ConfigurationData configurationData;
    private readonly IRoutineRunner routineRunner;
    /// <summary>
    /// Name of the level scene currently loaded; set when a level finishes loading or at
    /// construction, and cleared once the menu is back.
    /// </summary>
    private string loadedLevelSceneName;


    public GameStateSystem(IPersistentDataSystem persistentDataSystem, ConfigurationData configurationData, IRoutineRunner routineRunner)
    {
      this.persistentDataSystem = persistentDataSystem;
      this.configurationData = configurationData;
      this.routineRunner = routineRunner;

      LevelStates = new Dictionary<int, LevelState>();

      // With no saved data, states stays null and every configured level falls through to the
      // defaults below.
      var states = persistentDataSystem.DataExists(LevelStatesKey, true) ? persistentDataSystem.Load<LevelStateCollection>(LevelStatesKey, true) : null;
      if (states != null)
      {
        foreach (LevelState state in states.LevelStates)
        {
          // The indexer is used instead of Add, so a duplicate LevelNo in saved data keeps the
          // later entry instead of throwing.
          LevelStates[state.LevelNo] = state;
        }
      }

      // add any new levels
      foreach (int levelNo in configurationData.Levels.Keys)
      {
        if (!LevelStates.ContainsKey(levelNo))
        {
          // A newly configured level starts locked unless it is level 1, with no tutorial shown
          // and a safety value of 0.
          LevelStates[levelNo] = new LevelState { LevelNo = levelNo, Unlocked = levelNo == 1, TutorialDisplayed = false, SafetyValue = 0 };
        }
      }

      // remove any removed levels
      List<int> removedLevels = LevelStates.Keys.Where(levelNo => !configurationData.Levels.ContainsKey(levelNo)).ToList();
      // The keys are copied to a list first, because removing from a dictionary while enumerating
      // its Keys would throw.
      foreach (int removedLevel in removedLevels)
      {
        LevelStates.Remove(removedLevel);
      }

      // start level if scene is active
      LevelData level = configurationData.Levels.Values.FirstOrDefault(l => l.name == routineRunner.GameObject.scene.name);
      // A match means a level scene was entered directly rather than from the menu, so its name is
      // kept for EndGameplay to unload.
      if (level != null)
      {
        loadedLevelSceneName = level.name;
        SelectLevel(level.LevelNo);
      }
    }


    public Dictionary<int, LevelState> LevelStates { get; private set; }

    public LevelState SelectedLevel { get; private set; }


    public void SelectLevel(int levelNo)
    {
      // An unknown level number clears the selection, which makes StartGameplay do nothing.
      SelectedLevel = LevelStates.ContainsKey(levelNo) ? LevelStates[levelNo] : null;
    }

    public void StartGameplay()
    {
      if (SelectedLevel != null && configurationData.Levels.ContainsKey(SelectedLevel.LevelNo))
      {
        routineRunner.StartCoroutine(LoadLevelScene(configurationData.Levels[SelectedLevel.LevelNo].name));
      }
    }

    public void EndGameplay()
    {
      routineRunner.StartCoroutine(LoadMenuScene());
    }

    private System.Collections.IEnumerator LoadLevelScene(string sceneName)
    {
      // Additive loading keeps the menu alive until the level is fully loaded, and the menu is
      // unloaded only afterwards.
      AsyncOperation sceneLoadOp = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
      while (!sceneLoadOp.isDone)
      {
        yield return null;
      }

      loadedLevelSceneName = sceneName;

      SceneManager.UnloadSceneAsync("Menu");
    }

    private System.Collections.IEnumerator LoadMenuScene()
    {
      AsyncOperation sceneLoadOp = SceneManager.LoadSceneAsync("Menu", LoadSceneMode.Additive);
      while (!sceneLoadOp.isDone)
      {
        yield return null;
      }

      // The level is unloaded only after the menu is loaded; its name was recorded when the level
      // finished loading, or at start for a level started from its own scene.
      AsyncOperation sceneUnloadOp = SceneManager.UnloadSceneAsync(loadedLevelSceneName);
      while (!sceneUnloadOp.isDone)
      {
        yield return null;
      }

      // With false, KillAll stops every tween without completing it, so no tween keeps running
      // against objects from the unloaded level.
      DOTween.KillAll(false);
      Resources.UnloadUnusedAssets();

      loadedLevelSceneName = string.Empty;
    }

    public void SaveLevelStates()
    {
      foreach (LevelState state in LevelStates.Values)
      {
        // Level 1 is never recomputed, so its stored Unlocked value stands.
        if (state.LevelNo > 1)
        {
          // Requires level n-1 to exist both here and in the configuration; for example, level 2
          // unlocks when level 1's SafetyValue of 70 meets a SafeTreshold of 60.
          LevelState previousLevelState = LevelStates[state.LevelNo - 1];
          LevelData previousLevelData = configurationData.Levels[state.LevelNo - 1];

          state.Unlocked = previousLevelState.SafetyValue >= previousLevelData.SafeTreshold;
        }
      }

      persistentDataSystem.Save(LevelStatesKey, new LevelStateCollection { LevelStates = LevelStates.Values.ToArray() }, true);
    }

    public void ResetLevelStates()
    {
      foreach (LevelState state in LevelStates.Values)
      {
        // SaveLevelStates then recomputes Unlocked for levels above 1, so with every safety value
        // at 0, such a level unlocks only if the previous level's threshold is 0 or less.
        state.Unlocked = state.LevelNo == 1;
        state.TutorialDisplayed = false;
        state.SafetyValue = 0;
      }

      SaveLevelStates();
    }
  }

  /// <summary>
  /// Plain field record so it can be serialized along with the collection below.
  /// </summary>
  [System.Serializable]
  public class LevelState
  {
    public int LevelNo;
    public bool Unlocked;
    public bool TutorialDisplayed;
    public int SafetyValue;
  }

  /// <summary>
  /// Wraps the array in an object so the full set of states is saved and loaded as one value.
  /// </summary>
  [System.Serializable]
  public class LevelStateCollection
  {
    public LevelState[] LevelStates;
  }
}
