using UnityEngine;
using strange.extensions.signal.impl;

namespace MiroLor.Blitz
{
    /// <summary>
    /// An award that follows one statistics counter through five levels. Each level has a
    /// threshold and a reward; the reward of a level is credited when the counter reaches it.
    /// </summary>
    public class Model_Award
    {
        public enum Prefs
        {
            LevelNum,
        }

        public class Reward
        {
            public int coins;
            public int stars;
            public int crystals;
        }

        private Model_Stats.Counters _counter;
        private int[] _levels;
        private Reward[] _rewards;
        private int _counterValue;

        /// <summary>
        /// Levels reached, 0 to 5; kept in prefs so a reward is credited only once.
        /// </summary>
        public PrefsFieldInt currLevelNum;

        public Signal changeModel = new Signal();

        public Model_Award(JSONObject jo)
        {
            FromJSON(jo);

            this.currLevelNum = new PrefsFieldInt(Model_Award.Prefs.LevelNum.ToPrefsKey() + "." + this.name, 0);
        }

        /// <summary>
        /// Counter names a Model_Stats counter; Levels holds the five thresholds in rising order;
        /// Rewards holds one [coins, stars, crystals] array per level, read by position.
        /// </summary>
        public void FromJSON(JSONObject jo)
        {
            this._counter = ShadowTools.ToEnum(jo["Counter"].str, Model_Stats.Counters.PlayerGotCoins);

            this._levels = new int[jo["Levels"].list.Count];
            this._rewards = new Reward[this._levels.Length];
            for (int i = 0; i < this._levels.Length; i++)
            {
                this._levels[i] = (int)jo["Levels"][i].f;

                this._rewards[i] = new Reward();
                this._rewards[i].coins = (int)jo["Rewards"][i][0].f;
                this._rewards[i].stars = (int)jo["Rewards"][i][1].f;
                this._rewards[i].crystals = (int)jo["Rewards"][i][2].f;
            }
        }

        /// <summary>
        /// Takes the counter's new value. Every level whose threshold it reaches credits that
        /// level's reward to the player and is stored, so a jump past two thresholds pays both.
        /// </summary>
        public void SetCounter(int value, Model_Player player)
        {
            this._counterValue = value;

            while (!this.isMaxLevel && value >= this._levels[this.currLevelNum.value])
            {
                Reward reward = this.currentReward;
                player.cashCoins.value += reward.coins;
                player.cashStars.value += reward.stars;
                player.cashCrystals.value += reward.crystals;
                this.currLevelNum.value += 1;
            }

            this.changeModel.Dispatch();
        }

        public Model_Stats.Counters counter { get { return this._counter; } }
        public string name { get { return this._counter.ToString(); } }
        public bool isMaxLevel { get { return this.currLevelNum.value >= this._levels.Length; } }
        /// <summary>
        /// The reward of the level being worked toward; null once every level is reached.
        /// </summary>
        public Reward currentReward { get { return this.isMaxLevel ? null : this._rewards[this.currLevelNum.value]; } }

        /// <summary>
        /// Progress from the last threshold reached (0 before the first) to the next, 0 to 100:
        /// at 10000 between 5000 and 20000 it is 33. Every level reached gives 100.
        /// </summary>
        public int levelPercentComplete
        {
            get
            {
                if (this.isMaxLevel) return 100;

                int from = this.currLevelNum.value > 0 ? this._levels[this.currLevelNum.value - 1] : 0;
                int to = this._levels[this.currLevelNum.value];
                return (int)Mathf.Clamp((this._counterValue - from) * 100f / (to - from), 0f, 100f);
            }
        }

        public string iconName { get { return "FBBZAwards_" + this.name; } }
        /// <summary>
        /// The difficulty of the level being worked toward, 1 to 5.
        /// </summary>
        public string iconDifficulty { get { return "FBBZUI_Icon_Difficulty_" + Mathf.Min(this.currLevelNum.value + 1, this._levels.Length).ToString(); } }
        public string keyHeader { get { return "AwardHeader_" + this.name; } }
        public string keyDescription { get { return "AwardDescription_" + this.name; } }
        public string stringHeader { get { return Localization.Get(this.keyHeader); } }
        /// <summary>
        /// The description fills {0} with the next threshold, or the last one once all are reached.
        /// </summary>
        public string stringDescription { get { return string.Format(Localization.Get(this.keyDescription), this._levels[Mathf.Min(this.currLevelNum.value, this._levels.Length - 1)]); } }

        public string stringCurrentReward
        {
            get
            {
                string result = string.Empty;
                Reward reward = this.currentReward;

                if (reward == null) return result;

                if (reward.coins > 0)
                {
                    result += "[coin][00ff00]+" + reward.coins.ToString() + "[-] ";
                }
                if (reward.stars > 0)
                {
                    result += "[star][00ff00]+" + reward.stars.ToString() + "[-] ";
                }
                if (reward.crystals > 0)
                {
                    result += "[crystal][00ff00]+" + reward.crystals.ToString() + "[-]";
                }

                return result.TrimEnd();
            }
        }
    }
}
