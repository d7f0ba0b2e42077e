// Stand-in for the IoC framework's injector (library not available): bindings by type and name, property injection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace strange.extensions.injector.api
{
	public enum InjectionBindingScope
	{
		CROSS_CONTEXT,
	}

	public interface IInjectionBinding
	{
		IInjectionBinding To<T>();
		IInjectionBinding ToValue(object value);
		IInjectionBinding ToSingleton();
		IInjectionBinding ToName(object name);
	}

	public interface IInjectionBinder
	{
		IInjectionBinding Bind<T>();
		IInjectionBinding GetBinding<T>();
		void Unbind<T>();
		T GetInstance<T>();
		object Inject(object target);
	}
}

namespace strange.extensions.injector.impl
{
	using strange.extensions.injector.api;

	public class InjectionException : Exception
	{
		public InjectionException(string message) : base(message)
		{
		}
	}

	public class InjectionBinding : IInjectionBinding
	{
		private InjectionBinder binder;
		internal Type key;
		internal object name;
		internal Type concrete;
		internal object value;
		internal bool singleton;

		internal InjectionBinding(InjectionBinder binder, Type key)
		{
			this.binder = binder;
			this.key = key;
			this.concrete = key;
		}

		public IInjectionBinding To<T>()
		{
			concrete = typeof(T);
			return this;
		}

		public IInjectionBinding ToValue(object value)
		{
			this.value = value;
			return this;
		}

		public IInjectionBinding ToSingleton()
		{
			singleton = true;
			return this;
		}

		// Only one context lives at a time here, so the scope changes nothing.
		public IInjectionBinding CrossContext()
		{
			return this;
		}

		public IInjectionBinding ToName(object name)
		{
			binder.Rename(this, name);
			return this;
		}
	}

	public class InjectionBinder : IInjectionBinder
	{
		private Dictionary<(Type, object), InjectionBinding> bindings = new Dictionary<(Type, object), InjectionBinding>();
		private Dictionary<Type, (PropertyInfo[], MethodInfo[])> members = new Dictionary<Type, (PropertyInfo[], MethodInfo[])>();

		public IInjectionBinding Bind<T>()
		{
			return Bind(typeof(T));
		}

		/// <summary>A new binding of the same type and name replaces the old one.</summary>
		public InjectionBinding Bind(Type type)
		{
			InjectionBinding binding = new InjectionBinding(this, type);
			bindings[(type, null)] = binding;
			return binding;
		}

		internal void Rename(InjectionBinding binding, object name)
		{
			InjectionBinding old;
			if (bindings.TryGetValue((binding.key, binding.name), out old) && old == binding)
			{
				bindings.Remove((binding.key, binding.name));
			}
			binding.name = name;
			bindings[(binding.key, name)] = binding;
		}

		public IInjectionBinding GetBinding<T>()
		{
			return GetBinding(typeof(T), null);
		}

		public InjectionBinding GetBinding(Type type, object name)
		{
			InjectionBinding binding;
			return bindings.TryGetValue((type, name), out binding) ? binding : null;
		}

		public void Unbind<T>()
		{
			bindings.Remove((typeof(T), null));
		}

		public T GetInstance<T>()
		{
			return (T)GetInstance(typeof(T), null);
		}

		public object GetInstance(Type type)
		{
			return GetInstance(type, null);
		}

		/// <summary>
		/// A value is answered as is; a singleton is created and injected once; anything else is
		/// created and injected on each call.
		/// </summary>
		public object GetInstance(Type type, object name)
		{
			InjectionBinding binding = GetBinding(type, name);
			if (binding == null)
			{
				throw new InjectionException("No binding for " + type.FullName + (name == null ? "" : " named " + name));
			}
			if (binding.value != null)
			{
				return binding.value;
			}
			object instance = Activator.CreateInstance(binding.concrete, true);
			if (binding.singleton)
			{
				// Stored before injecting, so two singletons may inject each other.
				binding.value = instance;
			}
			Inject(instance);
			return instance;
		}

		public object Inject(object target)
		{
			return Inject(target, null);
		}

		/// <summary>
		/// Fills every [Inject] property (public or not, base types too), then runs the
		/// [PostConstruct] methods. An unnamed property that can hold <paramref name="extra"/>
		/// receives it (a mediator gets its view this way).
		/// </summary>
		public object Inject(object target, object extra)
		{
			(PropertyInfo[] props, MethodInfo[] methods) = GetMembers(target.GetType());
			foreach (PropertyInfo prop in props)
			{
				Inject attr = prop.GetCustomAttribute<Inject>();
				object value;
				if (extra != null && attr.name == null && prop.PropertyType.IsInstanceOfType(extra))
				{
					value = extra;
				}
				else
				{
					try
					{
						value = GetInstance(prop.PropertyType, attr.name);
					}
					catch (InjectionException e)
					{
						throw new InjectionException(e.Message + " (injecting " + target.GetType().FullName + "." + prop.Name + ")");
					}
				}
				prop.SetValue(target, value);
			}
			foreach (MethodInfo method in methods)
			{
				method.Invoke(target, null);
			}
			return target;
		}

		private (PropertyInfo[], MethodInfo[]) GetMembers(Type type)
		{
			(PropertyInfo[], MethodInfo[]) found;
			if (members.TryGetValue(type, out found))
			{
				return found;
			}
			List<PropertyInfo> props = new List<PropertyInfo>();
			List<MethodInfo> methods = new List<MethodInfo>();
			HashSet<MethodInfo> seen = new HashSet<MethodInfo>();
			BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (PropertyInfo prop in t.GetProperties(flags))
				{
					if (prop.CanWrite && prop.IsDefined(typeof(Inject), false))
					{
						props.Add(prop);
					}
				}
				List<MethodInfo> own = new List<MethodInfo>();
				foreach (MethodInfo method in t.GetMethods(flags))
				{
					// An override and the method it overrides run once.
					if (method.IsDefined(typeof(PostConstruct), true) && seen.Add(method.GetBaseDefinition()))
					{
						own.Add(method);
					}
				}
				methods.InsertRange(0, own);
			}
			found = (props.ToArray(), methods.ToArray());
			members[type] = found;
			return found;
		}
	}
}
