/*
 * Holds the current gameplay state and tells listeners about each real change.
 * SwitchStateTemporary sets one state, then starts a coroutine on the routine runner that sets a
 * final state after a delay. Any direct change of State cancels a timer that is still waiting.
 * Entering EndOfGameplay saves the cumulative score and the level states, then ends gameplay.
 * Building the object starts Initialisation, which turns into ObserveTraffic after the selected
 * level's initialisation duration.
 */
using System;
using System.Collections;
using CyneRen.Configuration;
using CyneRen.Gameplay.Landmarks;
using CyneRen.GameState;
using CyneRen.Score;
using strange.extensions.context.api;
using UnityEngine;

namespace CyneRen.Gameplay
{
    public class GameplayStateSystem : IGameplayStateProvider
    {
        private readonly IGameStateManager gameStateManager;
        private readonly IRoutineRunner routineRunner;
        private readonly IScoreManager scoreManager;

        private Coroutine temporaryStateCoroutine;
        private GameplayState state;

        public GameplayStateSystem(ConfigurationData configurationData, IGameStateManager gameStateManager, IRoutineRunner routineRunner, IScoreManager scoreManager)
        {
            this.gameStateManager = gameStateManager;
            this.routineRunner = routineRunner;
            this.scoreManager = scoreManager;

            // No listener can subscribe while the constructor runs, so the switch to
            // Initialisation raises no event; the later switch to ObserveTraffic does.
            SwitchStateTemporary(GameplayState.Initialisation, GameplayState.ObserveTraffic, configurationData.Levels[gameStateManager.SelectedLevel.LevelNo].InitialisationDuration);
        }

        public event Action<GameplayState> StateChanged;

        public GameplayState State
        {
            get { return state; }
            set
            {
                // Setting the current value again does nothing: no event fires, PreviousState
                // stays the same and a waiting timer keeps running.
                if (value != state)
                {
                    // Cancelling here stops an older timed switch from later overwriting a state
                    // set in the meantime.
                    if (temporaryStateCoroutine != null)
                    {
                        routineRunner.StopCoroutine(temporaryStateCoroutine);
                        temporaryStateCoroutine = null;
                    }

                    PreviousState = state;
                    state = value;

                    Debug.Log("State changed to " + state);

                    if (StateChanged != null)
                    {
                        // Listeners run synchronously, before the EndOfGameplay saving below.
                        StateChanged(state);
                    }

                    if(state == GameplayState.EndOfGameplay)
                    {
                        scoreManager.SaveCumulativeScore();
                        gameStateManager.SaveLevelStates();
                        gameStateManager.EndGameplay();
                    }
                }
            }
        }

        public GameplayState PreviousState { get; private set; }
        public LandmarkPin ActiveLandmarkPin { get; set; }

        public void SwitchStateTemporary(GameplayState temporaryState, GameplayState finalState, float duration)
        {
            State = temporaryState;

            // Entering the state it is already in stops nothing, so a pending switch is stopped here.
            if (temporaryStateCoroutine != null)
            {
                routineRunner.StopCoroutine(temporaryStateCoroutine);
            }

            // Example: SwitchStateTemporary(DisplayInspectionResult, ObserveTraffic, 2) sets
            // DisplayInspectionResult now and ObserveTraffic after 2 seconds, unless some other
            // state is set first.
            temporaryStateCoroutine = routineRunner.StartCoroutine(TemporaryStateTimer(duration, finalState));
        }

        private IEnumerator TemporaryStateTimer(float duration, GameplayState finalState)
        {
            Debug.Log("Will go to " + finalState + " after " + duration + " seconds.");

            yield return new WaitForSeconds(duration);

            // The setter sees this coroutine still stored and stops it. When finalState equals the
            // current state, the setter changes nothing, and the next line clears the field
            // instead.
            State = finalState;

            temporaryStateCoroutine = null;
        }
    }
}
