// Stand-in for the IoC framework's attributes (library not available): [Inject], [PostConstruct], [Implements].
using System;
using strange.extensions.injector.api;

/// <summary>Marks a property the injector fills, by type and optional name.</summary>
[AttributeUsage(AttributeTargets.Property)]
public class Inject : Attribute
{
	public object name;

	public Inject()
	{
	}

	public Inject(object name)
	{
		this.name = name;
	}
}

/// <summary>Marks a method the injector runs after the properties are filled.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PostConstruct : Attribute
{
}

/// <summary>Marks a class the context binds to its interface as a singleton.</summary>
[AttributeUsage(AttributeTargets.Class)]
public class Implements : Attribute
{
	public Type type;
	public InjectionBindingScope scope;

	public Implements(Type type, InjectionBindingScope scope)
	{
		this.type = type;
		this.scope = scope;
	}
}
