// Stand-in for the IoC framework (strange.*): signals, commands and the command binder.
// Written from its callers in this project; only what they use.
using System;
using System.Collections.Generic;
using strange.extensions.injector.impl;
using strange.extensions.signal.impl;

namespace strange.extensions.signal.impl
{
	/// <summary>A signal without arguments: Dispatch calls every listener in the order added.</summary>
	public class Signal
	{
		private readonly List<Action> listeners = new List<Action>();

		public void AddListener(Action listener)
		{
			listeners.Add(listener);
		}

		public void RemoveListener(Action listener)
		{
			listeners.Remove(listener);
		}

		public void Dispatch()
		{
			foreach (Action listener in listeners.ToArray())
			{
				listener();
			}
		}
	}

	/// <summary>A signal with one argument.</summary>
	public class Signal<T>
	{
		private readonly List<Action<T>> listeners = new List<Action<T>>();

		public void AddListener(Action<T> listener)
		{
			listeners.Add(listener);
		}

		public void RemoveListener(Action<T> listener)
		{
			listeners.Remove(listener);
		}

		public void Dispatch(T value)
		{
			foreach (Action<T> listener in listeners.ToArray())
			{
				listener(value);
			}
		}
	}
}

namespace strange.extensions.command.api
{
	/// <summary>Why a command failed (carried by CommandException).</summary>
	public enum CommandExceptionType
	{
		NO_COMMAND,
		BAD_CONSTRUCTOR,
		EXECUTION_FAILED
	}
}

namespace strange.extensions.command.impl
{
	/// <summary>A unit of work run when the signal it is bound to is dispatched.</summary>
	public abstract class Command
	{
		public abstract void Execute();
	}

	/// <summary>Binds signal types to the commands their dispatch runs.</summary>
	public class CommandBinder
	{
		private readonly InjectionBinder injectionBinder;

		internal CommandBinder(InjectionBinder injectionBinder)
		{
			this.injectionBinder = injectionBinder;
		}

		/// <summary>Binds signal S (a singleton of this context, bound here if not yet) to commands.</summary>
		public CommandBinding Bind<S>() where S : Signal
		{
			if (!injectionBinder.HasBinding(typeof(S)))
			{
				injectionBinder.Bind<S>().ToSingleton();
			}
			return new CommandBinding(injectionBinder, injectionBinder.GetInstance<S>());
		}
	}

	/// <summary>
	/// The commands of one signal: on each dispatch each is made, injected and executed in order.
	/// Once() drops the binding after its first run.
	/// </summary>
	public class CommandBinding
	{
		private readonly InjectionBinder injectionBinder;
		private readonly Signal signal;
		private readonly List<Type> commands = new List<Type>();
		private bool once;

		internal CommandBinding(InjectionBinder injectionBinder, Signal signal)
		{
			this.injectionBinder = injectionBinder;
			this.signal = signal;
			signal.AddListener(Run);
		}

		public CommandBinding InSequence()
		{
			return this;
		}

		public CommandBinding To<C>() where C : Command
		{
			commands.Add(typeof(C));
			return this;
		}

		public CommandBinding Once()
		{
			once = true;
			return this;
		}

		private void Run()
		{
			if (once)
			{
				signal.RemoveListener(Run);
			}
			foreach (Type type in commands)
			{
				Command command = (Command)injectionBinder.Make(type);
				injectionBinder.Inject(command);
				command.Execute();
			}
		}
	}
}
