// Stand-in for UnityEngine's audio, particles, meshes, animator, camera and GUI (engine not rebuilt): they keep what the code sets and draw or sound nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool ignoreListenerVolume;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop here; in Unity it turns false when a non-looping clip
		/// ends. The delays below are ignored too.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Play(ulong delay) { isPlaying = true; }
		public void PlayDelayed(float delay) { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		// Nothing is heard: the clip at a point is only accepted.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public float startSpeed = 5f;
		public bool isPlaying { get; private set; }
		public int particleCount { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// particleCount only grows here; in Unity particles expire and the count falls.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
	}

	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		Color32[] _colors32 = new Color32[0];
		int[] _triangles = new int[0];

		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
		public Color32[] colors32 { get { return (Color32[])_colors32.Clone(); } set { _colors32 = (Color32[])value.Clone(); } }
		public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = (int[])value.Clone(); } }
		public int vertexCount { get { return _vertices.Length; } }

		public void Clear()
		{
			_vertices = new Vector3[0];
			_uv = new Vector2[0];
			_colors32 = new Color32[0];
			_triangles = new int[0];
		}

		// Nothing is drawn, so a dynamic mesh is no different.
		public void MarkDynamic() { }

		// Bounds are not kept: nothing is drawn.
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime;
		public float length { get { return 1f; } }

		public bool IsName(string stateName) { return name == stateName || (name != null && stateName.EndsWith("." + name)); }
	}

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	// Each state lasts one second; the host attaches the state machine behaviours.
	public class Animator : Behaviour
	{
		public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		AnimatorStateInfo state;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public void Play(string stateName)
		{
			state = new AnimatorStateInfo { name = stateName, normalizedTime = 0f };
			// OnStateEnter runs inside Play here; in Unity it comes on the animator's next update.
			foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateEnter(this, state, 0);
		}

		public void SetFloat(string name, float value) { floats[name] = value; }

		public float GetFloat(string name)
		{
			float value;
			return floats.TryGetValue(name, out value) ? value : 0f;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return state; }

		internal void Advance(float deltaTime)
		{
			state.normalizedTime += deltaTime / state.length;
			foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateUpdate(this, state, 0);
		}
	}

	// Screen and world points map one to one.
	public class Camera : Behaviour
	{
		internal static Camera fallback;
		public int pixelHeight = 768;

		public static Camera main
		{
			get
			{
				// Any enabled live camera qualifies here, and one is created when none exists;
				// Unity requires the MainCamera tag and returns null without one.
				foreach (Behaviour b in Engine.behaviours)
					if (b is Camera c && !c.destroyed && c.enabled && c.gameObject.live) return c;
				if (fallback == null) fallback = new GameObject("Main Camera", true).AddComponent<Camera>();
				return fallback;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;

		// Nothing is drawn.
		public static void Label(Rect position, string text) { }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; internal set; } = "";
	}
}
