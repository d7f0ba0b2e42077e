using UnityEngine;

namespace MiroLor.Blitz
{
    public static class Util_PlayerPrefs
    {
        /// <summary>
        /// Every PrefsField reads its default again afterwards.
        /// </summary>
        public static void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
