/*
 * Holds one player's state in a level (flags, counters, skill values and boost timers) and runs
 * the computer opponent's decisions. Each SyncUpdate rebuilds the skill values from the static
 * base skill, doubling any with a running boost, then calls AIDoThink for a live AI player.
 * AIDoThink picks a policy from this player's resources and rank and, once timeOut has run out,
 * runs one policy move. The move tries attack, protect and upgrade in a random order until one
 * returns a positive delay, which is added to timeOut; each action sends armies through
 * _level.Attack. AIDoAttack can hand over to AIDoRegroup, which reads the bestTarget it leaves
 * behind, and ReadSave, WriteSave and ClearSave persist the flags, timeOut and counters through
 * prefs fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiroLor.Blitz.Game {
	public class LevelVO_Player : LevelVO {
		/// <summary>
		/// Members are in the same order as the five entries of Color32Values, ColorValues and
		/// ColorNames.
		/// </summary>
		public enum
			Players {
			Gray,
			Red,
			Blue,
			Green,
			Yellow
		}

		public enum
			Policy {
			Aggressive,
			Expansive,
			Defensive
		}

		/// <summary>
		/// Each member owns one slot in _counters and in _pfCounters, found by casting the member
		/// to int. The members keep their default consecutive values from 0, which that indexing
		/// relies on.
		/// </summary>
		public enum
			Counters {
			KilledUnits_All,
			KilledUnits_Defense,
			KilledUnits_Capture,
			KilledUnits_Crusade,
			KilledUnits_Normal,
			KilledUnits_Speedy,
			KilledUnits_Strong,
			LostUnits_All,
			LostUnits_Defense,
			LostUnits_Capture,
			LostUnits_Crusade,
			LostUnits_Normal,
			LostUnits_Speedy,
			LostUnits_Strong,
			DoneUpgrades_All,
			DoneUpgrades_Level2,
			DoneUpgrades_Level3,
			DoneUpgrades_Level4,
			DoneUpgrades_Level5,
			LostBuildings_All,
			LostBuildings_Casarm,
			LostBuildings_Castle,
			LostBuildings_Cannon,
			LostBuildings_Smithy,
			LostBuildings_Stable,
			LostBuildings_Level1,
			LostBuildings_Level2,
			LostBuildings_Level3,
			LostBuildings_Level4,
			LostBuildings_Level5,
			CapturedBuildings_All,
			CapturedBuildings_Casarm,
			CapturedBuildings_Castle,
			CapturedBuildings_Cannon,
			CapturedBuildings_Smithy,
			CapturedBuildings_Stable,
			CapturedBuildings_Level1,
			CapturedBuildings_Level2,
			CapturedBuildings_Level3,
			CapturedBuildings_Level4,
			CapturedBuildings_Level5,
			DoneAttacks_Success,
			DoneAttacks_Failure
		}

		/// <summary>
		/// Only IsDead, IsSleep, IsAI and TimeOut are turned into prefs keys here, one for each
		/// persisted flag field.
		/// </summary>
		private enum
			Prefs {
			IsDead,
			IsSleep,
			IsAI,
			TimeOut,

			CounterLostUnitsInDefence,
			CounterLostUnitsInCapture,
			CounterLostUnitsInUpgrade,
			CounterLostUnitsInCrusade,

			CounterDoneUpgradesLevel2,
			CounterDoneUpgradesLevel3,
			CounterDoneUpgradesLevel4,
			CounterDoneUpgradesLevel5,

			CounterDoneAttacksLose,
			CounterDoneAttacksLuck,

			CounterBuildingsLost,
			CounterBuildingsGrab
		}

		/// <summary>
		/// Static, so shared by every player. SyncUpdate uses PlayerSkill as the base for ID 1 and
		/// DefaultSkill for every other ID.
		/// </summary>
		public static float DefaultSkill = 1f;
		public static float PlayerSkill = 1f;

		/// <summary>
		/// Five entries, one per Players member and matching maxPlayers.
		/// </summary>
		public static Color32[] Color32Values = {
			new Color32(192, 192, 192, 255),
			new Color32(255,  64,  64, 255),
			new Color32( 64, 255, 255, 255),
			new Color32( 64, 255,  64, 255),
			new Color32(255, 255,  64, 255)
		};

		public static Color[] ColorValues = {
			new Color(0.75f, 0.75f, 0.75f, 0.75f),
			new Color(1.00f, 0.40f, 0.40f, 0.75f),
			new Color(0.00f, 1.00f, 1.00f, 0.75f),
			new Color(0.30f, 1.00f, 0.30f, 0.75f),
			new Color(1.00f, 1.00f, 0.00f, 0.75f)
		};

		public static string[] ColorNames = {
			"Gray",
			"Red",
			"Blue",
			"Green",
			"Yellow"
		};

		/// <summary>
		/// Either flag stops SyncUpdate before AIDoThink, so the player neither thinks nor counts
		/// its timeOut down. Both are persisted.
		/// </summary>
		public bool dead;
		public bool sleep;

		/*
		* Counters
		*/
		private List<int> _counters;

		/// <summary>
		/// Created by ReadSave in Counters order, so an entry's index equals its Counters value. It
		/// stays null until ReadSave runs.
		/// </summary>
		private List<PrefsFieldInt> _pfCounters;

		public bool isUnderAttack;

		/// <summary>
		/// Created in ReadSave, and WriteSave and ClearSave use them directly.
		/// </summary>
		private PrefsFieldInt pfIsDead;
		private PrefsFieldInt pfIsSleep;
		private PrefsFieldInt pfIsAI;
		private PrefsFieldFloat pfTimeOut;

		/// <summary>
		/// When false, SyncUpdate still refreshes skills but never calls AIDoThink.
		/// </summary>
		public bool AI = true;

		/// <summary>
		/// Read the effective value SyncUpdate left in skillPoints, already doubled while that
		/// skill's boost runs.
		/// </summary>
		public float armyArmor {
			get { return skillPoints[(int) Model_Player.Skills.ArmyArmor]; }
		}

		public float armyPower {
			get { return skillPoints[(int) Model_Player.Skills.ArmyPower]; }
		}

		public float armySpeed {
			get { return skillPoints[(int) Model_Player.Skills.ArmySpeed]; }
		}

		public float buildingArmor {
			get { return skillPoints[(int) Model_Player.Skills.BuildingArmor]; }
		}

		public float buildingPower {
			get { return skillPoints[(int) Model_Player.Skills.BuildingPower]; }
		}

		public float buildingSpeed {
			get { return skillPoints[(int) Model_Player.Skills.BuildingSpeed]; }
		}

		/// <summary>
		/// Delay, in the units of Model_Level.deltaFrameTime, until the next AI move. AIDoThink
		/// counts it down and adds each move's result.
		/// </summary>
		public float timeOut = -1;
		/// <summary>
		/// AIDoThink overwrites this only when one of its three rules matches, so otherwise the
		/// previous policy carries over.
		/// </summary>
		public Policy currentPolicy = Policy.Expansive;
		public float minBuildingLevel = 1;
		/// <summary>
		/// AIDoUpgrade uses midBuildingLevel to split donor buildings, which sit above it, from the
		/// buildings that receive upgrades, which sit below it.
		/// </summary>
		public float midBuildingLevel = 1;
		public float maxBuildingLevel = 1;
		/// <summary>
		/// Set by each policy move just before its actions run. AIDoAttack compares
		/// factorPopulation against them to choose how much damage surplus an attack needs.
		/// </summary>
		public float factorSuccessfulAttack;
		public float factorUseful;
		public float factorRisky;
		public float factorRegrouping;
		/// <summary>
		/// Weighted mix of population and resource ratios, recomputed on each AIDoThink, in the
		/// range of about 0 to 0.99 when each ratio lies within 0 to 1.
		/// </summary>
		public float factorPopulation;
		public float curResources;
		public float curPopulation;
		public float maxPopulation;
		public float limPopulation;

		/// <summary>
		/// Indexed by Model_Player.Skills. SyncUpdate resets every entry to the base skill each
		/// frame.
		/// </summary>
		public float[] skillPoints = new float[(int) Model_Player.Skills.Count];
		/// <summary>
		/// A skill whose timer is above 0 is doubled, and its timer drops by deltaFrameTime each
		/// SyncUpdate until it reaches 0 or below.
		/// </summary>
		public float[] boostTimers = new float[(int) Model_Player.Skills.Count];

		public int ID;
		public int difficulty;

		public static int maxPlayers = 5;
		/// <summary>
		/// AIDoThink divides allResources by activePlayers + 1 to get the average resource level.
		/// </summary>
		public static int activePlayers = 0;

		/// <summary>
		/// Static and shared. AIDoThink compares them with ID to pick the policy.
		/// </summary>
		public static int strongestID = 0;
		public static int weakestID = 0;

		/*
		* Class IndexTargetRaiting
		*/
		public class IndexTargetRaiting {
			/// <summary>
			/// Score of one enemy building as an attack target. viableTarget is set once the
			/// committed sources' profitDamage exceeds 1, and finalProfit, exposed as Index, ranks
			/// the targets.
			/// </summary>
			public bool viableTarget;
			public int armiesNeededToCapture;
			public float finalProfit;
			public float sumProjDamage;
			public float sumCasualites;
			public float sumArmiesTime;
			public float profitDamage;
			public LevelVO_Building target;
			/// <summary>
			/// The sources committed to this target, taken in descending index order and capped by
			/// the army count; AIDoAttack launches exactly these.
			/// </summary>
			public List<IndexSourceRaiting> sources;

			public float Index {
				get { return finalProfit; }
			}
		}

		/// <summary>
		/// Score of one own building as an attack source, or as an accumulator in AIDoRegroup,
		/// where only index is filled in.
		/// </summary>
		public class IndexSourceRaiting {
			public float survivalRate;
			public float localProjDamage;
			public float localCasualties;
			public float index;
			public LevelVO_Building source;
			public LevelVO_Building.Route route;

			public float Index {
				get { return index; }
			}
		}

		/// <summary>
		/// Score of one support or upgrade transfer along route. survivalRate is passed on to
		/// _level.Attack.
		/// </summary>
		public class IndexSupportRating {
			public float survivalRate;
			public float profitSupport;
			public LevelVO_Building.Route route;

			public float Index {
				get { return profitSupport; }
			}
		}

		/// <summary>
		/// Reset to null by AIDoThink before every move. AIDoAttack sets it, and AIDoRegroup
		/// returns early while it is still null.
		/// </summary>
		private IndexTargetRaiting bestTarget = null;
		/// <summary>
		/// Static, so AIDoThink's random reroll of it applies to every player.
		/// </summary>
		public static int maxArmiesAttack = 3;

		public static float allResources = 0f;
		public static float allPopulation = 0f;

		/// <summary>
		/// Integer inputs to each action's returned delay. The formulas use integer division, so
		/// halves are dropped.
		/// </summary>
		public static int baseTimeOutAttack = 2;
		public static int baseTimeOutUpgrade = 1;
		public static int baseTimeOutSupport = 2;
		public static int baseTimeOutRegroup = 2;

		public static int factorTimeOutAttack = 1;
		public static int factorTimeOutUpgrade = 5;
		public static int factorTimeOutSupport = 5;
		public static int factorTimeOutRegroup = 5;

		/// <summary>
		/// Viable targets come first, then higher Index. bool.CompareTo ranks true above false, so
		/// b compared with a puts true first.
		/// </summary>
		public static void SortByIndexForTarget(List<IndexTargetRaiting> list) {
			list.Sort((a, b) => {
				if(a.viableTarget != b.viableTarget) {
					return b.viableTarget.CompareTo(a.viableTarget);
				}
				return b.Index.CompareTo(a.Index);
			});
		}

		/// <summary>
		/// Sorts by Index in descending order.
		/// </summary>
		public static void SortByIndexForSource(List<IndexSourceRaiting> list) {
			list.Sort((a, b) => { return b.Index.CompareTo(a.Index); });
		}

		public static void SortByIndexForSupport(List<IndexSupportRating> list) {
			list.Sort((a, b) => { return b.Index.CompareTo(a.Index); });
		}

		/// <summary>
		/// Gives the player a random first delay, one zero per Counters member, and starting skill
		/// arrays. SyncUpdate rebuilds skillPoints every frame, so those start values hold only
		/// until the first update.
		/// </summary>
		public LevelVO_Player(Model_Level level) {
			this._level = level;

			this.timeOut = ShadowMath.RandomValue(1f);

			this._counters = new List<int>();
			foreach(Counters counter in Enum.GetValues(typeof(Counters))) {
				this._counters.Add(0);
			}

			for(Model_Player.Skills skill = Model_Player.Skills.ArmyArmor; skill < Model_Player.Skills.Count; ++skill) {
				this.skillPoints[(int) skill] = (ID > 1 ? DefaultSkill : PlayerSkill);
				this.boostTimers[(int) skill] = 0;
			}
		}

		/// <summary>
		/// No bounds check: a Counters value outside the list throws, and the sum can overflow int.
		/// </summary>
		public void IncCounter(Counters counter, int value = 1) {
			this._counters[(int) counter] += value;
		}

		public int GetCounter(Counters counter) {
			return this._counters[(int) counter];
		}

		#region Save & Load
		/// <summary>
		/// Runs each frame. The skill refresh comes first, so boosts keep counting down even for
		/// dead, sleeping or human players.
		/// </summary>
		public override void SyncUpdate() {
			for(Model_Player.Skills skill = Model_Player.Skills.ArmyArmor; skill < Model_Player.Skills.Count; ++skill) {
				float baseSkill = (ID == 1 ? PlayerSkill : DefaultSkill);
				this.skillPoints[(int)skill] = baseSkill;
				if(boostTimers[(int)skill] > 0) {
					boostTimers[(int)skill] -= Model_Level.deltaFrameTime;
					// With a base of 1, a running boost gives a skill value of 2, and the value
					// returns to 1 on the first frame after the timer reaches 0.
					this.skillPoints[(int)skill] = baseSkill * 2;
				}
			}

			if(dead || sleep)
				return;

			if(!AI)
				return;

			AIDoThink();
		}

		/// <summary>
		/// Returns 0 when no attack is launched, or otherwise the delay to the next move. It can
		/// instead return AIDoRegroup's delay.
		/// </summary>
		private float AIDoAttack() {
			float ret = 0;

			LogA("=== Start Attack");

			/*
			 * Создание списков моих и чужих зданий
			 */
			List<LevelVO_Building> myList = new List<LevelVO_Building>();
			List<LevelVO_Building> enemyList = new List<LevelVO_Building>();

			List<LevelVO_Building> buildings = _level.listOfBuildings;
			// Own buildings count as sources only when their garrison, net of incoming attack,
			// reaches GetMinPopulation. Enemy buildings count as targets only when their
			// isUnderAttack flag is set.
			for(int i = 0; i < buildings.Count; ++i) {
				LevelVO_Building building = buildings[i];
				if(building.playerID == ID) {
					float sumPopulation = GetSumPopulation(building, false);
					float minPopulation = GetMinPopulation(building);
					if((int) sumPopulation < (int) minPopulation)
						continue;
					myList.Add(building);
				}
				else if(building.isUnderAttack) {
					enemyList.Add(building);
				}
			}

			LogA("   >INFO my=" + myList.Count + " / enemy=" + enemyList.Count);

			LevelVO_Player targetPlayer;

			List<IndexTargetRaiting> listOfTarget = new List<IndexTargetRaiting>();
			List<IndexSourceRaiting> listOfSources = new List<IndexSourceRaiting>();

			// The army cap is also limited by the number of usable sources.
			int armiesCount = Mathf.Min(myList.Count, maxArmiesAttack);
			if(myList.Count == 0 || enemyList.Count == 0) {
				return ret;
			}

			for(int i = 0; i < enemyList.Count; ++i) {
				LevelVO_Building target = enemyList[i];
				targetPlayer = _level.players[target.playerID];
				// Damage still required, for example NeedDamageToCapture 60, maxPopulation 20 and
				// armor 2 with 10 already incoming: 0.5*60 + 0.5*40 - 10 = 40. A target already
				// covered is skipped.
				float needDamageToCapture = 0.5f * target.NeedDamageToCapture + 0.5f * target.maxPopulation * target.curBuildingArmor;
				float haveDamageToCapture = target.ExistsDamageToCapture;
				needDamageToCapture -= haveDamageToCapture;
				if(needDamageToCapture <= 0)
					continue;
				listOfSources.Clear();
				for(int j = 0; j < myList.Count; j++) {
					LevelVO_Building source = myList[j];
					LevelVO_Building.Route route = source.GetRoute(target, false);
					if(route == null)
						continue;
					IndexSourceRaiting item = new IndexSourceRaiting();
					item.route = route;
					item.source = source;
					// Share of the army expected to arrive: 3 casualties from an army of 10 gives
					// 0.7, and casualties above the army size clamp it to 0.
					item.survivalRate = Mathf.Max(0, 1 - ((float) route.casualties / source.ProjectedArmySize));
					item.localProjDamage = source.ProjectedArmySize * source.curArmyPower;
					item.localCasualties = route.casualties * source.curArmyPower;
					// Source rank is the damage it brings, minus its losses on the way, minus what
					// the target regrows during the trip multiplied by its armor.
					item.index = item.localProjDamage - item.localCasualties - target.ProjectedGrowth(route.armyTime) * target.curBuildingArmor;
					listOfSources.Add(item);
				}
				LogA("   >INFO by enemy = " + target.nodeID + " sources = " + listOfSources.Count);
				if(listOfSources.Count == 0)
					continue;
				LevelVO_Player.SortByIndexForSource(listOfSources);
				IndexTargetRaiting targetStructur = new IndexTargetRaiting();
				targetStructur.sources = new List<IndexSourceRaiting>();
				targetStructur.target = target;
				targetStructur.viableTarget = false;
				targetStructur.profitDamage = 0;
				targetStructur.sumProjDamage = 0;
				targetStructur.sumCasualites = 0;
				targetStructur.sumArmiesTime = 0;
				float maxTime = float.MinValue;
				float minTime = float.MaxValue;
				float sumTime = 0;
				float latestArmyTime = float.MinValue;
				float factorArmiesCount = 0;
				float syncFactor = 1f;
				// Adds the best sources one at a time until profitDamage exceeds 1 or the cap is
				// reached. A target that never passes 1 is still recorded, with all the sources it
				// tried.
				for(int j = 0; j < armiesCount && j < listOfSources.Count; ++j) {
					IndexSourceRaiting source = listOfSources[j];
					targetStructur.sumProjDamage += source.localProjDamage;
					targetStructur.sumCasualites += source.localCasualties;
					// Only sources that take losses change syncFactor. Closer arrival times raise
					// it, and the summed casualties are divided by it.
					if(source.localCasualties > 0) {
						maxTime = Mathf.Max(maxTime, source.route.armyTime);
						minTime = Mathf.Min(minTime, source.route.armyTime);
						float normalTimeAtt = maxTime - minTime;
						sumTime += source.route.armyTime - source.route.unitTime;
						// Worked example: arrivals at 10 and 12 with unitTime 2 give sumTime 8 +
						// 10 = 18, and the second source gets syncFactor 1 + 1*(1 - 2/18), about
						// 1.89. The first source always gets 1.
						syncFactor = 1 + factorArmiesCount * Mathf.Max(0f, 1 - normalTimeAtt / sumTime);
						factorArmiesCount++;
					}
					latestArmyTime = Mathf.Max(latestArmyTime, source.route.armyTime);
					// Required damage grows with the latest arrival, because the target keeps
					// regrowing until the last army lands.
					float projDamageNeeded = needDamageToCapture + target.ProjectedGrowth(latestArmyTime) * target.curBuildingArmor;
					LogA(" --- INFO sumProjDamage = " + targetStructur.sumProjDamage + " sumCasualites =" + targetStructur.sumCasualites);
					// Fraction of the required damage covered, clamped at 0: projected 90,
					// casualties 20, syncFactor 1 and 100 needed give 0.7.
					targetStructur.profitDamage = Mathf.Max(
						0,
						(targetStructur.sumProjDamage - (targetStructur.sumCasualites / syncFactor))
						/ projDamageNeeded);
					LogA(" --- INFO syncFactor=" + syncFactor + " projDamageNeeded=" + projDamageNeeded);
					targetStructur.armiesNeededToCapture++;
					targetStructur.sources.Add(source);
					if(targetStructur.profitDamage > 1) {
						targetStructur.viableTarget = true;
						break;
					}
				}
				// Ranges from 1 to 2 when the owner's population ratio lies between 0 and 1, so
				// targets of a depleted owner score up to four times higher through the square.
				float coofPopul = 2.0f - targetPlayer.curPopulation / targetPlayer.maxPopulation;
				float needClicks = target.RatingForCapture + (target.level / 5f);
				// hateFactor for this ID raises the score and stupFactor lowers it, each scaled by
				// this player's maxPopulation.
				float hateMultiplier = 1f + target.hateFactor[ID] / maxPopulation;
				float stupMultiplier = 1f + target.stupFactor[ID] / maxPopulation;
				// Dividing by target._underAttack + 1 halves the score when that value is 1.
				targetStructur.finalProfit = targetStructur.profitDamage * needClicks
					* (hateMultiplier / stupMultiplier) * coofPopul * coofPopul / (target._underAttack + 1);
				listOfTarget.Add(targetStructur);
			}
			LogA("   >INFO targets = " + listOfTarget.Count);
			if(listOfTarget.Count == 0) {
				return ret;
			}
			LevelVO_Player.SortByIndexForTarget(listOfTarget);
			float minProfitDamage = 1f;
			LogA("   >INFO " + currentPolicy + " factorPopulation = " + factorPopulation);
			// Higher factorPopulation lowers the required damage share. Below
			// factorSuccessfulAttack no attack is made at all.
			if(factorPopulation >= factorRisky)
				minProfitDamage = .24f;
			else if(factorPopulation >= factorUseful)
				minProfitDamage = .49f;
			else if(factorPopulation >= factorSuccessfulAttack)
				minProfitDamage = .99f;
			else {
				return ret;
			}
			for(int i = 0; i < listOfTarget.Count; ++i) {
				IndexTargetRaiting target = listOfTarget[i];
				LogA("   >INFO target = " + target.target.nodeID + " profitDamage = " + target.profitDamage + " minProfitDamage=" + minProfitDamage);
				// The first target in sorted order that clears the bar wins. With a bar of 0.49
				// and target speed 0.5 it needs 0.735, so a non-viable target can still be chosen.
				if(target.profitDamage >= (minProfitDamage * (1 + target.target.curBuildingSpeed))) {
					bestTarget = target;
					break;
				}
			}

			if(bestTarget == null) {
				LogA("   >EXIT bestTarget = null");
				// With no target chosen but enough population, the top-ranked target becomes the
				// regroup goal, and AIDoRegroup's result is returned.
				if(factorPopulation >= factorRegrouping) {
					bestTarget = listOfTarget[0];
					return AIDoRegroup();
				}
				return ret;
			}
			string str = string.Empty;
			for(int tindex = 0; tindex < bestTarget.sources.Count; tindex++) {
				IndexSourceRaiting source = bestTarget.sources[tindex];
				_level.Attack(source.route, source.survivalRate);
				str += source.source.nodeID + ", ";
			}
			LogA("   >DONE source = " + str + "bestTarget = " + bestTarget.target.nodeID);
			// Worked example: 3 sources at difficulty 0 give (6 + 3) / 2 = 4 after integer
			// division.
			ret = (baseTimeOutAttack * bestTarget.sources.Count + bestTarget.sources.Count * (factorTimeOutAttack * (difficulty + 1))) / 2;
			LogT("Attack, timeout = " + ret);

			return ret;
		}

		/// <summary>
		/// Incoming attack is converted to units by dividing by the building's armor: population
		/// 20, attack 10 and armor 2 give 15. withSupport also adds supportPower.
		/// </summary>
		float GetSumPopulation(LevelVO_Building building, bool withSupport) {
			if(withSupport)
				return building.currentPopulation + building.supportPower - building.attackPower / building.curBuildingArmor;
			else
				return building.currentPopulation - building.attackPower / building.curBuildingArmor;
		}

		/// <summary>
		/// The minimum garrison shrinks as building speed rises. With maxPopulation 30 and speed
		/// 0.5, a building under attack needs 34.3 and one not under attack needs 20. With
		/// checkUnderAttack false, the under-attack form is always used.
		/// </summary>
		float GetMinPopulation(LevelVO_Building building, bool checkUnderAttack = true) {
			if(checkUnderAttack) {
				float ret;
				if(building.isUnderAttack)
					ret = building.maxPopulation * (4f / (2f + building.curBuildingSpeed * 3f));
				else
					ret = building.maxPopulation * (1f / (0.5f + building.curBuildingSpeed * 2f));
				return ret;
			} else
				return building.maxPopulation * (4f / (2f + building.curBuildingSpeed * 3f));
		}

		/// <summary>
		/// Sends one army from a building with surplus garrison to an own building under attack
		/// that is short of half its minimum. It returns 0 when nothing is sent.
		/// </summary>
		private float AIDoProtect() {
			float ret = 0;
			List<LevelVO_Building> destitute = new List<LevelVO_Building>();
			List<LevelVO_Building> protect = new List<LevelVO_Building>();

			List<LevelVO_Building> buildings = _level.listOfBuildings;

			Log("SUPPORT");

			LevelVO_Building building;
			float sumPopulation = 0;
			float minPopulation = 0;
			for(int i = 0; i < buildings.Count; i++) {
				building = buildings[i];
				if(building.playerID != ID)
					continue;

				sumPopulation = GetSumPopulation(building, false);
				minPopulation = GetMinPopulation(building);
				// Truncating both sides to int means the surplus must be at least one whole unit.
				if((int) sumPopulation > (int) minPopulation) {
					protect.Add(building);
				}

				sumPopulation = GetSumPopulation(building, true);
				minPopulation = GetMinPopulation(building) * 0.5f;
				if((int) sumPopulation < (int) minPopulation && building.isUnderAttack) {
					destitute.Add(building);
				}
			}
			Log("   >INFO protect=" + protect.Count + " destitute=" + destitute.Count);
			// Either list being empty ends the method with 0.
			if(protect.Count == 0 || destitute.Count == 0)
				return ret;

			LevelVO_Building.SortByIndexForSupport(protect);
			LevelVO_Building.SortByIndexForProtect(destitute);

			List<IndexSupportRating> list = new List<IndexSupportRating>();

			LevelVO_Building destituteBuilding;
			for(int i = 0; i < destitute.Count; ++i) {
				destituteBuilding = destitute[i];
				sumPopulation = GetSumPopulation(destituteBuilding, true);
				minPopulation = GetMinPopulation(destituteBuilding) * 0.5f;
				for(int j = 0; j < protect.Count; ++j) {
					building = protect[j];
					// The deficit is the same for every donor of this building. It is negative
					// when sumPopulation already exceeds the half minimum.
					float needPopulation = minPopulation - sumPopulation;
					float haveSupport = building.ProjectedArmySize;
					LevelVO_Building.Route route = building.GetRoute(destituteBuilding, false);
					if(route == null)
						continue;
					float survivalRate = Mathf.Max(0, 1 - ((float) route.casualties / building.ProjectedArmySize));
					Log("haveSupport=" + haveSupport + " survivalRate=" + survivalRate);
					// Transfers that would lose more than two thirds of the army are dropped.
					if(survivalRate < 0.33f) {
						continue;
					}
					IndexSupportRating item = new IndexSupportRating();
					item.route = route;
					item.survivalRate = survivalRate;
					// Score is the deficit plus the survivors that arrive, weighted by the
					// receiving building's RatingForProtect.
					item.profitSupport = (needPopulation + haveSupport * survivalRate) * destituteBuilding.RatingForProtect;

					Log("profitSupport=" + item.profitSupport);
					list.Add(item);
				}
			}

			if(list.Count == 0) {
				Log("   >EXIT listOfSupports=0");
				return ret;
			}

			LevelVO_Player.SortByIndexForSupport(list);

			// Only the single best pair is launched in each call.
			_level.Attack(list[0].route, list[0].survivalRate);

			// Worked example: difficulty 0 gives (5 - 2) / 2 = 1, and difficulty 2 gives (15 - 2)
			// / 2 = 6.
			ret = (factorTimeOutSupport * (difficulty + 1) - baseTimeOutSupport) / 2;
			LogT("Protect, timeout = " + ret);
			Log("   >DONE supportTarget=" + list[0].route.Target.ID);
			return ret;
		}

		/// <summary>
		/// Gathers armies in the own building best placed to attack bestTarget by sending one other
		/// building's army to it. It needs bestTarget to be set first, which only AIDoAttack does.
		/// </summary>
		private float AIDoRegroup() {
			float ret = 0;

			Log("REGROUP");
			if(bestTarget == null) {
				Log("   >EXIT bestTarget=0");
				return ret;
			}

			List<LevelVO_Building> regroups = new List<LevelVO_Building>();
			List<LevelVO_Building> buildings = _level.listOfBuildings;
			List<IndexSourceRaiting> listOfAccum = new List<IndexSourceRaiting>();
			for(int i = 0; i < buildings.Count; ++i) {
				LevelVO_Building building = buildings[i];
				if(building.playerID != ID) {
					continue;
				}

				float sumPopulation = GetSumPopulation(building, false);
				float minPopulation = GetMinPopulation(building, false);
				if((int) sumPopulation < (int) minPopulation)
					continue;
				// Buildings that barely grow are left out of regrouping.
				if(building.curBuildingSpeed < 0.1f)
					continue;
				// Added before the route check, so a building with no route to the target still
				// counts toward the minimum of two and can still reinforce the accumulator.
				regroups.Add(building);

				LevelVO_Building.Route route = building.GetRoute(bestTarget.target, false);
				if(route == null)
					continue;
				IndexSourceRaiting item = new IndexSourceRaiting();
				item.route = route;
				item.source = building;
				// Stronger, faster armies with fewer losses and shorter trips to the target rank
				// higher. The top one becomes the accumulator.
				item.index = building.curArmyArmor * building.curArmyPower * building.curArmySpeed
					/ route.casualties
					/ route.unitTime;
				listOfAccum.Add(item);
				Log("   >INFO " + item.source.ID + " :" + route.casualties + " :" + item.index);
			}

			// Regrouping needs at least one other building to send from.
			if(regroups.Count < 2) {
				Log("   >EXIT my<2");
				return ret;
			}

			if(listOfAccum.Count == 0) {
				Log("   >EXIT listOfAccum=0");
				return ret;
			}

			LevelVO_Player.SortByIndexForSource(listOfAccum);

			IndexSourceRaiting accum = listOfAccum[0];

			List<IndexSupportRating> listOfSupport = new List<IndexSupportRating>();
			for(int i = 0; i < regroups.Count; i++) {
				LevelVO_Building source = regroups[i];
				if(accum.source == source)
					continue;
				LevelVO_Building.Route route = source.GetRoute(accum.source, false);
				if(route == null)
					continue;

				float sumPopulation = GetSumPopulation(source, false);
				float minPopulation = GetMinPopulation(source, false);
				// Equality fails here, although it passes the entry test above, so a building
				// exactly at its minimum is listed but never sends.
				if((int) sumPopulation <= (int) minPopulation)
					continue;

				IndexSupportRating item = new IndexSupportRating();
				item.route = route;
				item.survivalRate = Mathf.Max(0, 1f
					- ((float) route.casualties / source.ProjectedArmySize));

				// Surviving units per unit of travel time: survival 0.8, army 20 and unitTime 4
				// give 4.
				item.profitSupport = item.survivalRate
					* source.ProjectedArmySize / route.unitTime;

				listOfSupport.Add(item);
			}

			if(listOfSupport.Count == 0) {
				Log("   >EXIT listOfSupport=0");
				return ret;
			}

			LevelVO_Player.SortByIndexForSupport(listOfSupport);

			Log("   >DONE regroupTarget=" + listOfSupport[0].route.Target.ID);
			_level.Attack(listOfSupport[0].route, listOfSupport[0].survivalRate);

			// Worked example: difficulty 0 gives (5 - 2) / 2 = 1.
			ret = (factorTimeOutRegroup * (difficulty + 1) - baseTimeOutRegroup) / 2;
			LogT("Regroup, timeout = " + ret);
			return ret;
		}

		/// <summary>
		/// Moves an army from a building above midBuildingLevel to a lower building whose support
		/// does not yet cover its upgrade cost, scoring by RatingForUpgrade. It returns 0 when
		/// nothing is sent.
		/// </summary>
		private float AIDoUpgrade() {
			float ret = 0;
			List<LevelVO_Building> destitute = new List<LevelVO_Building>();
			List<LevelVO_Building> upgrade = new List<LevelVO_Building>();

			List<LevelVO_Building> buildings = _level.listOfBuildings;

			Log("UPGRADE - " + midBuildingLevel);

			LevelVO_Building building;
			float sumPopulation = 0;
			float minPopulation = 0;
			for(int i = 0; i < buildings.Count; ++i) {
				building = buildings[i];
				if(building.playerID != ID)
					continue;

				sumPopulation = GetSumPopulation(building, false);
				minPopulation = GetMinPopulation(building);
				if(building.level > midBuildingLevel && (int) sumPopulation > (int) minPopulation) {
					upgrade.Add(building);
				}

				sumPopulation = GetSumPopulation(building, true);
				minPopulation = GetMinPopulation(building, false);
				// Receivers are below the middle level, above the under-attack-form minimum once
				// support is counted, and still short of their upgrade cost.
				if(building.level < midBuildingLevel && (int) sumPopulation > (int) minPopulation
					&& building.supportPower < building.curCostUpgrade)
				{
					destitute.Add(building);
				}
				// Also receives buildings that barely grow and are not yet at the level cap. A
				// building meeting both tests is listed twice, and its pairs are scored twice.
				if(building.curBuildingSpeed < 0.1f && building.level < _level.maximumBuildingLevel
					&& building.supportPower < building.curCostUpgrade)
				{
					destitute.Add(building);
				}
			}
			Log("   >INFO upgrade=" + upgrade.Count + " destitute=" + destitute.Count);
			if(upgrade.Count == 0)
				return ret;
			if(destitute.Count == 0)
				return ret;

			LevelVO_Building.SortByIndexForSupport(upgrade);
			LevelVO_Building.SortByIndexForUpgrade(destitute);

			List<IndexSupportRating> list = new List<IndexSupportRating>();

			LevelVO_Building destituteBuilding;
			for(int i = 0; i < destitute.Count; ++i) {
				destituteBuilding = destitute[i];
				sumPopulation = GetSumPopulation(destituteBuilding, true);
				for(int j = 0; j < upgrade.Count; ++j) {
					building = upgrade[j];
					// Units still needed to upgrade and refill: cost 20, maxPopulation 30 and 35
					// present give 15.
					float needPopulation = destituteBuilding.curCostUpgrade + destituteBuilding.maxPopulation - sumPopulation;
					float haveSupport = building.ProjectedArmySize;
					LevelVO_Building.Route route = building.GetRoute(destituteBuilding, false);
					if(route == null)
						continue;
					float survivalRate = Mathf.Max(0, 1 - ((float) route.casualties / building.ProjectedArmySize));
					Log("haveUpgrade=" + haveSupport + " survivalRate=" + survivalRate);
					// Upgrade transfers demand at least 0.67 survival, stricter than the 0.33 used
					// for protection.
					if(survivalRate < 0.67f) {
						continue;
					}
					IndexSupportRating item = new IndexSupportRating();
					item.route = route;
					item.survivalRate = survivalRate;
					item.profitSupport = (needPopulation + haveSupport * survivalRate) * destituteBuilding.RatingForUpgrade;

					Log("profitUpgrade=" + item.profitSupport);
					list.Add(item);
				}
			}

			if(list.Count == 0) {
				Log("   >EXIT listOfSupports=0");
				return ret;
			}

			LevelVO_Player.SortByIndexForSupport(list);

			_level.Attack(list[0].route, list[0].survivalRate);

			// Worked example: difficulty 0 gives (5 - 1) / 2 = 2.
			ret = (factorTimeOutSupport * (difficulty + 1) - baseTimeOutUpgrade) / 2;
			LogT("Upgrade, timeout = " + ret);
			Log("   >DONE supportTarget=" + list[0].route.Target.ID);
			return ret;
		}

		/// <summary>
		/// Each of its four thresholds is the lowest of the three policies. With
		/// factorSuccessfulAttack at 0, AIDoAttack's gate passes for any factorPopulation of 0 or
		/// more.
		/// </summary>
		private float AggressiveMove() {
			float ret = 0;
			factorSuccessfulAttack = 0f;
			factorUseful = 0.50f;
			factorRisky = 0.66f;
			factorRegrouping = 0.75f;
			float t = ShadowMath.RandomValue(1f);
			// A draw below 0.5 tries attack first, 0.5 to 0.75 tries upgrade first, and anything
			// else tries protect first. Later actions run only while the delay is still 0 or
			// below.
			if(t < 0.50f) {
				ret += AIDoAttack();
				if(ret <= 0)
					ret += AIDoProtect();
				if(ret <= 0)
					ret += AIDoUpgrade();
				// If no action acts, the AI waits 1 before thinking again.
				if(ret <= 0)
					ret += 1;
			} else if(t < 0.75f) {
				ret += AIDoUpgrade();
				if(ret <= 0)
					ret += AIDoProtect();
				if(ret <= 0)
					ret += AIDoAttack();
				if(ret <= 0)
					ret += 1;
			} else {
				ret += AIDoProtect();
				if(ret <= 0)
					ret += AIDoUpgrade();
				if(ret <= 0)
					ret += AIDoAttack();
				if(ret <= 0)
					ret += 1;
			}
			return ret;
		}

		/// <summary>
		/// Mid-range thresholds. A draw below 0.33 tries attack first, below 0.66 upgrade first,
		/// and otherwise protect first.
		/// </summary>
		private float ExpansiveMove() {
			float ret = 0;
			factorSuccessfulAttack = 0.25f;
			factorUseful = 0.66f;
			factorRisky = 0.75f;
			factorRegrouping = 0.85f;
			float t = ShadowMath.RandomValue(1f);
			if(t < 0.33f) {
				ret += AIDoAttack();
				if(ret <= 0)
					ret += AIDoUpgrade();
				if(ret <= 0)
					ret += AIDoProtect();
				if(ret <= 0)
					ret += 1;
			} else if(t < 0.66f) {
				ret += AIDoUpgrade();
				if(ret <= 0)
					ret += AIDoProtect();
				if(ret <= 0)
					ret += AIDoAttack();
				if(ret <= 0)
					ret += 1;
			} else {
				ret += AIDoProtect();
				if(ret <= 0)
					ret += AIDoUpgrade();
				if(ret <= 0)
					ret += AIDoAttack();
				if(ret <= 0)
					ret += 1;
			}
			return ret;
		}

		/// <summary>
		/// Highest thresholds, so attacks need the fullest population. A draw below 0.25 tries
		/// attack first, below 0.75 protect first, and otherwise upgrade first.
		/// </summary>
		private float DefensiveMove() {
			float ret = 0;
			factorSuccessfulAttack = 0.50f;
			factorUseful = 0.85f;
			factorRisky = 0.95f;
			factorRegrouping = 0.95f;

			float t = ShadowMath.RandomValue(1f);
			if(t < 0.25f) {
				ret += AIDoAttack();
				if(ret <= 0)
					ret += AIDoProtect();
				if(ret <= 0)
					ret += AIDoUpgrade();
				if(ret <= 0)
					ret += 1;
			} else if(t < 0.75f) {
				ret += AIDoProtect();
				if(ret <= 0)
					ret += AIDoUpgrade();
				if(ret <= 0)
					ret += AIDoAttack();
				if(ret <= 0)
					ret += 1;
			} else {
				ret += AIDoUpgrade();
				if(ret <= 0)
					ret += AIDoProtect();
				if(ret <= 0)
					ret += AIDoAttack();
				if(ret <= 0)
					ret += 1;
			}
			return ret;
		}

		private void AIDoThink() {
			float timeOutInc = 0;

			// The average counts one more than activePlayers in its divisor.
			float midResources = allResources / (activePlayers + 1);
			// Rerolled on every think, even on frames where timeOut has not run out.
			maxArmiesAttack = 2 + ShadowMath.RandomValue(3);

			// Worked example: population 30 of limit 60 and maximum 100, with resources at or
			// above average, gives 0.165 + 0.099 + 0.33 = 0.594.
			factorPopulation = 0.33f * curPopulation / limPopulation
				+ 0.33f * curPopulation / maxPopulation
				+ 0.33f * Mathf.Min(1, curResources / midResources);

			// The rules run in order, so a later match overrides an earlier one. A player that is
			// both strongest and weakest and above average resources ends up Defensive.
			if(curResources > midResources && strongestID == ID) {
				currentPolicy = Policy.Aggressive;
			}
			if(strongestID != ID && weakestID != ID) {
				currentPolicy = Policy.Expansive;
			}
			if(curResources > midResources && weakestID == ID) {
				currentPolicy = Policy.Defensive;
			}

			// Overshoot below zero carries over: a timeOut of -0.1 plus a delay of 4 becomes 3.9.
			if(timeOut <= 0) {
				bestTarget = null;
				switch(currentPolicy) {
					case Policy.Aggressive:
						timeOutInc = AggressiveMove();
						break;
					case Policy.Expansive:
						timeOutInc = ExpansiveMove();
						break;
					case Policy.Defensive:
						timeOutInc = DefensiveMove();
						break;
				}
				timeOut += timeOutInc;
			}

			// Runs every think, so timeOut keeps falling between moves.
			timeOut -= Model_Level.deltaFrameTime;
		}

		/// <summary>
		/// Empty body, so log text passed to Log, LogA or LogT is built and then dropped.
		/// </summary>
		private void Log(string str) {
		}

		private void LogA(string str) {
		}

		private void LogT(string str) {
		}

		/// <summary>
		/// Must run before WriteSave or ClearSave, which use the fields created here. The current
		/// in-memory values are passed when each field is created and kept where no save exists;
		/// saved values are read back into the player.
		/// </summary>
		public override void ReadSave() {
			pfIsDead = new PrefsFieldInt(Prefs.IsDead.ToPrefsKey(), (dead ? 1 : 0));
			pfIsSleep = new PrefsFieldInt(Prefs.IsSleep.ToPrefsKey(), (sleep ? 1 : 0));
			pfIsAI = new PrefsFieldInt(Prefs.IsAI.ToPrefsKey(), (AI ? 1 : 0));
			pfTimeOut = new PrefsFieldFloat(Prefs.TimeOut.ToPrefsKey(), timeOut);
			dead = pfIsDead.value == 1;
			sleep = pfIsSleep.value == 1;
			AI = pfIsAI.value == 1;
			timeOut = pfTimeOut.value;

			// Relies on the constructor having already sized _counters. Enum.GetValues returns
			// members in ascending order, so each new field lands at its member's index.
			this._pfCounters = new List<PrefsFieldInt>();
			foreach(Counters counter in System.Enum.GetValues(typeof(Counters))) {
				this._pfCounters.Add(new PrefsFieldInt(counter.ToPrefsKey(), _counters[(int) counter]));
				_counters[(int) counter] = _pfCounters[(int) counter].value;
			}
		}

		/// <summary>
		/// Copies the flags, timeOut and every counter into the fields ReadSave created, using the
		/// same Counters indexing.
		/// </summary>
		public override void WriteSave() {
			pfIsDead.value = (dead ? 1 : 0);
			pfIsSleep.value = (sleep ? 1 : 0);
			pfIsAI.value = (AI ? 1 : 0);
			pfTimeOut.value = timeOut;

			foreach(Counters counter in System.Enum.GetValues(typeof(Counters))) {
				_pfCounters[(int) counter].value = _counters[(int) counter];
			}
		}

		/// <summary>
		/// Calls Del on every field ReadSave created. The player's in-memory flags and counters
		/// keep their current values.
		/// </summary>
		public override void ClearSave() {
			pfIsDead.Del();
			pfIsSleep.Del();
			pfIsAI.Del();
			pfTimeOut.Del();

			foreach(Counters counter in System.Enum.GetValues(typeof(Counters))) {
				_pfCounters[(int) counter].Del();
			}
		}
		#endregion
	}
}
