/*
 * Holds one mission's settings read from a JSON object and derives the names, localization keys
 * and reward text that the UI shows. The constructor parses the JSON first and only then creates
 * the four PrefsFieldInt progress fields, because their keys end in the three-digit name built
 * from the parsed number. Reward and Target are plain holders that FromJSON fills from positional
 * arrays. The getters only read the parsed fields.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace MiroLor.Blitz
{
    public class Model_Mission
    {
        public enum Prefs
        {
            Completed,
            Saved,
            BestTime,
            LastTime,
        }

        public enum Difficulty
        {
            Simple,
            Normal,
            Expert,
            Brutal,
            Unreal,
        }

        public class Reward
        {
            public int coins;
            public int stars;
            public int crystals;
            public int xp;
            public string artefact;
        }

        public class Target
        {
            public int time;
            public string task;
        }

        private int _num;
        /// <summary>
        /// The initial values of _opened and the two skill fields are overwritten by FromJSON,
        /// which the constructor always calls.
        /// </summary>
        private int _opened = 5;
        private string _map;
        private string _texture;
        private int _flipH;
        private int _difficulty;
        private int _energy;
        private float _playerSkill = 1.0f;
        private float _defaultSkill = 1.0f;

        private Reward _reward;
        private Target _target;

        public PrefsFieldInt completed;
        public PrefsFieldInt saved;
        public PrefsFieldInt bestTime;
        public PrefsFieldInt lastTime;

        public Model_Mission(JSONObject jo)
        {
            FromJSON(jo);

            // Each key is the enum's prefs key, a dot and name. For num 7 the completed key ends
            // in ".007", so missions with the same number share stored progress. bestTime and
            // lastTime start at -1, while the two flags start at 0.
            this.completed = new PrefsFieldInt(Model_Mission.Prefs.Completed.ToPrefsKey() + "." + this.name, 0);
            this.saved = new PrefsFieldInt(Model_Mission.Prefs.Saved.ToPrefsKey() + "." + this.name, 0);
            this.bestTime = new PrefsFieldInt(Model_Mission.Prefs.BestTime.ToPrefsKey() + "." + this.name, -1);
            this.lastTime = new PrefsFieldInt(Model_Mission.Prefs.LastTime.ToPrefsKey() + "." + this.name, -1);
        }

        public void FromJSON(JSONObject jo)
        {
            // Numeric values arrive as floats and the cast truncates toward zero, so 12.9 becomes
            // 12. The Name entry is read as a number, not a string.
            this._num = (int)jo["Name"].f;
            this._map = jo["Map"].str;
            this._texture = jo["Texture"].str;
            this._flipH = (int)jo["FlipH"].f;
            this._difficulty = (int)jo["Difficulty"].f;
            this._energy = (int)jo["Energy"].f;
            this._opened = (int)jo["Opened"].f;
            this._playerSkill = jo["PlayerSkill"].f;
            this._defaultSkill = jo["DefaultSkill"].f;
            
            // Target is a two-element array, with the task text at index 0 and the time at index
            // 1.
            this._target = new Target();
            this._target.task = jo["Target"][0].str;
            this._target.time = (int)jo["Target"][1].f;

            // Reward is positional: coins, stars, crystals and xp, then the artefact suffix at
            // index 4.
            this._reward = new Reward();
            this._reward.coins = (int)jo["Reward"][0].f;
            this._reward.stars = (int)jo["Reward"][1].f;
            this._reward.crystals = (int)jo["Reward"][2].f;
            this._reward.xp = (int)jo["Reward"][3].f;
            this._reward.artefact = jo["Reward"][4].str;
        }

        public JSONObject ToJSON()
        {
            JSONObject jo = new JSONObject(JSONObject.Type.OBJECT);

            jo.Bake();

            return jo;
        }

        public int num { get { return this._num; } }
        /// <summary>
        /// Zero-padded to three digits with D3, so 7 gives "007" and 1234 stays "1234".
        /// </summary>
        public string name { get { return this._num.ToString("D3"); } }
        public string mapName { get { return "FBBZLevel_" + this._map; } }
        public string textureName { get { return this._texture; } }
        public string difficultyIconName { get { return "FBBZUI_Icon_Difficulty_" + this._difficulty.ToString(); } }
        public string artefactIconName { get { return "FBBZArtefacts_" + this._reward.artefact; } }
        public float playerSkill { get { return this._playerSkill; } }
        public float defaultSkill { get { return this._defaultSkill; } }
        public Reward reward { get { return this._reward; } }

        public string stringBoobyReward
        {
            get
            {
                string result = string.Empty;

                // Shows a tenth of the coins and xp using integer division. Coins 25 gives +2,
                // while coins 9 gives 0 and the coin line is left out entirely.
                if (this._reward.coins / 10 > 0)
                {
                    result += "[coin][00ff00]+" + (this._reward.coins / 10).ToString() + "[-]" + "\n";
                }
                if (this._reward.xp / 10 > 0)
                {
                    result += "[xp][00ffff]+" + (this._reward.xp / 10).ToString() + "[-]";
                }

                return result;
            }
        }

        public string stringReward
        {
            get
            {
                string result = string.Empty;

                // Stars get a leading space and the only trailing newline. So with coins 100,
                // stars 0 and xp 50, the coin and xp parts join on one line.
                if (this._reward.coins > 0)
                {
                    result += "[coin][00ff00]+" + this._reward.coins.ToString() + "[-]";
                }
                if (this._reward.stars > 0)
                {
                    result += " [star][00ff00]+" + this._reward.stars.ToString() + "[-]" + "\n";
                }
                if (this._reward.xp > 0)
                {
                    result += "[xp][00ffff]+" + this._reward.xp.ToString() + "[-]";
                }

                return result;
            }
        }

        public bool flipH { get { return this._flipH != 0; } }
        public int difficulty { get { return this._difficulty; } }
        public int energy { get { return this._energy; } }
        public int opened { get { return this._opened; } }
        public string keyHeader { get { return "MissionHeader_" + this.name; } }
        public string keyDescription { get { return "MissionDescription_" + this.name; } }
        /// <summary>
        /// The localized Label_Mission text is used as a format string, with name filling {0}.
        /// </summary>
        public string stringHeader { get { return string.Format(Localization.Get("Label_Mission"), this.name); } }
        public string stringDescription { get { return Localization.Get(this.keyDescription); } }
    }
}
