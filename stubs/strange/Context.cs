// Stand-in for the IoC framework (strange.*): contexts, the context view, the start signal and
// the routine runner. Written from its callers in this project; only what they use.
using System.Collections;
using strange.extensions.command.impl;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace strange.extensions.context.api
{
	/// <summary>Runs coroutines for objects that are not behaviours.</summary>
	public interface IRoutineRunner
	{
		Coroutine StartCoroutine(IEnumerator routine);
		void StopCoroutine(Coroutine routine);
		GameObject GameObject { get; }
	}
}

namespace strange.extensions.context.impl
{
	using strange.extensions.context.api;

	/// <summary>
	/// Holds the binders of one scene's context. The first context made (while none is alive) is
	/// <see cref="firstContext"/>; the cross-context bindings belong to it.
	/// </summary>
	public class Context
	{
		public static Context firstContext;

		public readonly InjectionBinder injectionBinder = new InjectionBinder();
		public readonly MediationBinder mediationBinder;
		public readonly CommandBinder commandBinder;

		/// <summary>The behaviour (a ContextView) that made this context.</summary>
		public MonoBehaviour contextView { get; private set; }

		public Context(MonoBehaviour view)
		{
			contextView = view;
			if (firstContext == null)
			{
				firstContext = this;
			}
			mediationBinder = new MediationBinder(injectionBinder);
			commandBinder = new CommandBinder(injectionBinder);
		}

		protected virtual void mapBindings()
		{
		}

		/// <summary>Called by a View when it awakes: adds its mediators, then runs its Init.</summary>
		internal void AddView(View view)
		{
			mediationBinder.Mediate(view);
		}
	}

	/// <summary>A context that maps its bindings, then dispatches StartContextSignal.</summary>
	public class SignalContext : Context
	{
		public SignalContext(MonoBehaviour view) : base(view)
		{
			injectionBinder.Bind<StartContextSignal>().ToSingleton();
			mapBindings();
			injectionBinder.GetInstance<StartContextSignal>().Dispatch();
		}
	}

	public class StartContextSignal : Signal
	{
	}

	/// <summary>
	/// The behaviour at the root of a scene that makes its context (subclasses assign
	/// <see cref="context"/> in their Awake). When the first context's view is destroyed, there is
	/// no first context any more and the cross-context bindings are dropped.
	/// </summary>
	public class ContextView : MonoBehaviour
	{
		public Context context;

		protected virtual void OnDestroy()
		{
			if (Context.firstContext != null && (Context.firstContext == context || Context.firstContext.contextView == this))
			{
				Context.firstContext = null;
				InjectionBinder.DropCrossContextBindings();
			}
		}
	}

	/// <summary>Runs coroutines on a GameObject named "RoutineRunner" made in the active scene.</summary>
	public class RoutineRunner : IRoutineRunner
	{
		private readonly RoutineRunnerBehaviour runner;

		public RoutineRunner()
		{
			runner = new GameObject("RoutineRunner").AddComponent<RoutineRunnerBehaviour>();
		}

		public GameObject GameObject
		{
			get { return runner.gameObject; }
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return runner.StartCoroutine(routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			runner.StopCoroutine(routine);
		}
	}

	public class RoutineRunnerBehaviour : MonoBehaviour
	{
	}
}
