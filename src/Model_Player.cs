/*
 * Stores player settings, currency, tutorial and event flags, menu availability and six skill
 * levels, each as a PrefsFieldInt or PrefsFieldFloat created in the constructor. Every key is an
 * enum value's prefs key followed by a dot and _name. Because _name is fixed at "Default", all
 * instances address the same stored values. Skill points live in an array indexed by the Skills
 * enum and are read or changed through GetSkillPoints, while IsSkillMax and IsSkillMin compare
 * them with the shared static bounds.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace MiroLor.Blitz
{
    public class Model_Player
    {
        public enum Prefs
        {
            VolumeMusic,
            VolumeSound,

            CashCoins,
            CashStars,
            CashCrystals,
            
            Tutorial_Menu_Artefacts,
            Tutorial_Menu_Awards,
            Tutorial_Menu_Missions,
            Tutorial_Menu_PlayerSkills,
            
            Event_FirstLaunch,
            Event_FirstCrystal,
            Event_FirstEnterMenu,
            Event_FirstEnterGame,
            
            Available_MenuArtefacts,
            Available_MenuAwards,
            Available_MenuBoosts,
            Available_MenuHeroes,
            Available_MenuMissions,
            Available_MenuPlayerSkills,
        }

        public enum Skills
        {
            ArmyArmor,
            ArmyPower,
            ArmySpeed,
            BuildingArmor,
            BuildingPower,
            BuildingSpeed,
            Count
        }
        
        /// <summary>
        /// These are static and not readonly, so changing them at run time moves the bounds that
        /// IsSkillMin and IsSkillMax test for every player.
        /// </summary>
        public static int MinSkill = 0;
        public static int MaxSkill = 25;

        private string _name = "Default";
        /// <summary>
        /// Sized by the Count sentinel, giving one slot per real skill, six in all. A skill added
        /// before Count gets its slot automatically.
        /// </summary>
        private PrefsFieldInt[] _skillPoints = new PrefsFieldInt[(int)Model_Player.Skills.Count];

        public PrefsFieldFloat musicVolume;
        public PrefsFieldFloat soundVolume;

        public PrefsFieldInt cashCoins;
        public PrefsFieldInt cashStars;
        public PrefsFieldInt cashCrystals;

        public PrefsFieldInt tutorialMenuArtefacts;
        public PrefsFieldInt tutorialMenuAwards;
        public PrefsFieldInt tutorialMenuMissions;
        public PrefsFieldInt tutorialMenuPlayerSkills;

        public PrefsFieldInt eventFirstLaunch;
        public PrefsFieldInt eventFirstEnterMenu;
        public PrefsFieldInt eventFirstEnterGame;
        public PrefsFieldInt eventFirstCrystal;

        public PrefsFieldInt availableMenuArtefacts;
        public PrefsFieldInt availableMenuAwards;
        public PrefsFieldInt availableMenuBoosts;
        public PrefsFieldInt availableMenuHeroes;
        public PrefsFieldInt availableMenuMissions;
        public PrefsFieldInt availableMenuPlayerSkills;

        public Model_Player()
        {
            // Walks the enum values from ArmyArmor up to, but not including, Count. It relies on
            // them being consecutive from 0, so each value is also its array index.
            for (Model_Player.Skills i = Model_Player.Skills.ArmyArmor; i < Model_Player.Skills.Count; ++i)
            {
                _skillPoints[(int)i] = new PrefsFieldInt(i.ToPrefsKey() + "." + _name, 0);
            }
            
            // Volumes get 1.0 as their default value, while the cash, tutorial and availability
            // fields get 0.
            this.musicVolume = new PrefsFieldFloat(Model_Player.Prefs.VolumeMusic.ToPrefsKey() + "." + this._name, 1.0f);
            this.soundVolume = new PrefsFieldFloat(Model_Player.Prefs.VolumeSound.ToPrefsKey() + "." + this._name, 1.0f);

            this.cashCoins = new PrefsFieldInt(Model_Player.Prefs.CashCoins.ToPrefsKey() + "." + this._name, 0);
            this.cashStars = new PrefsFieldInt(Model_Player.Prefs.CashStars.ToPrefsKey() + "." + this._name, 0);
            this.cashCrystals = new PrefsFieldInt(Model_Player.Prefs.CashCrystals.ToPrefsKey() + "." + this._name, 0);
            
            this.tutorialMenuArtefacts = new PrefsFieldInt(Model_Player.Prefs.Tutorial_Menu_Artefacts.ToPrefsKey() + "." + this._name, 0);
            this.tutorialMenuAwards = new PrefsFieldInt(Model_Player.Prefs.Tutorial_Menu_Awards.ToPrefsKey() + "." + this._name, 0);
            this.tutorialMenuMissions = new PrefsFieldInt(Model_Player.Prefs.Tutorial_Menu_Missions.ToPrefsKey() + "." + this._name, 0);
            this.tutorialMenuPlayerSkills = new PrefsFieldInt(Model_Player.Prefs.Tutorial_Menu_PlayerSkills.ToPrefsKey() + "." + this._name, 0);
            
            // The four event fields alone start at 1 rather than 0.
            this.eventFirstLaunch = new PrefsFieldInt(Model_Player.Prefs.Event_FirstLaunch.ToPrefsKey() + "." + this._name, 1);
            this.eventFirstCrystal = new PrefsFieldInt(Model_Player.Prefs.Event_FirstCrystal.ToPrefsKey() + "." + this._name, 1);
            this.eventFirstEnterMenu = new PrefsFieldInt(Model_Player.Prefs.Event_FirstEnterMenu.ToPrefsKey() + "." + this._name, 1);
            this.eventFirstEnterGame = new PrefsFieldInt(Model_Player.Prefs.Event_FirstEnterGame.ToPrefsKey() + "." + this._name, 1);

            this.availableMenuArtefacts = new PrefsFieldInt(Model_Player.Prefs.Available_MenuArtefacts.ToPrefsKey() + "." + this._name, 0);
            this.availableMenuAwards = new PrefsFieldInt(Model_Player.Prefs.Available_MenuAwards.ToPrefsKey() + "." + this._name, 0);
            this.availableMenuBoosts = new PrefsFieldInt(Model_Player.Prefs.Available_MenuBoosts.ToPrefsKey() + "." + this._name, 0);
            this.availableMenuHeroes = new PrefsFieldInt(Model_Player.Prefs.Available_MenuHeroes.ToPrefsKey() + "." + this._name, 0);
            this.availableMenuMissions = new PrefsFieldInt(Model_Player.Prefs.Available_MenuMissions.ToPrefsKey() + "." + this._name, 0);
            this.availableMenuPlayerSkills = new PrefsFieldInt(Model_Player.Prefs.Available_MenuPlayerSkills.ToPrefsKey() + "." + this._name, 0);
        }

        /// <summary>
        /// True once the stored points reach or exceed MaxSkill, so a value of 25 or more counts as
        /// maxed.
        /// </summary>
        public bool IsSkillMax(Model_Player.Skills skill)
        {
            return this._skillPoints[(int)skill].value >= Model_Player.MaxSkill;
        }

        /// <summary>
        /// True at MinSkill or below, so 0 and any negative stored value count as minimal.
        /// </summary>
        public bool IsSkillMin(Model_Player.Skills skill)
        {
            return this._skillPoints[(int)skill].value <= Model_Player.MinSkill;
        }
        
        /// <summary>
        /// Returns the shared field object itself, so a caller that sets its value changes the
        /// skill seen by IsSkillMax and IsSkillMin. Passing Skills.Count indexes past the array and
        /// throws IndexOutOfRangeException.
        /// </summary>
        public PrefsFieldInt GetSkillPoints(Model_Player.Skills skill)
        {
            return _skillPoints[(int)skill];
        }
    }
}
