/*
 * Sets up the StrangeIoC context for the gameplay scene: injected services, view-to-mediator pairs
 * and the start command. App-wide singletons are bound only when this is the first context
 * created, and they are marked CrossContext so later contexts can resolve them. When another
 * context came first, those bindings are skipped here and the values come from that context's
 * cross-context bindings. Scene services and mediators are bound on every run.
 */
using CyneRen.GameState;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;

namespace CyneRen.Gameplay
{
    public class GameplayContext : SignalContext
    {
        public GameplayContext(MonoBehaviour view) : base(view) { }

        protected override void mapBindings()
        {
            base.mapBindings();

            // Context.firstContext is the first context built in the app, so starting straight in
            // this scene still binds every app-wide service.
            if (Context.firstContext == this)
            {
                // Persistent systems
                injectionBinder.Bind<IRoutineRunner>().To<RoutineRunner>().ToSingleton().CrossContext();
                injectionBinder.Bind<PersistentData.IPersistentDataSystem>().To<PersistentData.UnsecurePlayerPrefsPersistentDataSystem>().ToSingleton().CrossContext();
                injectionBinder.Bind<Configuration.ConfigurationData>().ToSingleton().CrossContext();
                injectionBinder.Bind<Audio.IAudioSettingsManager>().To<Audio.AudioSystem>().ToSingleton().CrossContext();
                injectionBinder.Bind<IGameStateManager>().To<GameStateSystem>().ToSingleton().CrossContext();
                // Binding two interfaces to one singleton makes both resolve to the same
                // LanguageSystem instance.
                injectionBinder.Bind<Language.ILanguageSettingsManager>().Bind<Language.ILocalisedStringProvider>().To<Language.LanguageSystem>().ToSingleton().CrossContext();
                injectionBinder.Bind<Player.IPlayerDataProvider>().To<Player.PlayerSystem>().ToSingleton().CrossContext();
                injectionBinder.Bind<Score.IScoreManager>().To<Score.ScoreSystem>().ToSingleton().CrossContext();
            }

            // Scene systems
            injectionBinder.Bind<Actors.IActorPopulationManager>().Bind<Actors.IActorInteraction>().To<Actors.ActorsSystem>().ToSingleton();
            // Built through injection with ConfigurationData, IGameStateManager, IRoutineRunner
            // and IScoreManager, so each of these must resolve here or through a cross-context
            // binding. Its constructor starts the timed initialisation state.
            injectionBinder.Bind<IGameplayStateProvider>().To<GameplayStateSystem>().ToSingleton();
            injectionBinder.Bind<Timer.IGameplayTimer>().To<Timer.GameplayTimer>().ToSingleton();
            injectionBinder.Bind<Inspection.IInspectionResolver>().To<Inspection.InspectionSystem>().ToSingleton();
            injectionBinder.Bind<Safety.ISafetyLevelProvider>().Bind<Safety.ISafetyFocusProvider>().To<Safety.SafetySystem>().ToSingleton();

            // Mediations
            mediationBinder.Bind<UI.CongratsPanel>().To<UI.CongratsPanelMediator>();
            mediationBinder.Bind<Camera.GameplayCamera>().To<Camera.GameplayCameraMediator>();
            mediationBinder.Bind<Inspection.GameCharacter>().To<Inspection.GameCharacterMediator>();
            mediationBinder.Bind<Inspection.InspectionInput>().To<Inspection.InspectionInputMediator>();
            mediationBinder.Bind<Inspection.InspectionModeButton>().To<Inspection.InspectionModeButtonMediator>();
            mediationBinder.Bind<Inspection.InspectionOutput>().To<Inspection.InspectionOutputMediator>();
            mediationBinder.Bind<Landmarks.LandmarkPin>().To<Landmarks.LandmarkPinMediator>();
            mediationBinder.Bind<UI.LevelNameView>().To<UI.LevelNameViewMediator>();
            mediationBinder.Bind<Language.LocalisedText>().To<Language.LocalisedTextMediator>();
            mediationBinder.Bind<Audio.MusicControlView>().To<Audio.MusicControlViewMediator>();
            mediationBinder.Bind<UI.PauseMenu>().To<UI.PauseMenuMediator>();
            mediationBinder.Bind<Traffic.PedestrianNavigator>().To<Traffic.PedestrianNavigatorMediator>();
            mediationBinder.Bind<Traffic.SignalIntersection>().To<Traffic.SignalIntersectionMediator>();
            mediationBinder.Bind<Actors.PedestrianSpawner>().To<Actors.PedestrianSpawnerMediator>();
            mediationBinder.Bind<Safety.SafetyFocusView>().To<Safety.SafetyFocusViewMediator>();
            mediationBinder.Bind<Safety.SafetyLevelView>().To<Safety.SafetyLevelViewMediator>();
            mediationBinder.Bind<Score.ScoreView>().To<Score.ScoreMediator>();
            mediationBinder.Bind<Audio.SoundControlView>().To<Audio.SoundControlViewMediator>();
            mediationBinder.Bind<Timer.TimerView>().To<Timer.TimerViewMediator>();
            mediationBinder.Bind<Tutorial.TutorialView>().To<Tutorial.TutorialViewMediator>();
            mediationBinder.Bind<Traffic.VehicleNavigator>().To<Traffic.VehicleNavigatorMediator>();
            mediationBinder.Bind<Actors.VehicleSpawner>().To<Actors.VehicleSpawnerMediator>();

            // InSequence runs the bound commands in order, and Once removes the binding after the
            // signal first fires.
            commandBinder.Bind<StartContextSignal>().InSequence().To<StartGameplayContextCommand>().Once();  // At beginning of game start up
        }
    }

    public class StartGameplayContextCommand : strange.extensions.command.impl.Command
    {
        public override void Execute()
        {
        }
    }
}
