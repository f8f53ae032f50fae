/*
 * Loading App must add the Menu scene, leave no main camera and select no level. Loading Level1
 * directly must select level 1 and move gameplay from Initialisation to ObserveTraffic within 2.1
 * seconds.
 */
using CyneRen.Gameplay;
using CyneRen.GameState;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace CyneRen.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void AppStartAddsTheMenuAndSwitchesTheAppCameraOff()
        {
            Load("App");

            Assert.True(SceneManager.GetSceneByName("Menu").isLoaded);
            // Camera.main is null when no enabled camera is tagged MainCamera, so this is how the
            // test sees the app camera switched off.
            Assert.Null(Camera.main);
            Assert.Null(Get<IGameStateManager>().SelectedLevel);
        }

        [Fact]
        public void LevelStartFromItsSceneSelectsTheLevelAndObservesTrafficAfterInitialisation()
        {
            Load("Level1");

            Assert.Equal(1, Get<IGameStateManager>().SelectedLevel.LevelNo);
            Assert.Equal(GameplayState.Initialisation, Get<IGameplayStateProvider>().State);
            Engine.Wait(2.1f);
            Assert.Equal(GameplayState.ObserveTraffic, Get<IGameplayStateProvider>().State);
        }
    }
}
