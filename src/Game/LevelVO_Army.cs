/*
 * Moves part of one building's population along a route to another building and releases it over
 * time as squads of unit objects. The constructor takes the units from the home building, books
 * them on the home's reservePopulation and on the target's stupFactor, and releases a one-unit
 * squad at once. Each Update re-reads speed, armor and power from the home, releases up to
 * unitsInFormation more units whenever the spawn timer runs out, and updates every squad. It then
 * asks the level to remove the army once reserved plus population no longer exceeds reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using strange.extensions.signal.impl;

namespace MiroLor.Blitz.Game
{
	public class LevelVO_Army : LevelVO
	{
		public enum Type
		{
            Normal,
            Runner,
            Strong,
		}
		
		#region Static
        public static List<SFSpriteset> spritesetInfantry;
        public static List<SFSpriteset> spritesetGuards;
        public static List<SFSpriteset> spritesetCavalry;

        public Type type;

        public int playerID;
        public static int unitsInFormation = 5;
        public static float timeSpawn = .667f;

		#endregion

        public LevelVO_Building home;
        public LevelVO_Building target;
        public LevelVO_Building.Route _route;

        public List<UISpriteData> spriteset;

        public static ParticleSystem fxArmy_WalkDust;
        public static ParticleSystem fxArmy_BloodPuddle;

        public int reserved;
		public int population;
        public int reached;

        /// <summary>
        /// Rounded up, so any living unit adds damage: 3 units at power 6.5 give ceil(19.5) = 20.
        /// </summary>
        public int Damage
        {
            get
            {
                return Mathf.CeilToInt(population * power);
            }
        }

        public List<Squad> listOfSquads = new List<Squad>();

        public float speed = 1f;
        public float power = 1f;
        public float armor = 1f;
        public float survivalRate = 1f;

        public float factorSpawn = 1f;

        float timerSpawn = -1f; // time until spawn next squad of units

        public LevelVO_Army(Model_Level level, LevelVO_Building.Route route, float survivalRate)
        {
            _level = level;
            _route = route;

			home = _route.Home;
			target = _route.Target;

            position = home.position;
            playerID = home.playerID;

            spriteset = home.spritesetArmies;

            population = 0;
            // GetArmyUnits also removes the units from the home's currentPopulation: with 23
            // there, 12 leave and 11 stay.
            reserved = home.GetArmyUnits;
            reached = 0;

            type = home.curArmyType;
            speed = home.curArmySpeed * LevelVO_Building.BaseSpeedArmy;
            armor = home.curArmyArmor;
            power = home.curArmyPower;

            target.stupFactor[playerID] += reserved;

            home.reservePopulation += reserved;

            // Ties the spawn pace to the home's army speed at launch: at 1.5, a squad leaves about
            // every 0.667 / 1.5 ≈ 0.44 s.
            factorSpawn = home.curArmySpeed;
            timerSpawn = timeSpawn;
            // The first squad has one unit, so 12 reserved units leave as 1, 5, 5 and 1.
            SpawnSquad(1);
        }

        private void SpawnSquad(int size)
        {
            Squad squad = new Squad(this, _route, size);
            for (int i = 0; i < size; i++) SpawnUnit(i, squad);
            listOfSquads.Add(squad);

            reserved -= size;
            population += size;

            // Keeps the home's reservePopulation equal to the units booked but not yet released,
            // which Defence can still destroy.
            home.reservePopulation -= size;
        }
        private void SpawnUnit(int ID, Squad squad)
        {
            LevelVO_Unit unit = new LevelVO_Unit(_level, this, squad, ID);
            _level.AddUnit(unit);
        }

		public override void Update ()
		{
            base.Update();

            // Re-read every frame, so upgrades or lost levels at home change armies already on the
            // road.
            speed = home.curArmySpeed * LevelVO_Building.BaseSpeedArmy;
            armor = home.curArmyArmor;
            power = home.curArmyPower;

            basePosition = position;

            timerSpawn -= Time.deltaTime * factorSpawn;
            if (timerSpawn < 0f)
            {
                // Resetting rather than carrying the overshoot means at most one squad leaves per
                // frame.
                timerSpawn = timeSpawn;
                if (reserved > 0)
                {
                    // If the home has changed owner, the units still waiting are dropped and the
                    // home's whole reserve is set to zero.
                    if (home.playerID != playerID)
                    {
                        reserved = 0;
                        home.reservePopulation = 0f;
                    }
                    else
                    {
                        SpawnSquad(Mathf.Min(unitsInFormation, reserved));
                    }
                }
            }

            for (int i = 0; i < listOfSquads.Count; i++)
            {
                listOfSquads[i].Update();
            }

            // For example, once all 12 units are spawned and all 12 are counted as reached, 0 + 12
            // - 12 = 0 removes the army.
            if (reserved + population - reached <= 0)
            {
                _level.RemoveArmy(this);
            }
		}

        public void Clear()
        {

        }
	}
}
