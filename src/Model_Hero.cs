using System.Collections.Generic;
using UnityEngine;
using strange.extensions.signal.impl;

namespace MiroLor.Blitz
{
    public class Model_Hero
    {
        public enum Types
        {
            Archer,
            Druid,
            Warrior,
            Wizard,
        }

        public enum Prefs
        {
            CurrentXP,
            CurrentEnergy,
            CurrentAvailability,
        }

        /// <summary>
        /// The level that the XP reaches. The signal carries the number of levels gained when a
        /// change of XP raises the level; a fall sends nothing.
        /// </summary>
        public class Level
        {
            private Model_Hero _hero;
            private int _lastValue;

            public Signal<int> signal = new Signal<int>();

            public Level(Model_Hero hero)
            {
                this._hero = hero;
                this._lastValue = this.value;
                hero.currentXP.signal.Listener += this.OnChangeXP;
            }

            public int value { get { return this._hero.LevelOf(this._hero.currentXP.value); } }

            private void OnChangeXP(int xp)
            {
                int gained = this._hero.LevelOf(xp) - this._lastValue;
                this._lastValue = this._hero.LevelOf(xp);

                if (gained > 0)
                {
                    this.signal.Dispatch(gained);
                }
            }
        }

        private Types _type;
        private int _target;
        /// <summary>
        /// The XP each level starts at, level 1 first.
        /// </summary>
        private List<int> _levels = new List<int>();
        private List<Model_Player.Skills> _boosts = new List<Model_Player.Skills>();

        public PrefsFieldInt currentXP;
        public PrefsFieldInt currentEnergy;
        /// <summary>
        /// 1 once the hero can be picked; a hero with target 0 is available from the start.
        /// </summary>
        public PrefsFieldInt currentAvailability;
        public Level currentLevel;

        public Model_Hero(JSONObject jo)
        {
            this._type = ShadowTools.ToEnum<Types>(jo["Type"].str, Types.Warrior);
            this._target = (int)jo["Target"].f;

            foreach (JSONObject level in jo["Levels"].list)
            {
                this._levels.Add((int)level.f);
            }
            foreach (JSONObject boost in jo["Boosts"].list)
            {
                this._boosts.Add(ShadowTools.ToEnum<Model_Player.Skills>(boost.str, Model_Player.Skills.Count));
            }

            this.currentXP = new PrefsFieldInt(Model_Hero.Prefs.CurrentXP.ToPrefsKey() + "." + this._type, 0);
            this.currentEnergy = new PrefsFieldInt(Model_Hero.Prefs.CurrentEnergy.ToPrefsKey() + "." + this._type, (int)jo["Energy"].f);
            this.currentAvailability = new PrefsFieldInt(Model_Hero.Prefs.CurrentAvailability.ToPrefsKey() + "." + this._type, this._target <= 0 ? 1 : 0);
            this.currentLevel = new Level(this);
        }

        /// <summary>
        /// The highest level whose start the XP has reached; never below 1.
        /// </summary>
        public int LevelOf(int xp)
        {
            int level = 1;
            while (level < this._levels.Count && xp >= this._levels[level])
            {
                level++;
            }
            return level;
        }

        /// <summary>
        /// The share of the current level's XP done, 0 to 1; 1 at the last level.
        /// </summary>
        public float levelProgress
        {
            get
            {
                int level = this.currentLevel.value;
                if (level >= this._levels.Count) return 1f;

                int from = this._levels[level - 1];
                return Mathf.Clamp01((float)(this.currentXP.value - from) / (this._levels[level] - from));
            }
        }

        public bool IsBoost(Model_Player.Skills skill)
        {
            return this._boosts.Contains(skill);
        }

        public Types type { get { return this._type; } }
        /// <summary>
        /// The number of missions to pass before the hero becomes available.
        /// </summary>
        public int target { get { return this._target; } }
        public string spriteHeadName { get { return "FBBZUI_HeroHead_" + this._type; } }
        public string keyHeader { get { return "HeroHeader_" + this._type; } }
        public string stringHeader { get { return Localization.Get(this.keyHeader); } }
    }
}
