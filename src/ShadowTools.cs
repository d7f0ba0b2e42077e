using UnityEngine;

namespace MiroLor.Blitz
{
    public static class ShadowTools
    {
        /// <summary>
        /// The component T of the first descendant with that name, searched depth-first, inactive
        /// ones included; null when there is none.
        /// </summary>
        public static T Find<T>(GameObject go, string name) where T : Component
        {
            GameObject child = GetChildByName(go, name);
            return child ? child.GetComponent<T>() : null;
        }

        public static GameObject GetChildByName(GameObject go, string name)
        {
            if (!go) return null;

            foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
            {
                if (child.gameObject != go && child.name == name)
                {
                    return child.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Follows direct children named by the dot-separated path: "RootSFX.SFX_FarLeft".
        /// </summary>
        public static GameObject GetChildByPath(GameObject go, string path)
        {
            Transform current = go.transform;
            foreach (string name in path.Split('.'))
            {
                current = current ? current.Find(name) : null;
            }
            return current ? current.gameObject : null;
        }

        public static void DestroyAllChildren(GameObject go)
        {
            if (!go) return;

            for (int i = go.transform.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(go.transform.GetChild(i).gameObject);
            }
        }

        public static T ToEnum<T>(string text, T fallback) where T : struct
        {
            T result;
            return System.Enum.TryParse<T>(text, out result) ? result : fallback;
        }

        /// <summary>
        /// The pan places the sound left (negative) or right (positive) of the listener.
        /// </summary>
        public static void PlayAudioClip(AudioClip clip, float volume, float pan)
        {
            if (clip)
            {
                AudioSource.PlayClipAtPoint(clip, new Vector3(pan, 0f, 0f), volume);
            }
        }

        /// <summary>
        /// Holds a moving value at least limit in size, keeping its sign; zero stays zero. The slot
        /// reels slow down towards zero but never below limit.
        /// </summary>
        public static float GetLimitedValueIfLess(float value, float limit)
        {
            if (value != 0f && Mathf.Abs(value) < limit)
            {
                return Mathf.Sign(value) * limit;
            }
            return value;
        }

        /// <summary>
        /// Holds a value at most limit in size, keeping its sign.
        /// </summary>
        public static float GetLimitedValueIfGreater(float value, float limit)
        {
            if (Mathf.Abs(value) > limit)
            {
                return Mathf.Sign(value) * limit;
            }
            return value;
        }
    }
}
