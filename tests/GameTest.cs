/*
 * The tests' common start: a fresh engine (no scene, no context, prefs in a temporary folder,
 * Random seeded) and the host's scenes registered; helpers that reach the program as its host
 * does: load a scene, run frames, click by name, get a service from a context.
 */
using System;
using System.IO;
using CyneRen.Example;
using DG.Tweening;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyneRen.Tests
{
    public abstract class GameTest : IDisposable
    {
        private readonly string dataPath = Path.Combine(Path.GetTempPath(), "cyneren-tests-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("CYNEREN_DATA_PATH", dataPath);
            ResetEngine();
            UnityEngine.Random.InitState(1);
        }

        /// <summary>
        /// No scene, no context, no tween; the host's scenes registered. Saved data stays.
        /// </summary>
        protected static void ResetEngine()
        {
            Engine.Reset();
            DOTween.KillAll();
            Scenes.Register();
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        protected static void Load(string scene)
        {
            SceneManager.LoadScene(scene);
            Engine.Step();
        }

        /// <summary>
        /// A service as the given context (the level's by default, else the first) binds it.
        /// </summary>
        protected static T Get<T>()
        {
            ContextView view = UnityEngine.Object.FindObjectOfType<CyneRen.Gameplay.GameplayContextView>();
            return (view != null ? view.context : Context.firstContext).injectionBinder.GetInstance<T>();
        }

        protected static GameObject Find(string nameOrId)
        {
            return Program.Find(nameOrId);
        }

        protected static void Click(string nameOrId)
        {
            GameObject target = Find(nameOrId);
            Assert.True(target != null, "no active object " + nameOrId);
            Engine.Click(target);
        }

        protected static T FindView<T>() where T : Component
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>
        /// What the action prints on standard output.
        /// </summary>
        protected static string Printed(Action action)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>
        /// Runs frames until the condition holds, failing after the given game time.
        /// </summary>
        protected static void RunUntil(Func<bool> condition, float seconds = 120)
        {
            for (int frame = 0; frame < seconds / Engine.DeltaTime; frame++)
            {
                if (condition())
                {
                    return;
                }
                Engine.Step();
            }
            Assert.True(condition(), "condition not met within " + seconds + " s");
        }
    }
}
