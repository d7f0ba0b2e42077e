// Stand-in for UnityEngine.GameObject and UnityEngine.Component (engine not rebuilt): hierarchy, activation, components, SendMessage, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		Transform _transform;

		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get { return _transform; } }

		public GameObject(string name) : this(name, false)
		{
			Engine.sceneRoots.Add(this);
		}

		// An object built outside the scene: an asset, or a clone still being assembled.
		internal GameObject(string name, bool asset)
		{
			m_Name = name;
			isAsset = asset;
			_transform = new Transform();
			Attach(_transform);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (_transform.parentField == null || _transform.parentField.gameObject.activeInHierarchy); }
		}

		// In the scene, not destroyed and active: the only state in which messages run.
		internal bool live { get { return !destroyed && !isAsset && activeInHierarchy; } }

		internal void Attach(Component c)
		{
			c.gameObjectField = this;
			components.Add(c);
			if (c is Behaviour b) Engine.behaviours.Add(b);
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = live;
			activeSelf = value;
			bool now = live;
			if (!was && now) Engine.Activate(this);
			else if (was && !now) Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (live && Engine.deferAwake == 0) Engine.Wake(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return default(T);
			T found = GetComponent<T>();
			if (found != null) return found;
			foreach (Transform child in _transform.children)
			{
				found = child.gameObject.GetComponentInChildren<T>(includeInactive);
				if (found != null) return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (c is T t) list.Add(t);
			foreach (Transform child in _transform.children) child.gameObject.Collect(list, includeInactive);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		// Calls the named method on every component of this object; an inactive object gets no message.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (destroyed || !activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray())
				if (!c.destroyed && Engine.Send(c, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// A path of names joined with '/' from a scene root; a bare name is looked for anywhere in the scene.
		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject root in Engine.sceneRoots.ToArray())
				{
					GameObject found = FindActive(root, name);
					if (found != null) return found;
				}
				return null;
			}
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject root in Engine.sceneRoots.ToArray())
			{
				if (root.m_Name != parts[0] || !root.activeSelf) continue;
				GameObject found = FindPath(root, parts, 1);
				if (found != null) return found;
			}
			return null;
		}

		static GameObject FindActive(GameObject go, string name)
		{
			if (!go.activeSelf) return null;
			if (go.m_Name == name) return go;
			foreach (Transform child in go._transform.children)
			{
				GameObject found = FindActive(child.gameObject, name);
				if (found != null) return found;
			}
			return null;
		}

		static GameObject FindPath(GameObject go, string[] parts, int index)
		{
			if (index == parts.Length) return go;
			foreach (Transform child in go._transform.children)
			{
				if (child.gameObject.m_Name != parts[index] || !child.gameObject.activeSelf) continue;
				GameObject found = FindPath(child.gameObject, parts, index + 1);
				if (found != null) return found;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject gameObjectField;
		internal bool awoken;

		public GameObject gameObject { get { return gameObjectField; } }
		public Transform transform { get { return gameObjectField.transform; } }

		public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObjectField.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName) { gameObjectField.SendMessage(methodName); }
	}
}
