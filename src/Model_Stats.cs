/*
 * Keeps one integer counter per Counters value for gameplay statistics and announces each change
 * through the changeCounter signal. The constructor creates a PrefsFieldInt for every enum value
 * in enum order, so a counter's list index equals its integer value. The keys are the enum prefs
 * keys alone, with no name suffix. IncCounter and SetCounter write and then dispatch the new
 * total, while GetCounter only reads.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;

namespace MiroLor.Blitz
{
    public class Model_Stats
    {
        public enum Counters
        {
            PlayerGotCoins,
            PlayerGotStars,

            PlayerGotLevelUps_All,
            PlayerGotLevelUps_Archer,
            PlayerGotLevelUps_Druid,
            PlayerGotLevelUps_Warrior,
            PlayerGotLevelUps_Wizard,

            PlayerBoughtArtifacts_All,
            PlayerBoughtArtifacts_Ring,
            PlayerBoughtArtifacts_Shield,
            PlayerBoughtArtifacts_Wand,
            PlayerBoughtArtifacts_Weapon,

            PlayerPassedMissions_All,
            PlayerPassedMissions_Simple,
            PlayerPassedMissions_Normal,
            PlayerPassedMissions_Expert,
            PlayerPassedMissions_Brutal,
            PlayerPassedMissions_Unreal,

            PlayerKilledUnits_All,
            PlayerKilledUnits_Defense,
            PlayerKilledUnits_Capture,
            PlayerKilledUnits_Crusade,
            PlayerKilledUnits_Normal,
            PlayerKilledUnits_Speedy,
            PlayerKilledUnits_Strong,

            PlayerLostUnits_All,
            PlayerLostUnits_Defense,
            PlayerLostUnits_Capture,
            PlayerLostUnits_Crusade,
            PlayerLostUnits_Normal,
            PlayerLostUnits_Speedy,
            PlayerLostUnits_Strong,

            PlayerDoneUpgrades_All,
            PlayerDoneUpgrades_Level2,
            PlayerDoneUpgrades_Level3,
            PlayerDoneUpgrades_Level4,
            PlayerDoneUpgrades_Level5,

            PlayerLostBuildings_All,
            PlayerLostBuildings_Casarm,
            PlayerLostBuildings_Castle,
            PlayerLostBuildings_Cannon,
            PlayerLostBuildings_Smithy,
            PlayerLostBuildings_Stable,
            PlayerLostBuildings_Level1,
            PlayerLostBuildings_Level2,
            PlayerLostBuildings_Level3,
            PlayerLostBuildings_Level4,
            PlayerLostBuildings_Level5,

            PlayerCapturedBuildings_All,
            PlayerCapturedBuildings_Casarm,
            PlayerCapturedBuildings_Castle,
            PlayerCapturedBuildings_Cannon,
            PlayerCapturedBuildings_Smithy,
            PlayerCapturedBuildings_Stable,
            PlayerCapturedBuildings_Level1,
            PlayerCapturedBuildings_Level2,
            PlayerCapturedBuildings_Level3,
            PlayerCapturedBuildings_Level4,
            PlayerCapturedBuildings_Level5,

            PlayerDoneAttacks_Success,
            PlayerDoneAttacks_Failure,

            LevelPlayed,
            LevelPassed,
            LevelFailed,
        }

        /// <summary>
        /// Listeners receive the counter and its value after the change, not the amount added.
        /// </summary>
        public Signal<Model_Stats.Counters, int> changeCounter = new Signal<Model_Stats.Counters, int>();

        private List<PrefsFieldInt> _counters;

        public Model_Stats()
        {
            this._counters = new List<PrefsFieldInt>();

            // Enum.GetValues returns values sorted by value, and the members are implicitly 0 to
            // N-1, so the Add order lines up with the (int)counter casts below. Giving a member an
            // explicit value would break that mapping.
            foreach (Model_Stats.Counters counter in System.Enum.GetValues(typeof(Model_Stats.Counters)))
            {
                this._counters.Add(new PrefsFieldInt(counter.ToPrefsKey(), 0));
            }
        }

        public void IncCounter(Model_Stats.Counters counter, int value = 1)
        {
            // Adds value, 1 by default, and a negative value lowers the counter. With a count of
            // 4, IncCounter(c, 3) stores 7 and dispatches (c, 7).
            this._counters[(int)counter].value += value;
            this.changeCounter.Dispatch(counter, this._counters[(int)counter].value);
        }

        public void SetCounter(Model_Stats.Counters counter, int value)
        {
            // Dispatches even when the stored value does not change, so listeners see every call.
            this._counters[(int)counter].value = value;
            this.changeCounter.Dispatch(counter, this._counters[(int)counter].value);
        }

        public int GetCounter(Model_Stats.Counters counter)
        {
            // Reads only; no signal is dispatched.
            return this._counters[(int)counter].value;
        }
    }
}
