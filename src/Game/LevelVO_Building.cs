/*
 * Models a capturable building that grows population, levels up, shoots enemy units in range and
 * changes owner when hostile units wear its garrison down. Static tables indexed by building type
 * and by level minus one give every stat, and the cur* properties scale them by the owning
 * player's multipliers. SyncUpdate runs growth, upgrades and shots each sync step, Defence is
 * applied once per arriving unit, and the index properties and GetRoute score buildings and paths
 * from these stats. UpdateSpriteset must run whenever type, owner or level changes, and ReadSave
 * must run before WriteSave or ClearSave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using strange.extensions.signal.impl;

namespace MiroLor.Blitz.Game
{
    public class LevelVO_Building : LevelVO
    {
		/// <summary>
		/// Values index the first dimension of every per-type table below, so their order must
		/// match the row order; Count equals the six rows.
		/// </summary>
		public enum Type
		{
            Town,
            Fort,
            Stable,
            Forge,
            Cannon,
            Outpost,
            Count,
		}

        #region Static

        public static List<SFSpriteset> spritesetCannon;
        public static List<SFSpriteset> spritesetForge;
        public static List<SFSpriteset> spritesetFort;
        public static List<SFSpriteset> spritesetOutpost;
        public static List<SFSpriteset> spritesetStable;
        public static List<SFSpriteset> spritesetTown;

        /// <summary>
        /// Only Stable maps to Strong; no row gives Runner.
        /// </summary>
        public static LevelVO_Army.Type[] armyType =
		{
		    LevelVO_Army.Type.Normal,
		    LevelVO_Army.Type.Normal,
		    LevelVO_Army.Type.Strong,
		    LevelVO_Army.Type.Normal,
		    LevelVO_Army.Type.Normal,
		    LevelVO_Army.Type.Normal,
		};

        /// <summary>
        /// Population cap per level, with columns for levels 1 to 5: a level-3 Fort holds 30, and
        /// column 4 also serves as limPopulation.
        /// </summary>
        public static float[][] initialPopulation =
		{
            new float[] { 10, 20, 40, 60, 80},
            new float[] { 10, 20, 30, 50, 90},
            new float[] { 10, 20, 30, 40, 50},
            new float[] { 10, 20, 30, 40, 50},
            new float[] { 10, 20, 30, 40, 50},
            new float[] { 10, 20, 30, 40, 50},
		};

        /// <summary>
        /// Kill range per level, the same for every type; CheckZone also uses it to measure how
        /// much of a route lies in range.
        /// </summary>
        public static float[][] radiusEffect =
		{
            new float[] { 180, 240, 360, 540, 1080},
            new float[] { 180, 240, 360, 540, 1080},
            new float[] { 180, 240, 360, 540, 1080},
            new float[] { 180, 240, 360, 540, 1080},
            new float[] { 180, 240, 360, 540, 1080},
            new float[] { 180, 240, 360, 540, 1080},
		};

        /// <summary>
        /// chargeAction a shot costs: a level-1 Town with player factor 1 gains 2 per unit of
        /// deltaFrameTime, and because the check compares whole numbers, it fires once the charge
        /// reaches 61.
        /// </summary>
        public static float[][] costEffect =
		{
		    new float[] {60, 30, 15, 9, 6},
            new float[] {20, 10, 5, 3, 2},
            new float[] {60, 30, 15, 9, 6},
            new float[] {30, 20, 10, 6, 4},
            new float[] {90, 60, 30, 15, 9},
            new float[] {40, 20, 10, 6, 4},
		};

        /// <summary>
        /// chargeUpgrade needed to leave the current level; the fifth column is read only at level
        /// 5, where the charge is spent without a level change.
        /// </summary>
        public static float[][] costUpgrade =
		{
            new float[] {10, 20, 30, 40, 40},
            new float[] {20, 30, 40, 50, 50},
            new float[] {30, 40, 50, 60, 60},
            new float[] {40, 50, 60, 70, 70},
            new float[] {50, 60, 70, 80, 80},
            new float[] {60, 70, 80, 90, 90},
		};

        /// <summary>
        /// Per-type weights multiplied into the matching index properties below; ratingForCapture
        /// is read only through RatingForCapture.
        /// </summary>
        public static float[] ratingForAttack =
		{
            0.5f,
            0.5f,
            0.5f,
            0.5f,
            0.8f,
            0.5f,
		};

        public static float[] ratingForProtect =
		{
            0.7f,
            0.7f,
            0.7f,
            0.7f,
            0.8f,
            0.7f,
		};

        public static float[] ratingForSupport =
		{
            0.9f,
            0.9f,
            0.9f,
            0.9f,
            0.8f,
            0.9f,
		};

        public static float[] ratingForUpgrade =
		{
            0.9f,
            0.9f,
            0.9f,
            0.9f,
            0.9f,
            0.9f,
		};

        public static float[] ratingForCapture =
		{
            0.7f,
            0.9f,
            0.7f,
            0.7f,
            0.7f,
            0.7f,
		};

        /// <summary>
        /// Army stats per type and level, multiplied by the player's factors in the curArmy*
        /// properties; LevelVO_Army copies them every frame.
        /// </summary>
        public static float[][] armyArmor =
		{
            new float[] {1, 2, 4, 6, 8}, // town
            new float[] {10, 20, 40, 60, 80}, // fort
            new float[] {15, 25, 35, 50, 65}, // stable
            new float[] {10, 20, 40, 70, 100}, // forge
            new float[] {20, 30, 50, 80, 100}, // cannon
            new float[] {20, 30, 50, 80, 100}, // outpost
		};
        public static float[][] armyPower =
		{
            new float[] {6, 12, 24, 36, 48}, // town
            new float[] {30, 60, 120, 180, 240}, // fort
            new float[] {15, 25, 35, 50, 65}, // stable
            new float[] {10, 20, 40, 70, 100}, // forge
            new float[] {20, 30, 50, 80, 100}, // cannon
            new float[] {20, 30, 50, 80, 100}, // outpost
		};

        /// <summary>
        /// Speed falls with level, so bigger buildings send slower armies that also spawn more
        /// slowly: with player factor 1, level 1 moves at 1.5 × 60 = 90 and level 5 at 18.
        /// </summary>
        public static float[][] armySpeed =
        {
            new float[] {1.5f, 1.2f, 0.9f, 0.6f, 0.3f}, // town
            new float[] {1.5f, 1.2f, 0.9f, 0.6f, 0.3f}, // fort
            new float[] {1.5f, 1.2f, 0.9f, 0.6f, 0.3f}, // stable
            new float[] {1.5f, 1.2f, 0.9f, 0.6f, 0.3f}, // forge
            new float[] {1.5f, 1.2f, 0.9f, 0.6f, 0.3f}, // cannon
            new float[] {1.5f, 1.2f, 0.9f, 0.6f, 0.3f}, // outpost
        };

        public static float BaseSpeedArmy = 60f;

        /// <summary>
        /// Divides each hostile unit's power in Defence: a power-6 unit against armor 100 removes
        /// 0.06 population.
        /// </summary>
        public static float[][] buildingArmor =
        {
            new float[] {100, 200, 400, 600, 1000}, // town
            new float[] {100, 200, 400, 600, 1000}, // fort
            new float[] {100, 200, 400, 600, 1000}, // stable
            new float[] {150, 250, 500, 800, 1200}, // forge
            new float[] {80, 160, 320, 480, 800}, // cannon
            new float[] {100, 200, 400, 600, 1000}, // outpost
        };

        public static float[][] buildingPower =
		{
            new float[] {2, 4, 8, 12, 16}, // town
            new float[] {2, 4, 8, 12, 16}, // fort
            new float[] {2, 4, 8, 12, 16}, // stable
            new float[] {2, 4, 8, 12, 16}, // forge
            new float[] {2, 4, 8, 12, 16}, // cannon
            new float[] {1.5f, 3, 6, 9, 12}, // outpost
		};
        /// <summary>
        /// Growth per unit of deltaFrameTime; level 5 is 0, so a top-level building neither grows
        /// nor charges upgrades, and its potResources drops to 0.
        /// </summary>
        public static float[][] buildingSpeed =
        {
            new float[] {1.5f, 1.2f, 0.9f, 0.6f, 0f}, // town
            new float[] {1.5f, 1.2f, 0.9f, 0.6f, 0f}, // fort
            new float[] {1.5f, 1.2f, 0.9f, 0.6f, 0f}, // stable
            new float[] {1.5f, 1.2f, 0.9f, 0.6f, 0f}, // forge
            new float[] {1.5f, 1.2f, 0.9f, 0.6f, 0f}, // cannon
            new float[] {1.5f, 1.2f, 0.9f, 0.6f, 0f}, // outpost
        };

		#endregion

        /// <summary>
        /// Index into every building's listOfRoutes when this building is the target.
        /// </summary>
        public int ID = -1;
        public int nodeID = -1;

        public int level = 1;
        public Type type;

        public float currentPopulation { get; set; } // population actually in the building and stationed for defense
        public float reservePopulation { get; set; } // population meant to be allocated by this building for action
        
        public List<UISpriteData> spritesetLevels { get; private set; }
        public List<UISpriteData> spritesetArmies { get; private set; }

        PrefsFieldInt pfCurrentPlayerID;
        PrefsFieldInt pfCurrentLevel;
        PrefsFieldFloat pfCurrentPopulation;
        PrefsFieldFloat pfReservePopulation;
        PrefsFieldFloat pfChargeUpgrade;
        PrefsFieldFloat pfChargeAction;

        public int playerID = 0;

        /// <summary>
        /// Sent at the end of every SyncUpdate.
        /// </summary>
        public Signal<LevelVO_Building> changedState = new Signal<LevelVO_Building>();
        /// <summary>
        /// Sent once for each level gained.
        /// </summary>
        public Signal<LevelVO_Building> changedLevel = new Signal<LevelVO_Building>();
        /// <summary>
        /// Carries the position of each unit this building kills.
        /// </summary>
        public Signal<Vector2> shot = new Signal<Vector2>();
        /// <summary>
        /// Sent on a hostile hit, at most once per 2 s of timerBattle.
        /// </summary>
        public Signal fight = new Signal();
        /// <summary>
        /// Sent only when Selected is set to true.
        /// </summary>
        public Signal select = new Signal();
        public Signal attack = new Signal();

        private bool selected = false;
        private bool targeted = false;

		public LevelVO_Army.Type curArmyType
		{
            get { return armyType[(int)type]; }
		}

        /// <summary>
        /// The tables hold five levels, so MaxLevel must stay at 5 or below and MinLevel at 1 or
        /// above.
        /// </summary>
        public bool isMaxLevel { get { return level >= MaxLevel; } }
        public bool isMinLevel { get { return level <= MinLevel; } }

        public static int MaxLevel = 5;
        public static int MinLevel = 1;

        public bool isHumanBuilding { get { return _level.IsHuman(playerID); } }
        /// <summary>
        /// Number of other awake players that own at least one neighbour, recomputed in each
        /// SyncUpdate; it does not count actual hits.
        /// </summary>
        public int _underAttack = 0;
        public bool isUnderAttack { get { return _underAttack > 0; } }

        /// <summary>
        /// Fractions of the way to the next level and the next shot; they can pass 1 slightly,
        /// because the spending loops compare whole numbers.
        /// </summary>
        public float progressUpgradeValue { get { return chargeUpgrade / curCostUpgrade; } }
        public float progressEffectValue { get { return chargeAction / curCostEffect; } }

        public LevelVO_Player currentPlayer { get { return _level.players[playerID]; } }


        /// <summary>
        /// Cap at the current level, while limPopulation is always the level-5 cap.
        /// </summary>
        public float maxPopulation { get { return initialPopulation[(int)type][level - 1]; } }
        public float limPopulation { get { return initialPopulation[(int)type][4]; } }

        public float CurrentRadiusEffect { get { return radiusEffect[(int)type][level - 1]; } }

        public float curCostEffect { get { return costEffect[(int)type][level - 1]; } }
        public float curCostUpgrade { get { return costUpgrade[(int)type][level - 1]; } }

        public float RatingForAttack { get { return ratingForAttack[(int)type]; } }
        public float RatingForProtect { get { return ratingForProtect[(int)type]; } }
        public float RatingForSupport { get { return ratingForSupport[(int)type]; } }
        public float RatingForUpgrade { get { return ratingForUpgrade[(int)type]; } }
        public float RatingForCapture { get { return ratingForCapture[(int)type]; } }

        /// <summary>
        /// Table value scaled by the owner's multiplier, so a change of owner changes every stat at
        /// once.
        /// </summary>
        public float curArmyArmor { get { return armyArmor[(int)type][level - 1] * currentPlayer.armyArmor; } }
        public float curArmyPower { get { return armyPower[(int)type][level - 1] * currentPlayer.armyPower; } }
        public float curArmySpeed { get { return armySpeed[(int)type][level - 1] * currentPlayer.armySpeed; } }

        public float curBuildingArmor { get { return buildingArmor[(int)type][level - 1] * currentPlayer.buildingArmor; } }
        public float curBuildingPower { get { return buildingPower[(int)type][level - 1] * currentPlayer.buildingPower; } }
        public float curBuildingSpeed { get { return buildingSpeed[(int)type][level - 1] * currentPlayer.buildingSpeed; } }

        public static void SortByIndexForAttack(List<LevelVO_Building> list)
        {
            // Sorts in descending order, so the highest score comes first.
            list.Sort((a,b)=>{return b.IndexForAttack.CompareTo(a.IndexForAttack);});
        }
        public float IndexForAttack
		{
			get
			{
                // under turns attackPower into population units and subtracts supportPower: with
                // attackPower 200, armor 100, support 0 and 8 inside, ratio = 9 / 3 = 3, and a
                // Town scores 1.5.
                float under = attackPower / curBuildingArmor - supportPower;
                float over = currentPopulation;
                float ratio = (over + 1) / (under + 1);
                return ratio * ratingForAttack[(int)type];
			}
		}

        public static void SortByIndexForSupport(List<LevelVO_Building> list)
        {
            list.Sort((a, b) => { return b.IndexForSupport.CompareTo(a.IndexForSupport); });
        }
        /// <summary>
        /// Same ratio as IndexForAttack, weighted by ratingForSupport instead.
        /// </summary>
        public float IndexForSupport
        {
            get
            {
                float under = attackPower / curBuildingArmor - supportPower;
                float over = currentPopulation;
                float ratio = (over + 1) / (under + 1);
                return ratio * ratingForSupport[(int)type];
            }
        }

        public static void SortByIndexForProtect(List<LevelVO_Building> list)
        {
            list.Sort((a, b) => {
                // Higher level comes first; IndexForProtect only orders buildings of equal level.
                if (a.level != b.level)
                    return b.level.CompareTo(a.level);
                
                return b.IndexForProtect.CompareTo(a.IndexForProtect); });
        }
        public float IndexForProtect
        {
            get
            {
                float under = attackPower / curBuildingArmor - supportPower;
                float over = currentPopulation;
                // Inverse of the attack ratio: the example above gives 3 / 9 × 0.7 ≈ 0.23, so
                // buildings under more pressure relative to their garrison score higher.
                float ratio = (under + 1) / (over + 1);
                return ratio * ratingForProtect[(int)type];
            }
        }

        public static void SortByIndexForUpgrade(List<LevelVO_Building> list)
        {
            list.Sort((a, b) => { return b.IndexForUpgrade.CompareTo(a.IndexForUpgrade); });
        }
        public float IndexForUpgrade
        {
            get
            {
                // Fill ratio divided by level: 30 of 40 at level 3 gives 0.25 × 0.9 = 0.225, so
                // full low-level buildings score higher.
                float ratio = currentPopulation / maxPopulation / level;
                return ratio * ratingForUpgrade[(int)type];
            }
        }

        /// <summary>
        /// Each is a product of four stats, so a zero in any factor makes the whole value zero.
        /// </summary>
        public float actResources { get { return currentPopulation * curArmyArmor * curArmyPower * curArmySpeed; } }
        public float potResources { get { return (maxPopulation + limPopulation) * curBuildingArmor * curBuildingPower * curBuildingSpeed; } }

        public float RatioPopulation { get { return currentPopulation / maxPopulation; } }

        public float NeedDamageToCapture { get { return currentPopulation * curBuildingArmor; } }
        public float ExistsDamageToCapture { get { return (attackPower - supportPower) / curBuildingArmor; } }

        /// <summary>
        /// A getter with a side effect: each read removes half the garrison, rounded up, so 23
        /// yields 12 and leaves 11; read it once per army. ProjectedArmySize gives the same count
        /// without removing anything.
        /// </summary>
        public int GetArmyUnits { get { int result = Mathf.CeilToInt(currentPopulation / 2f); currentPopulation -= result; return result; } }

        public int ProjectedGrowth(float time)
        {
            // Above the cap the building does not grow, so no gain is projected.
            if (maxPopulation < currentPopulation)
                return 0;

            // Capped by free room and by speed × time, both truncated: cap 40, 33.5 inside, speed
            // 0.9 and time 10 give min(6, 9) = 6.
            return Mathf.Min((int)(maxPopulation - currentPopulation), (int)(time * curBuildingSpeed));
        }

		public int ProjectedArmySize { get { return Mathf.CeilToInt(currentPopulation / 2f); } }
		public float ProjectedArmyDamage { get { return ProjectedArmySize * curArmyPower; } }

        public bool Selected
        {
            get { return selected; }
            // select fires before the field changes, and only when the value is true.
            set{ if (value) select.Dispatch(); selected = value; }
        }
        public bool Targeted
        {
            get { return targeted; }
            set { targeted = value; }
        }

        float chargeUpgrade;
        float chargeAction;

        float timerBattle;

        /// <summary>
        /// Per-player values: hateFactor[p] on a building grows when its units hit a building owned
        /// by p and is cleared on this building's capture; stupFactor[p] grows by an army's full
        /// reserve at launch and by 1 per hostile hit, and decays in SyncUpdate.
        /// </summary>
        public float[] hateFactor;
        public float[] stupFactor;

        /// <summary>
        /// Read by the index properties and ExistsDamageToCapture.
        /// </summary>
        public float supportPower;
        public float attackPower;

        /// <summary>
        /// Indexed by target building ID; a null entry means no route to that building, and
        /// GetRoute then returns null.
        /// </summary>
        public List<Route>[] listOfRoutes;
        public List<Neighbor> listOfNeighbors;
        public Neighbor prevNeighbor;

		public LevelVO_Building(Model_Level level)
		{
            _level = level;

            currentPopulation = 0;
            reservePopulation = 0;

            // Sized by maxPlayers so that any player ID can index them.
            hateFactor = new float[LevelVO_Player.maxPlayers];
            stupFactor = new float[LevelVO_Player.maxPlayers];

            listOfNeighbors = new List<Neighbor>();
        }

        public override void Update()
        {
            base.Update();

            // Counts real time, so the fight throttle does not depend on the sync step.
            if (timerBattle > 0)
                timerBattle -= Time.deltaTime;
        }
        public override void SyncUpdate()
        {
            base.SyncUpdate();

			// Compares whole parts, so 39.5 of 40 still grows and can end slightly above the cap.
			if(curBuildingSpeed > 0f && (int)currentPopulation < (int)maxPopulation)
			{
                currentPopulation += curBuildingSpeed * Model_Level.deltaFrameTime;
            }

            // Upgrades charge only once the building is full and its owner is awake, at the same
            // rate as growth.
            if (curBuildingSpeed > 0f && (int)currentPopulation >= (int)maxPopulation && !currentPlayer.sleep)
            {
                chargeUpgrade += curBuildingSpeed * Model_Level.deltaFrameTime;
            }

            if (curBuildingPower > 0f)
            {
                chargeAction += curBuildingPower * Model_Level.deltaFrameTime;
            }

            // Any excess, for example from arriving friendly units, drains into upgrade charge: 6
            // over the cap with a step of 0.5 moves 6 × 0.5 × 0.1 + 1 = 1.3 units, and the + 1
            // keeps small excesses draining.
            if ((int)currentPopulation > (int)maxPopulation)
            {
                float units = (currentPopulation - maxPopulation) * Model_Level.deltaFrameTime * .1f + 1f;
                currentPopulation -= units;
                chargeUpgrade += units;
            }

            // The cost is re-read on each pass, so one large charge can gain several levels: a
            // level-1 Town with 35 pays 10 (level 2), then 20 (level 3), and keeps 5.
            while ((int)chargeUpgrade > (int)curCostUpgrade)
            {
                chargeUpgrade -= curCostUpgrade;

                // At MaxLevel the charge is still spent, so it cannot grow without bound.
                if (level == MaxLevel) continue;

                level++;
                sprite = spritesetLevels[level - 1];
                changedLevel.Dispatch(this);
                _level.UpdateStatsDoneUpgrades(playerID, level);
            }

            // Each cost paid targets one nearest unit in range, and the charge is spent even when
            // no unit is found.
            while ((int)chargeAction > (int)curCostEffect)
            {
                chargeAction -= curCostEffect;

                Vector2 killed = _level.KillNearestUnit(this, CurrentRadiusEffect);

                // An x of negative infinity marks that nothing was killed.
                if (killed.x != float.NegativeInfinity)
                    shot.Dispatch(killed);
            }

            for (int i = 0; i < LevelVO_Player.maxPlayers; i++)
			{
                if (stupFactor[i] > 0f)
                {
                    // Decays by one per unit of deltaFrameTime and stops once it is at or below 0,
                    // possibly slightly negative.
                    stupFactor[i] -= 1f * Model_Level.deltaFrameTime;
                }
            }

			_underAttack = 0;
			// Marks each player only once, so three neighbours owned by two other players count as
			// 2.
			int[] playersVisible = new int[LevelVO_Player.maxPlayers];
			for(int i = 0; i < listOfNeighbors.Count; i++)
			{
				Neighbor neighbor = listOfNeighbors[i];
                // Neighbours of sleeping players do not count.
                if (neighbor.self.playerID != playerID && !_level.players[neighbor.self.playerID].sleep)
                    playersVisible[neighbor.self.playerID] = 1;
			}
			for(int i = 0; i < LevelVO_Player.maxPlayers; i++)
			{
				_underAttack += playersVisible[i];
			}

            changedState.Dispatch(this);
        }

		/// <summary>
		/// Picks the owner's sprite lists for the building and for the armies it sends, then the
		/// sprite for the current level; set type, playerID and level first. Stable sends cavalry,
		/// Forge sends guards, and the other types send infantry.
		/// </summary>
		public void UpdateSpriteset()
		{
			switch(type)
			{
                case Type.Cannon:
                    spritesetLevels = spritesetCannon[playerID].sprites;
                    spritesetArmies = LevelVO_Army.spritesetInfantry[playerID].sprites;
                    break;

                case Type.Forge:
                    spritesetLevels = spritesetForge[playerID].sprites;
                    spritesetArmies = LevelVO_Army.spritesetGuards[playerID].sprites;
                    break;

                case Type.Fort:
                    spritesetLevels = spritesetFort[playerID].sprites;
                    spritesetArmies = LevelVO_Army.spritesetInfantry[playerID].sprites;
                    break;

                case Type.Outpost:
                    spritesetLevels = spritesetOutpost[playerID].sprites;
                    spritesetArmies = LevelVO_Army.spritesetInfantry[playerID].sprites;
                    break;

                case Type.Stable:
                    spritesetLevels = spritesetStable[playerID].sprites;
                    spritesetArmies = LevelVO_Army.spritesetCavalry[playerID].sprites;
                    break;

                case Type.Town:
                    spritesetLevels = spritesetTown[playerID].sprites;
                    spritesetArmies = LevelVO_Army.spritesetInfantry[playerID].sprites;
                    break;
			}

            sprite = spritesetLevels[level - 1];
        }

        public void Defence(LevelVO_Unit unit)
		{
			// A friendly unit adds one to the garrison, even above the cap, and SyncUpdate drains
			// the excess.
			if(unit.army.playerID == playerID)
			{
                currentPopulation += 1f;
			}
			else
			{
                // Damage hits the garrison first and reaches the reserve only once the garrison is
                // empty.
                if (currentPopulation > 0)
                {
                    currentPopulation -= unit.army.power / curBuildingArmor;
                }
                else if (reservePopulation > 0f)
                {
                    reservePopulation -= unit.army.power / curBuildingArmor;
                }

                // Overkill on the garrison carries into the reserve.
                if (currentPopulation < 0f)
                {
                    reservePopulation += currentPopulation;
                    currentPopulation = 0f;
                }

                // Booked on the attacker's home under this building's owner.
                unit.army.home.hateFactor[playerID] += unit.army.power / curBuildingArmor;

                stupFactor[unit.army.playerID] += 1f;

                _level.UpdateStatsUnits_Capture(unit.army.type, curArmyType, unit.army.playerID, 1);
                _level.UpdateStatsUnits_Defense(unit.army.type, curArmyType, playerID, 1);

                if (timerBattle <= 0f)
                {
                    timerBattle = 2f;
                    fight.Dispatch();
                }

                // Capture example: with a 0.03 garrison and a 0.06 hit, the garrison becomes -0.03
                // and moves to the reserve; the sum is -0.03, so the new owner starts at level 1
                // with 0.03.
                if (currentPopulation + reservePopulation <= 0f)
                {
                    _level.UpdateStatsLostBuildings(playerID, this);
                    _level.UpdateStatsCapturedBuildings(unit.army.playerID, this);

                    level = 1;
                    playerID = unit.army.playerID;
                    currentPopulation = -(currentPopulation + reservePopulation);
                    reservePopulation = 0f;
                    // The units still waiting to leave were counted in the reserve and fell with it.
                    for (int i = 0; i < _level.listOfArmies.Count; i++)
                        if (_level.listOfArmies[i].home == this) _level.listOfArmies[i].reserved = 0;

                    for (int i = 0; i < _level.players.Count; i++)
                        hateFactor[i] = 0f;
					
					// Owner and level have changed, so the sprites must be refreshed.
					UpdateSpriteset();

                    _level.RemoveSelectedBuilding(this);
                }
			}
		}

        /// <summary>
        /// trajectory runs from the target at index 0 to the home at its end; GetRoute overwrites
        /// available, casualties, armyTime and unitTime on every call.
        /// </summary>
        public class Route
        {
            public List<LevelVO_Node> trajectory;
            public List<Vector2> directions;
            public List<float> angles;
            public List<float> lengths;
            public List<LevelVO_Building> way;
            public List<Zone> zones;

            public bool available;
            public int casualties;
            public float length;
            public float armyTime;
            public float unitTime;

            public LevelVO_Building Target { get { return trajectory[0].building; } }
            public LevelVO_Building Home { get { return trajectory[trajectory.Count - 1].building; } }
        }

        /// <summary>
        /// length[i] is the route's path length inside this building's radius at level i + 1.
        /// </summary>
        public class Zone
        {
            public LevelVO_Building self;
            public float[] length;
        }
        public class Neighbor
        {
            public Route route;

            public LevelVO_Building self;

            public Neighbor prevNeighbor;
        }

        public void CheckZone(Route route)
        {
            Zone zone = new Zone();
            zone.self = null;
            zone.length = new float[5];

            // Starts with the largest radius: if the route stays outside it, no zone is added.
            for (int levelIndex = 4; levelIndex >= 0; levelIndex--)
            {
                float length = 0f;
                for (int p = 1; p < route.trajectory.Count; p++)
                {
                    length += ShadowMath.GetChordLengthAlt(position, radiusEffect[(int)type][levelIndex], route.trajectory[p - 1].position, route.trajectory[p].position);
                }

                if (levelIndex == 4 && length <= 0f)
                    return;

                zone.self = this;
                zone.length[levelIndex] = length;
            }

            if (zone.self != null)
            {
                route.zones.Add(zone);
            }
        }

		public Route GetRoute(LevelVO_Building target, bool ignoreAvailable = false)
		{
            Route result = null;

			if(listOfRoutes[target.ID] != null)
			{
				int amount = listOfRoutes[target.ID].Count;

				int minCasualties = int.MaxValue;
				float minTime = float.MaxValue;

                // Extra time for the whole army to leave: 20 inside gives 10 units, so 10 / 5 ×
                // 0.667 / 1.5 ≈ 0.89.
                float factorArmyTime = (float)ProjectedArmySize / (float)LevelVO_Army.unitsInFormation * LevelVO_Army.timeSpawn / curArmySpeed;

                for (int i = 0; i < amount; i++)
				{
                    Route route = listOfRoutes[target.ID][i];

                    // Walking time: length 270 at speed 1.5 takes 270 / 1.5 / 60 = 3.
                    route.unitTime = route.length / curArmySpeed / BaseSpeedArmy;
                    route.armyTime = route.unitTime + factorArmyTime;

					route.available = true;
					// Starts at index 1, so way[0] is not checked; any later building with another
					// owner blocks the route unless ignoreAvailable is set.
					for(int j = 1; j < route.way.Count; j++)
					{
						if (playerID != route.way[j].playerID && !ignoreAvailable)
						{
							route.available = false;
							break;
						}
					}

					if(route.available)
					{
                        route.casualties = 0;

                        if (route.zones != null)
                        {
                            for (int j = 0; j < route.zones.Count; j++)
                            {
                                Zone zone = route.zones[j];
                                if (playerID != zone.self.playerID)
                                {
                                    // Time spent inside an enemy radius at its current level, plus
                                    // the leave time, divided by that building's shot cost, gives
                                    // the casualties counted for the zone.
                                    float timeInZone = zone.length[zone.self.level - 1] / curArmySpeed / BaseSpeedArmy + factorArmyTime;
                                    route.casualties += (int)(timeInZone / zone.self.curCostEffect);
                                }
                            }
                        }

						if(route.casualties < 0)
						{
							route.casualties = 0;
						}

						// Fewest casualties wins, and ties go to the shorter walk.
						if(route.casualties < minCasualties)
						{
							minCasualties = route.casualties;
                            minTime = route.unitTime;
							result = route;
						}
						else if(route.casualties == minCasualties && route.unitTime < minTime)
						{
                            minTime = route.unitTime;
							result = route;
						}
					}
				}
			}

            // Null when there is no route list or no route is available.
            return result;
        }

        #region NGS_Save
        private enum Prefs
        {
            CurrentPlayerID,
            CurrentLevel,
            CurrentPopulation,
            ReservePopulation,
            ChargeUpgrade,
            ChargeAction,
        }

        public override void ReadSave()
        {
            base.ReadSave();

            // Each field is built with the current value as its default, used when no save exists,
            // and the saved values are read back; ClearSave and WriteSave need ReadSave to have run
            // first.
            pfCurrentPlayerID = new PrefsFieldInt(ShadowHelper.ToPrefsKey(Prefs.CurrentPlayerID), playerID);
            pfCurrentLevel = new PrefsFieldInt(ShadowHelper.ToPrefsKey(Prefs.CurrentLevel), level);
            pfCurrentPopulation = new PrefsFieldFloat(ShadowHelper.ToPrefsKey(Prefs.CurrentPopulation), currentPopulation);
            pfReservePopulation = new PrefsFieldFloat(ShadowHelper.ToPrefsKey(Prefs.ReservePopulation), reservePopulation);
            pfChargeUpgrade = new PrefsFieldFloat(ShadowHelper.ToPrefsKey(Prefs.ChargeUpgrade), chargeUpgrade);
            pfChargeAction = new PrefsFieldFloat(ShadowHelper.ToPrefsKey(Prefs.ChargeAction), chargeAction);
            playerID = pfCurrentPlayerID.value;
            level = pfCurrentLevel.value;
            currentPopulation = pfCurrentPopulation.value;
            reservePopulation = pfReservePopulation.value;
            chargeUpgrade = pfChargeUpgrade.value;
            chargeAction = pfChargeAction.value;
            UpdateSpriteset();
        }
        public override void WriteSave()
        {
            base.WriteSave();

            pfCurrentPlayerID.value = playerID;
            pfCurrentLevel.value = level;
            pfCurrentPopulation.value = currentPopulation;
            pfReservePopulation.value = reservePopulation;
            pfChargeUpgrade.value = chargeUpgrade;
            pfChargeAction.value = chargeAction;
        }
        public override void ClearSave()
        {
            base.ClearSave();

            pfCurrentPlayerID.Del();
            pfCurrentLevel.Del();
            pfCurrentPopulation.Del();
            pfReservePopulation.Del();
            pfChargeUpgrade.Del();
            pfChargeAction.Del();
        }
        #endregion
    }
}
