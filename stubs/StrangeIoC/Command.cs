// Stand-in for the IoC framework's signal commands (library not available): a dispatch creates, injects and runs a command.
using System;
using strange.extensions.command.api;
using strange.extensions.injector.impl;
using strange.extensions.signal.impl;

namespace strange.extensions.command.api
{
	public interface ICommandBinding
	{
		ICommandBinding To<T>();
		ICommandBinding Once();
	}

	public interface ICommandBinder
	{
		ICommandBinding Bind<T>();
	}
}

namespace strange.extensions.command.impl
{
	public class Command
	{
		public virtual void Execute()
		{
		}
	}

	public class CommandBinding : ICommandBinding
	{
		private InjectionBinder injector;
		private BaseSignal signal;
		private Type command;
		private bool once;

		internal CommandBinding(InjectionBinder injector, BaseSignal signal)
		{
			this.injector = injector;
			this.signal = signal;
		}

		public ICommandBinding To<T>()
		{
			if (command == null)
			{
				signal.commands += Run;
			}
			command = typeof(T);
			return this;
		}

		/// <summary>The command runs on the next dispatch only.</summary>
		public ICommandBinding Once()
		{
			once = true;
			return this;
		}

		private void Run()
		{
			if (once)
			{
				signal.commands -= Run;
			}
			Command instance = (Command)Activator.CreateInstance(command, true);
			injector.Inject(instance);
			instance.Execute();
		}
	}

	public class CommandBinder : ICommandBinder
	{
		private InjectionBinder injector;

		public CommandBinder(InjectionBinder injector)
		{
			this.injector = injector;
		}

		/// <summary>
		/// Binds the signal in the injector as a singleton when it is not bound yet, and listens to
		/// that instance.
		/// </summary>
		public ICommandBinding Bind<T>()
		{
			if (injector.GetBinding<T>() == null)
			{
				injector.Bind<T>().ToSingleton();
			}
			return new CommandBinding(injector, (BaseSignal)injector.GetInstance(typeof(T)));
		}
	}
}
