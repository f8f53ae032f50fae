/*
 * On actor selection, fills three violation buttons. If the actor has a ViolationBehaviour, one
 * random slot holds its real violation; every other slot gets a different wrong type drawn from
 * the selected level's violations. It then shows the panel and enters Inspection. The chosen type
 * goes to the inspection resolver, and if the state is still Inspection, the result is shown for
 * two seconds before returning to ObserveTraffic. The panel hides whenever the state changes to
 * anything but Inspection.
 */
using CyneRen.Configuration;
using CyneRen.Gameplay.Actors;
using CyneRen.GameState;
using CyneRen.Gameplay.Violations;
using CyneRen.Language;
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using UnityEngine;

namespace CyneRen.Gameplay.Inspection
{
    public class InspectionInputMediator : ViewMediator<InspectionInput>
    {
        [Inject]
        public IActorInteraction ActorInteraction { get; set; }

        [Inject]
        public ConfigurationData ConfigurationData { get; set; }

        [Inject]
        public IGameStateManager GameStateManager { get; set; }

        [Inject]
        public IGameplayStateProvider GameplayStateProvider { get; set; }

        [Inject]
        public IInspectionResolver InspectionResolver { get; set; }

        [Inject]
        public ILocalisedStringProvider LocalisedStringProvider { get; set; }

        /// <summary>
        /// Seconds that DisplayInspectionResult lasts before SwitchStateTemporary moves to
        /// ObserveTraffic.
        /// </summary>
        private const float InspectionResultDisplayDuration = 2.0f;
        /// <summary>
        /// Number of slots filled per selection; InitButton ignores any index beyond the view's
        /// button array.
        /// </summary>
        private const int ViolationButtonCount = 3;

        /// <summary>
        /// Set on each non-null selection and passed to the resolver when a violation is chosen.
        /// </summary>
        private Actor selectedActor;

        protected override void Start()
        {
            base.Start();

            View.OnViolationSelected += OnViolationSelected;
            ActorInteraction.ActorSelected += OnActorSelected;
            GameplayStateProvider.StateChanged += OnGameplayStateChanged;
        }

        void OnDestroy()
        {
            ActorInteraction.ActorSelected -= OnActorSelected;
            GameplayStateProvider.StateChanged -= OnGameplayStateChanged;
        }

        private void OnActorSelected(Actor actor)
        {
            if (actor != null)
            {
                selectedActor = actor;

                // -1 reserves no slot, so an actor without a ViolationBehaviour gets wrong types
                // in every slot.
                var violationButtonWithViolationTypeIndex = -1;

                var violationBehaviour = actor.GetComponent<ViolationBehaviour>();
                if (violationBehaviour != null)
                {
                    // The integer Random.Range excludes its upper limit, so this gives slot 0, 1
                    // or 2.
                    violationButtonWithViolationTypeIndex = Random.Range(0, ViolationButtonCount);
                }

                var violationTypes = new List<ViolationType>();

                var levelData = ConfigurationData.Levels[GameStateManager.SelectedLevel.LevelNo];

                for (var violationButtonIndex = 0; violationButtonIndex < ViolationButtonCount; ++violationButtonIndex)
                {
                    if (violationButtonIndex == violationButtonWithViolationTypeIndex && violationBehaviour != null)
                    {
                        InitViolationButton(violationButtonIndex, violationBehaviour.ViolationType);
                        violationTypes.Add(violationBehaviour.ViolationType);
                    }
                    else
                    {
                        var unique = false;

                        // Draws again until a type is neither the actor's real violation nor
                        // already used. The level must therefore offer enough distinct other types
                        // for the remaining slots, or this loop does not end. Example: with
                        // violations {A,B,C}, real type B and slot 1 reserved, slot 0 redraws
                        // until it gets A or C, say C, and slot 2 then redraws until it gets A.
                        while (!unique)
                        {
                            var wrongViolationType = levelData.Violations[Random.Range(0, levelData.Violations.Length)].Type;
                            if (violationBehaviour == null || wrongViolationType != violationBehaviour.ViolationType)
                            {
                                if(!violationTypes.Contains(wrongViolationType))
                                {
                                    InitViolationButton(violationButtonIndex, wrongViolationType);
                                    violationTypes.Add(wrongViolationType);

                                    unique = true;
                                }
                            }
                        }
                    }
                }

                View.Visible = true;
                // If the state is already Inspection, for example after the mode button, this set
                // changes nothing.
                GameplayStateProvider.State = GameplayState.Inspection;
            }
        }

        private void OnGameplayStateChanged(GameplayState newState)
        {
            // This also hides the panel on the switch to DisplayInspectionResult, and when the
            // mode button returns to ObserveTraffic.
            if (newState != GameplayState.Inspection)
            {
                View.Visible = false;
            }
        }

        private void InitViolationButton(int buttonIndex, ViolationType violationType)
        {
            // The localisation key is the ViolationData entry's name followed by "-name".
            View.InitButton(buttonIndex, violationType, ConfigurationData.ViolationData[violationType].Icon, LocalisedStringProvider.GetLocalisedString(ConfigurationData.ViolationData[violationType].name + "-name"));
        }

        private void OnViolationSelected(ViolationType violationType)
        {
            View.Visible = false;

            InspectionResolver.Inspect(selectedActor, violationType);

            // Skips the timed result display when the state is no longer Inspection at this point.
            if (GameplayStateProvider.State == GameplayState.Inspection)
            {
                GameplayStateProvider.SwitchStateTemporary(GameplayState.DisplayInspectionResult, GameplayState.ObserveTraffic, InspectionResultDisplayDuration);
            }
        }
    }
}
