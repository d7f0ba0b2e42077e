// Stand-in for the IoC framework's context (library not available): binders, bindings map, context view.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;

namespace strange.extensions.context.api
{
	public enum ContextKeys
	{
		CONTEXT_VIEW,
	}

	public interface IContext
	{
		void Launch();
	}
}

namespace strange.extensions.context.impl
{
	/// <summary>A behaviour holding the context its views register with.</summary>
	public class ContextView : MonoBehaviour
	{
		public IContext context { get; set; }

		protected virtual void OnDestroy()
		{
			context = null;
		}
	}

	public class Context : IContext
	{
		private static Dictionary<Assembly, List<Type>> implementers = new Dictionary<Assembly, List<Type>>();

		protected MonoBehaviour contextView;
		private InjectionBinder injector;

		public IInjectionBinder injectionBinder { get { return injector; } }
		public MediationBinder mediationBinder { get; private set; }
		public ICommandBinder commandBinder { get; private set; }

		/// <summary>
		/// Makes the binders, binds the binder itself and the context view's GameObject (named
		/// CONTEXT_VIEW), maps the bindings, then binds the [Implements] classes whose interface is
		/// still unbound. Launching is left to the caller.
		/// </summary>
		public Context(MonoBehaviour view)
		{
			contextView = view;
			injector = new InjectionBinder();
			mediationBinder = new MediationBinder();
			commandBinder = new CommandBinder(injector);
			injector.Bind<IInjectionBinder>().ToValue(injector);
			injector.Bind<GameObject>().ToValue(view.gameObject).ToName(ContextKeys.CONTEXT_VIEW);
			ContextView holder = view as ContextView;
			if (holder != null)
			{
				holder.context = this;
			}
			// StrangeIoC's Context, with its default startup flags, runs mapBindings and then
			// Launch by itself, but this stub never calls Launch, so the caller must.
			mapBindings();
			BindImplementers();
		}

		protected virtual void mapBindings()
		{
		}

		public virtual void Launch()
		{
		}

		/// <summary>Injects the view, then adds, injects and registers its bound mediator.</summary>
		internal Mediator RegisterView(View view)
		{
			injector.Inject(view);
			Type type = mediationBinder.GetMediatorType(view.GetType());
			if (type == null)
			{
				return null;
			}
			Mediator mediator = (Mediator)view.gameObject.AddComponent(type);
			injector.Inject(mediator, view);
			mediator.OnRegister();
			return mediator;
		}

		private void BindImplementers()
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (Type type in GetImplementers(assembly))
				{
					Implements attr = type.GetCustomAttribute<Implements>();
					if (injector.GetBinding(attr.type, null) == null)
					{
						InjectionBinding binding = injector.Bind(attr.type);
						binding.concrete = type;
						binding.ToSingleton();
						if (attr.scope == InjectionBindingScope.CROSS_CONTEXT)
						{
							binding.CrossContext();
						}
					}
				}
			}
		}

		private static List<Type> GetImplementers(Assembly assembly)
		{
			List<Type> found;
			lock (implementers)
			{
				if (implementers.TryGetValue(assembly, out found))
				{
					return found;
				}
			}
			found = new List<Type>();
			string name = assembly.GetName().Name;
			if (!assembly.IsDynamic && !name.StartsWith("System") && !name.StartsWith("Microsoft") && name != "mscorlib" && name != "netstandard")
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type type in types)
				{
					if (type != null && type.IsDefined(typeof(Implements), false))
					{
						found.Add(type);
					}
				}
			}
			lock (implementers)
			{
				implementers[assembly] = found;
			}
			return found;
		}
	}
}
