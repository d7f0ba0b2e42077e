// Stand-in for the IoC framework's signals (library not available): typed events with Dispatch.
using System;

namespace strange.extensions.signal.impl
{
	/// <summary>Common base: bound commands hear every dispatch after the listeners.</summary>
	public class BaseSignal
	{
		internal Action commands;

		protected void DispatchCommands()
		{
			if (commands != null)
			{
				commands();
			}
		}
	}

	public class Signal : BaseSignal
	{
		public event Action Listener;

		public void Dispatch()
		{
			if (Listener != null)
			{
				Listener();
			}
			DispatchCommands();
		}
	}

	public class Signal<T> : BaseSignal
	{
		public event Action<T> Listener;

		public void Dispatch(T a)
		{
			if (Listener != null)
			{
				Listener(a);
			}
			DispatchCommands();
		}
	}

	public class Signal<T, U> : BaseSignal
	{
		public event Action<T, U> Listener;

		public void Dispatch(T a, U b)
		{
			if (Listener != null)
			{
				Listener(a, b);
			}
			DispatchCommands();
		}
	}
}
