// Stand-in for the IoC framework's mediation (library not available): views register with their context and get a mediator.
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.context.impl;

namespace strange.extensions.mediation.impl
{
	public class MediationBinding
	{
		private MediationBinder binder;
		private Type view;

		internal MediationBinding(MediationBinder binder, Type view)
		{
			this.binder = binder;
			this.view = view;
		}

		public MediationBinding To<T>()
		{
			binder.mediators[view] = typeof(T);
			return this;
		}
	}

	public class MediationBinder
	{
		internal Dictionary<Type, Type> mediators = new Dictionary<Type, Type>();

		public MediationBinding Bind<T>()
		{
			return new MediationBinding(this, typeof(T));
		}

		/// <summary>The mediator bound to exactly this view type, or null.</summary>
		public Type GetMediatorType(Type view)
		{
			Type mediator;
			return mediators.TryGetValue(view, out mediator) ? mediator : null;
		}
	}

	public class Mediator : MonoBehaviour
	{
		public virtual void OnRegister()
		{
		}

		public virtual void OnRemove()
		{
		}
	}

	/// <summary>
	/// Registers with the context of the nearest context view above it (itself included): in
	/// Awake when that context exists, else in Start, so always before the derived Start code.
	/// </summary>
	public class View : MonoBehaviour
	{
		private bool registered;
		private Mediator mediator;

		protected virtual void Awake()
		{
			Register();
		}

		protected virtual void Start()
		{
			if (!registered)
			{
				Register();
			}
		}

		protected virtual void OnDestroy()
		{
			// Compared by reference: the mediator component may already count as destroyed.
			if ((object)mediator != null)
			{
				Mediator removed = mediator;
				mediator = null;
				removed.OnRemove();
			}
		}

		private void Register()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				ContextView found = t.GetComponent<ContextView>();
				Context context = found != null ? found.context as Context : null;
				if (context != null)
				{
					registered = true;
					mediator = context.RegisterView(this);
					return;
				}
			}
		}
	}
}
