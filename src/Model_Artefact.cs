using UnityEngine;

namespace MiroLor.Blitz
{
    /// <summary>
    /// An artefact of four pieces bought one at a time; each piece adds the artefact's skill points
    /// once more.
    /// </summary>
    public class Model_Artefact
    {
        public enum Prefs
        {
            LevelNum,
        }

        private string _name;
        private int[] _costCoins;
        private int[] _costStars;
        private int[] _skills;

        public PrefsFieldInt currLevelNum;

        /// <summary>
        /// FromJSON runs first, because the prefs key embeds the name.
        /// </summary>
        public Model_Artefact(JSONObject jo)
        {
            FromJSON(jo);

            this.currLevelNum = new PrefsFieldInt(Model_Artefact.Prefs.LevelNum.ToPrefsKey() + "." + this._name, 0);
        }

        /// <summary>
        /// CostCoins and CostStars hold the price of each piece in order; Skills holds the points one
        /// piece adds to each Model_Player.Skills value, by position.
        /// </summary>
        public void FromJSON(JSONObject jo)
        {
            this._name = jo["Name"].str;
            this._costCoins = ToInts(jo["CostCoins"]);
            this._costStars = ToInts(jo["CostStars"]);
            this._skills = ToInts(jo["Skills"]);
        }

        private static int[] ToInts(JSONObject jo)
        {
            int[] result = new int[jo.list.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (int)jo[i].f;
            }
            return result;
        }

        public string name { get { return this._name; } }
        /// <summary>
        /// The statistics counter of this artefact's purchases, e.g. PlayerBoughtArtifacts_Ring.
        /// </summary>
        public Model_Stats.Counters counter { get { return ShadowTools.ToEnum("PlayerBoughtArtifacts_" + this._name, Model_Stats.Counters.PlayerBoughtArtifacts_All); } }
        public string spriteName { get { return "FBBZArtefacts_" + this._name; } }
        public string keyHeader { get { return "ArtefactHeader_" + this._name; } }
        public string keyDescription { get { return "ArtefactDescription_" + this._name; } }
        public string stringHeader { get { return Localization.Get(this.keyHeader); } }
        public string stringDescription { get { return Localization.Get(this.keyDescription); } }

        /// <summary>
        /// One level per piece: with four prices, level 4 is the last.
        /// </summary>
        public bool isMaxLevel { get { return this.currLevelNum.value >= this._costCoins.Length; } }
        /// <summary>
        /// The price of the next piece; zero once every piece is bought.
        /// </summary>
        public int currCostCoins { get { return this.isMaxLevel ? 0 : this._costCoins[this.currLevelNum.value]; } }
        public int currCostStars { get { return this.isMaxLevel ? 0 : this._costStars[this.currLevelNum.value]; } }
        public string currCostCoinsString { get { return this.currCostCoins.ToString(); } }
        public string currCostStarsString { get { return this.currCostStars.ToString(); } }

        /// <summary>
        /// Points of the pieces bought so far: level 3 with 2 points per piece gives 6.
        /// </summary>
        public int GetSkillPoints(Model_Player.Skills skill)
        {
            return this.currLevelNum.value * this._skills[(int)skill];
        }
    }
}
