/*
 * Stages fights on mission 3 and checks the battle rules they exercise: growth to a cap and
 * upgrades bought with charge, capture when defence runs out, reserve bookkeeping for waiting
 * armies, route choice, fire from shooting buildings, the AI's trigger and the end-of-battle
 * events. Every test begins with Load, which resets the engine, empties the in-memory prefs and
 * fills each spriteset static with blank frames before the level is built. Run then advances the
 * engine and the level together in 0.1 s steps. Buildings are picked by map node ID, and their
 * level, population and owner are set directly to stage each case.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using MiroLor.Blitz.Game;

namespace MiroLor.Blitz.Tests
{
    /// <summary>
    /// The battle model as the battle context joins it: Host_Buildings fills the balance tables,
    /// then Model_Level loads a mission of Missions.json and is stepped frame by frame.
    /// </summary>
    public class BattleModelTests
    {
        /// <summary>
        /// Each call makes five sets, Set0 to Set4, each holding the given number of empty frames.
        /// Army sets get 128 frames and building sets get 5.
        /// </summary>
        private static List<SFSpriteset> Spritesets(int frames)
        {
            List<SFSpriteset> list = new List<SFSpriteset>();
            for (int p = 0; p < 5; p++)
            {
                SFSpriteset set = new SFSpriteset("Set" + p);
                for (int s = 0; s < frames; s++) set.sprites.Add(new UISpriteData());
                list.Add(set);
            }
            return list;
        }

        /// <summary>
        /// Loads the mission with the players' AI as given (the battle scene's objects layer
        /// builds the spritesets; here they are blank frames).
        /// </summary>
        private static Model_Level Load(int missionNum, bool ai)
        {
            Engine.Reset();
            // A null path keeps prefs in memory only: Open clears them and Save writes nothing, so
            // no test touches a file. DeleteAll then empties them again.
            PlayerPrefs.Open(null);
            PlayerPrefs.DeleteAll();

            LevelVO_Army.spritesetInfantry = Spritesets(128);
            LevelVO_Army.spritesetGuards = Spritesets(128);
            LevelVO_Army.spritesetCavalry = Spritesets(128);
            LevelVO_Building.spritesetCannon = Spritesets(5);
            LevelVO_Building.spritesetForge = Spritesets(5);
            LevelVO_Building.spritesetFort = Spritesets(5);
            LevelVO_Building.spritesetOutpost = Spritesets(5);
            LevelVO_Building.spritesetStable = Spritesets(5);
            LevelVO_Building.spritesetTown = Spritesets(5);

            // Only the constructor's effect is wanted here; the instance is not kept.
            new Host_Buildings();
            Model_Level level = new Model_Level();
            // Find gives null for an unknown mission number, and that null is passed straight to
            // Load.
            level.Load(new Host_Missions().collection.Find(m => m.num == missionNum));

            foreach (LevelVO_Player player in level.players)
            {
                // With ai false, no player gets AI. With ai true, every non-human player does. All
                // tests here pass false, and the AI test switches player 2 on by hand.
                player.AI = ai && !level.IsHuman(player.ID);
            }
            return level;
        }

        /// <summary>
        /// The step count is seconds / 0.1 rounded, so 3.5 s gives 35 steps and 0.1 s gives 1. In
        /// each step the engine advances before the level updates.
        /// </summary>
        private static void Run(Model_Level level, float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / 0.1f); i++)
            {
                Engine.Step(0.1f);
                level.Update();
            }
        }

        /// <summary>
        /// The building on the given map node, or null when there is none.
        /// </summary>
        private static LevelVO_Building At(Model_Level level, int nodeID)
        {
            return level.listOfBuildings.Find(b => b.nodeID == nodeID);
        }

        /// <summary>
        /// True when the route's trajectory visits the node.
        /// </summary>
        private static bool Passes(LevelVO_Building.Route route, int nodeID)
        {
            return route.trajectory.Exists(n => n.ID == nodeID);
        }

        [Fact]
        public void BuildingGrowsToItsCapThenUpgradesByCharge()
        {
            Model_Level level = Load(3, false);
            LevelVO_Building fort = At(level, 1);
            int upgrades = 0;
            // Counting changedLevel events lets the test check that the upgrade fires exactly
            // once.
            fort.changedLevel.Listener += b => upgrades++;
            fort.currentPopulation = 5f;

            // One unit a second up to the level's cap of 10.
            Run(level, 3.5f);
            // 5 units plus 3.5 seconds of growth is 8.5, which the cast turns into 8.
            Assert.Equal(8, (int)fort.currentPopulation);
            Run(level, 5f);
            // Another 5 seconds would make 13.5, but the cap holds the population at 10.
            Assert.Equal(10, (int)fort.currentPopulation);
            Assert.Equal(1, fort.level);

            // At the cap the charge grows a unit a second; above the cost of 5 it buys level 2.
            Run(level, 4f);
            Assert.Equal(2, fort.level);
            Assert.Equal(1, upgrades);
            // Level 2 raises the cap from 10 to 20.
            Assert.Equal(20f, fort.maxPopulation);
            Assert.Equal(1, level.humanPlayer.GetCounter(LevelVO_Player.Counters.DoneUpgrades_Level2));
        }

        [Fact]
        public void DefenceDroppingToZeroHandsTheBuildingToTheAttackerAtLevelOne()
        {
            Model_Level level = Load(3, false);
            LevelVO_Building home = At(level, 1);
            LevelVO_Building target = At(level, 0);
            home.level = 3;
            home.currentPopulation = 30f;
            target.level = 2;
            target.currentPopulation = 3f;
            List<string> events = new List<string>();
            level.attkBuilding.Listener += (p, b) => events.Add("attk " + p + " " + b.nodeID);
            level.lostBuilding.Listener += (p, b) => events.Add("lost " + p + " " + b.nodeID);
            level.grabBuilding.Listener += (p, b) => events.Add("grab " + p + " " + b.nodeID);

            Assert.True(level.Attack(home, target));
            // The order takes half of the home's 30 units, leaving 15, and forms a single army.
            Assert.Equal(15f, home.currentPopulation);
            Assert.Single(level.listOfArmies);

            // Steps 0.1 s at a time, at most 150 times (15 s), and stops as soon as the target
            // leaves player 0.
            for (int frame = 0; frame < 150 && target.playerID == 0; frame++) Run(level, 0.1f);

            // The attack by player 1 comes first, then player 0's loss, then player 1's grab, each
            // raised once.
            Assert.Equal(new[] { "attk 1 0", "lost 0 0", "grab 1 0" }, events);
            Assert.Equal(1, target.playerID);
            Assert.Equal(1, target.level);
            Assert.True(target.currentPopulation >= 0f);

            // The units still on the road now reinforce their player's building.
            Run(level, 10f);
            Assert.Empty(level.listOfArmies);
            Assert.Empty(level.listOfUnits);
            // The counters show one level-2 capture and one successful attack for the human, and
            // one lost building for player 0.
            Assert.Equal(1, level.humanPlayer.GetCounter(LevelVO_Player.Counters.CapturedBuildings_Level2));
            Assert.Equal(1, level.humanPlayer.GetCounter(LevelVO_Player.Counters.DoneAttacks_Success));
            Assert.Equal(1, level.Player(0).GetCounter(LevelVO_Player.Counters.LostBuildings_All));
        }

        [Fact]
        public void ReserveCountsEveryWaitingArmyAndAHitSpillsIntoItOnce()
        {
            Model_Level level = Load(3, false);
            LevelVO_Building home = At(level, 1);
            LevelVO_Building target = At(level, 0);
            home.level = 3;
            home.currentPopulation = 30f;

            // Two orders at once: 15 and 8 units, one of each already on the road.
            Assert.True(level.Attack(home, target));
            Assert.True(level.Attack(home, target));
            // The two orders take 15 of 30 and then 8 of the remaining 15, 23 in all. Less the one
            // unit of each army already on the road, 21 are still waiting.
            Assert.Equal(21f, home.reservePopulation);

            // A hit first empties the population, the rest comes off the reserve; at 0 or below
            // the building is taken with the overshoot as its population and no reserve.
            LevelVO_Unit unit = level.listOfUnits[0];
            // hit is the damage one unit deals to this building: its army's power divided by the
            // building's armour.
            float hit = unit.army.power / target.curBuildingArmor;
            target.currentPopulation = hit / 2f;
            target.reservePopulation = hit;
            // Worked with hit = 4: population 2 and reserve 4. The hit clears the population to 0
            // and takes the other 2 off the reserve, leaving 2, and the owner does not change.
            target.Defence(unit);
            Assert.Equal(0f, target.currentPopulation);
            Assert.Equal(hit / 2f, target.reservePopulation);
            Assert.Equal(0, target.playerID);
            // Continuing with hit = 4: the reserve of 2 minus 4 is −2, so the building is taken
            // with population 2 and a reserve of 0.
            target.Defence(unit);
            Assert.Equal(1, target.playerID);
            Assert.Equal(hit / 2f, target.currentPopulation);
            Assert.Equal(0f, target.reservePopulation);

            // The squads leave and the home's reserve comes back to 0.
            Run(level, 5f);
            Assert.Equal(0f, home.reservePopulation);

            // A building taken while its squads wait loses them: taken back at once, it sends no more.
            LevelVO_Building fort = At(level, 5);
            fort.currentPopulation = 30f;
            Assert.True(level.Attack(fort, At(level, 7)));
            // blue is one of the fort's units already on the road. The loops below apply the
            // player 1 unit until the fort changes hands, then blue until player 2 takes it back.
            LevelVO_Unit blue = level.listOfUnits.Find(u => u.army.home == fort);
            while (fort.playerID == 2) fort.Defence(unit);
            while (fort.playerID == 1) fort.Defence(blue);
            Run(level, 5f);
            Assert.Equal(0f, fort.reservePopulation);
            // The army's population stays at 1: it sent no further units after the fort changed
            // hands.
            Assert.Equal(1, blue.army.population);
        }

        [Fact]
        public void RouteAvoidsCasualtiesThenTakesTheShortestAndNeverCrossesAnotherPlayersBuilding()
        {
            // Valley: from the human's fort (node 1) to the east fort (node 7) the short road passes
            // under the grey town's guns (node 4); the long one goes through the outpost at node 8.
            Model_Level level = Load(3, false);
            LevelVO_Building home = At(level, 1);
            LevelVO_Building target = At(level, 7);

            // The short road is expected to avoid node 8 and to take losses. Every building it
            // passes must be the target or one of the home's own.
            LevelVO_Building.Route underGuns = home.GetRoute(target);
            Assert.False(Passes(underGuns, 8));
            Assert.True(underGuns.casualties > 0);
            foreach (LevelVO_Building building in underGuns.way)
            {
                Assert.True(building == target || building.playerID == home.playerID);
            }

            At(level, 8).playerID = 1;
            // Once the outpost belongs to player 1, the road through it is free of losses but
            // slower.
            LevelVO_Building.Route safe = home.GetRoute(target);
            Assert.True(Passes(safe, 8));
            Assert.Equal(0, safe.casualties);
            Assert.True(safe.unitTime > underGuns.unitTime);

            At(level, 4).playerID = 1;
            LevelVO_Building.Route shortest = home.GetRoute(target);
            // Assert.Same shows GetRoute hands back the same Route object found first, now with no
            // casualties because the town is friendly.
            Assert.Same(underGuns, shortest);
            Assert.Equal(0, shortest.casualties);

            // With the outpost owned by player 2, the long road is barred and the short road is
            // kept.
            At(level, 8).playerID = 2;
            Assert.Same(underGuns, home.GetRoute(target));
        }

        [Fact]
        public void ShootingBuildingKillsTheNearestEnemyUnitInRange()
        {
            Model_Level level = Load(3, false);
            LevelVO_Building home = At(level, 1);
            LevelVO_Building town = At(level, 4);
            home.level = 4;
            home.currentPopulation = 40f;
            List<Vector2> shots = new List<Vector2>();
            town.shot.Listener += p => shots.Add(p);

            Assert.True(level.Attack(home, town));
            LevelVO_Army army = level.listOfArmies[0];
            // 20 seconds is meant to be long enough for every unit either to be shot or to reach
            // the town.
            Run(level, 20f);

            Assert.NotEmpty(shots);
            foreach (Vector2 shot in shots)
            {
                // Every shot lands within the town's current radius.
                Assert.True((shot - town.position).magnitude <= town.CurrentRadiusEffect);
            }
            // Each shot counts once as a kill for player 0 and once as a loss for the human.
            Assert.Equal(shots.Count, level.Player(0).GetCounter(LevelVO_Player.Counters.KilledUnits_Crusade));
            Assert.Equal(shots.Count, level.humanPlayer.GetCounter(LevelVO_Player.Counters.LostUnits_Crusade));
            // Half of the 40 units, 20, set out, and every unit that was not shot reached the
            // town.
            Assert.Equal(20 - shots.Count, army.reached);
            Assert.Empty(level.listOfUnits);
        }

        [Fact]
        public void AiSendsAnArmyOnceItsBuildingHoldsEnough()
        {
            Model_Level level = Load(3, false);
            LevelVO_Building fort = At(level, 5);
            List<int> attackers = new List<int>();
            level.attkBuilding.Listener += (p, b) => attackers.Add(p);
            // Player 2, who owns node 5, is switched to AI after Load, which left every player
            // without it.
            level.Player(2).AI = true;

            fort.currentPopulation = 0f;
            // With an empty fort, 1.5 seconds pass with no attack.
            Run(level, 1.5f);
            Assert.Empty(attackers);

            fort.level = 5;
            fort.currentPopulation = 40f;
            // At level 5 with 40 units, the AI attacks within 3 seconds from this fort and takes
            // units out of it.
            Run(level, 3f);
            Assert.Contains(2, attackers);
            Assert.Contains(level.listOfArmies, a => a.playerID == 2 && a.home == fort);
            Assert.True(fort.currentPopulation < 40f);
        }

        [Fact]
        public void VictoryAndDefeatEachFireOnce()
        {
            Model_Level level = Load(3, false);
            int passed = 0, failed = 0;
            level.levelPassed.Listener += () => passed++;
            level.levelFailed.Listener += () => failed++;

            // Handing player 2's fort to player 1 leaves player 2 without that building before the
            // cheat is called.
            At(level, 5).playerID = 1;
            Run(level, 1f);
            level.CheatLostBattle();
            // The extra second after the outcome checks that levelPassed is not raised a second
            // time.
            Run(level, 1f);
            Assert.Equal(1, passed);
            Assert.Equal(0, failed);
            Assert.True(level.Player(2).dead);

            // A fresh level is loaded, so the counters are reset and listeners are attached to the
            // new level's events.
            level = Load(3, false);
            passed = failed = 0;
            level.levelPassed.Listener += () => passed++;
            level.levelFailed.Listener += () => failed++;

            // This time the human's fort goes to player 2 before CheatWonBattle is called, and
            // only levelFailed is expected.
            At(level, 1).playerID = 2;
            Run(level, 1f);
            level.CheatWonBattle();
            Assert.Equal(0, passed);
            Assert.Equal(1, failed);
            Assert.True(level.humanPlayer.dead);
        }

        [Fact]
        public void HumansOrderIsRefusedWithoutARouteOrUnits()
        {
            Model_Level level = Load(3, false);
            LevelVO_Building home = At(level, 1);
            int attacks = 0;
            level.attkBuilding.Listener += (p, b) => attacks++;

            // Every road to the enemy's fort (node 5) crosses a grey building.
            Assert.False(level.Attack(home, At(level, 5)));

            // Half a unit is less than one whole unit, so the order below is refused.
            home.currentPopulation = 0.5f;
            Assert.False(level.Attack(home, At(level, 0)));

            // Refused orders raise no attack event, create no army and take nothing from the home.
            Assert.Equal(0, attacks);
            Assert.Empty(level.listOfArmies);
            Assert.Equal(0.5f, home.currentPopulation);
        }
    }
}
