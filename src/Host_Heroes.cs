using System.Collections.Generic;
using UnityEngine;

namespace MiroLor.Blitz
{
    /// <summary>
    /// The heroes of Heroes.json. The current hero is kept in PlayerPrefs by its index and starts as
    /// the first hero of the file.
    /// </summary>
    public class Host_Heroes
    {
        public enum Prefs
        {
            CurrentHero,
        }

        public List<Model_Hero> collection = new List<Model_Hero>();

        private PrefsFieldInt _currentHero = new PrefsFieldInt(Host_Heroes.Prefs.CurrentHero.ToPrefsKey(), 0);

        public Host_Heroes()
        {
            JSONObject jo = new JSONObject(Resources.Load<TextAsset>("Heroes").text);

            foreach (JSONObject item in jo.list)
            {
                this.collection.Add(new Model_Hero(item));
            }
        }

        public Model_Hero currentHero
        {
            get { return this.collection[this._currentHero.value]; }
            set { this._currentHero.value = this.collection.IndexOf(value); }
        }
    }
}
