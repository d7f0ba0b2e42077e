// Stand-in for the UI toolkit's NGUITools (toolkit not shipped): child creation, activation, widget depths and a silent sound player.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class NGUITools
{
	private static AudioSource mSound;

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return Attach(parent, Object.Instantiate(prefab));
	}

	private static GameObject Attach(GameObject parent, GameObject go)
	{
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}
		return go;
	}

	// Activating an object whose children are all inactive activates them too, down the tree.
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (!state)
		{
			go.SetActive(false);
			return;
		}
		Activate(go.transform);
	}

	private static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; i++)
		{
			if (t.GetChild(i).gameObject.activeSelf) return;
		}
		for (int i = 0; i < t.childCount; i++)
		{
			Activate(t.GetChild(i));
		}
	}

	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go.activeSelf != state) go.SetActive(state);
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			t.GetChild(i).gameObject.SetActive(state);
		}
	}

	// Numbers the widgets under go from 0, keeping their order by depth (hierarchy order for equal depths).
	public static void NormalizeWidgetDepths(GameObject go)
	{
		List<UIWidget> widgets = go.GetComponentsInChildren<UIWidget>(true).OrderBy(w => w.depth).ToList();
		for (int i = 0; i < widgets.Count; i++)
		{
			widgets[i].depth = i;
		}
	}

	public static AudioSource PlaySound(AudioClip clip)
	{
		return PlaySound(clip, 1f);
	}

	// Nothing is heard: the source only keeps the clip and plays it.
	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		if (clip == null) return null;
		if (mSound == null) mSound = new GameObject("UI Sound").AddComponent<AudioSource>();
		mSound.clip = clip;
		mSound.volume = volume;
		mSound.Play();
		return mSound;
	}
}
