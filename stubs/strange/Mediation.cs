// Stand-in for the IoC framework (strange.*): views, mediators and the mediation binder.
// Written from its callers in this project; only what they use.
using System;
using System.Collections.Generic;
using strange.extensions.context.impl;
using strange.extensions.injector.impl;
using UnityEngine;

namespace strange.extensions.mediation.api
{
	/// <summary>The view side of mediation: initialised once its context has registered it.</summary>
	public interface IView
	{
		void Init();
	}

	/// <summary>The mediator side of mediation: handed the view it serves.</summary>
	public interface IMediator
	{
		void SetView(IView view);
	}
}

namespace strange.extensions.mediation.impl
{
	using strange.extensions.mediation.api;

	/// <summary>
	/// A behaviour that, when it awakes, registers with its context: the context of the nearest
	/// ContextView on its object or its parents, else the first context. The context adds the
	/// mediators bound to the view's type, then the view's Init runs. With no context found, nothing
	/// happens.
	/// </summary>
	public class View : MonoBehaviour, IView
	{
		protected virtual void Awake()
		{
			Context context = FindContext();
			if (context != null)
			{
				context.AddView(this);
			}
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual void Init()
		{
		}

		private Context FindContext()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				ContextView contextView = t.GetComponent<ContextView>();
				if (contextView != null && contextView.context != null)
				{
					return contextView.context;
				}
			}
			return Context.firstContext;
		}
	}

	/// <summary>A mediator for views of type T: handed its view, it updates it every frame.</summary>
	public class ViewMediator<T> : MonoBehaviour, IMediator where T : View
	{
		public T View { get; private set; }

		void IMediator.SetView(IView view)
		{
			View = (T)view;
		}

		protected virtual void Start()
		{
		}

		protected virtual void UpdateView()
		{
		}

		private void Update()
		{
			UpdateView();
		}
	}

	/// <summary>Binds a view type (exact type) to the mediator types added for it.</summary>
	public class MediationBinder
	{
		private readonly InjectionBinder injectionBinder;
		private readonly Dictionary<Type, List<Type>> mediators = new Dictionary<Type, List<Type>>();

		internal MediationBinder(InjectionBinder injectionBinder)
		{
			this.injectionBinder = injectionBinder;
		}

		public MediationBinding Bind<V>() where V : View
		{
			List<Type> list;
			if (!mediators.TryGetValue(typeof(V), out list))
			{
				list = new List<Type>();
				mediators[typeof(V)] = list;
			}
			return new MediationBinding(list);
		}

		/// <summary>Injects the view, adds and injects its mediators, hands them the view, then calls Init.</summary>
		internal void Mediate(View view)
		{
			injectionBinder.Inject(view);
			List<Type> list;
			if (mediators.TryGetValue(view.GetType(), out list))
			{
				foreach (Type mediatorType in list)
				{
					Component mediator = view.gameObject.AddComponent(mediatorType);
					injectionBinder.Inject(mediator);
					((IMediator)mediator).SetView(view);
				}
			}
			view.Init();
		}
	}

	public class MediationBinding
	{
		private readonly List<Type> mediators;

		internal MediationBinding(List<Type> mediators)
		{
			this.mediators = mediators;
		}

		public MediationBinding To<M>() where M : MonoBehaviour, IMediator
		{
			mediators.Add(typeof(M));
			return this;
		}
	}
}
