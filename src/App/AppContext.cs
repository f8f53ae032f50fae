/*
 * Sets up the app's dependency container at startup and then hands control to the menu scene.
 * mapBindings registers each shared service as a singleton and attaches a mediator to the audio
 * mixer view. It also ties the start signal to StartAppContextCommand, which turns off the current
 * main camera and loads the menu additively.
 */
using CyneRen.Audio;
using CyneRen.Configuration;
using CyneRen.GameState;
using CyneRen.Gifts;
using CyneRen.Integration;
using CyneRen.Integration.GameSparks;
using CyneRen.Language;
using CyneRen.PersistentData;
using CyneRen.Player;
using CyneRen.Score;
using UnityEngine;

namespace CyneRen.App
{
    public class AppContext : strange.extensions.context.impl.SignalContext
    {
        public AppContext(MonoBehaviour view) : base(view) { }

        protected override void mapBindings()
        {
            base.mapBindings();

            // CrossContext shares each singleton with other contexts, so any context created later
            // receives the same instance instead of building its own.
            this.injectionBinder.Bind<strange.extensions.context.api.IRoutineRunner>().To<strange.extensions.context.impl.RoutineRunner>().ToSingleton().CrossContext();
            this.injectionBinder.Bind<IPersistentDataSystem>().To<UnsecurePlayerPrefsPersistentDataSystem>().ToSingleton().CrossContext();
            this.injectionBinder.Bind<ConfigurationData>().ToSingleton().CrossContext();

            this.injectionBinder.Bind<IAudioSettingsManager>().To<AudioSystem>().ToSingleton().CrossContext();
            this.injectionBinder.Bind<IGameStateManager>().To<GameStateSystem>().ToSingleton().CrossContext();
            this.injectionBinder.Bind<IBackEndClient>().To<GameSparksClient>().ToSingleton().CrossContext();
            this.injectionBinder.Bind<IGiftsService>().To<GiftsService>().ToSingleton().CrossContext();
            // Both interfaces are keys of one binding, so settings changes and string lookups
            // resolve to the same LanguageSystem instance.
            this.injectionBinder.Bind<ILanguageSettingsManager>().Bind<ILocalisedStringProvider>().To<LanguageSystem>().ToSingleton().CrossContext();
            this.injectionBinder.Bind<IPlayerDataProvider>().To<PlayerSystem>().ToSingleton().CrossContext();
            this.injectionBinder.Bind<IScoreManager>().To<ScoreSystem>().ToSingleton().CrossContext();

            // Every AudioMixerControl view placed in a scene gets an AudioMixerControlMediator
            // created and injected for it.
            this.mediationBinder.Bind<AudioMixerControl>().To<AudioMixerControlMediator>();
           
            // Once removes this binding after the first dispatch, so the startup command runs a
            // single time.
            this.commandBinder.Bind<strange.extensions.context.impl.StartContextSignal>().InSequence().To<StartAppContextCommand>().Once();
        }
    }

    public class StartAppContextCommand : strange.extensions.command.impl.Command
    {
        [Inject] public strange.extensions.context.api.IRoutineRunner RoutineRunner { get; set; }
        [Inject] public IGameStateManager GameStateManager { get; set; }

        public StartAppContextCommand() { }

        public override void Execute()
        {
            // Camera.main must find a camera tagged MainCamera here, or this line throws; the
            // camera is switched off before the menu scene is added on top of this one.
            Camera.main.gameObject.SetActive(false);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        }
    }
}
