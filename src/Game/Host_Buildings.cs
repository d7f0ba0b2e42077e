/*
 * Fills the static per-type tables of LevelVO_Building for six building types: Tavern, ForgeArmor,
 * Barrack, Stables, Arena and Tower. Each table is first allocated with Enum_BuildingTypes.Size
 * slots, then each type's slot is set, and jagged tables get a five-entry array per type, so
 * readers may index 0 to 4. The tables are static, so every construction reallocates and
 * overwrites them for all users. Slots for any type not listed here stay null in jagged tables and
 * keep their default in flat ones.
 */
using System;

namespace MiroLor.Blitz.Game
{
	public class Host_Buildings
	{
		/// <summary>
		/// All outer arrays must be allocated before any per-type assignment below, or those writes
		/// throw on a null table.
		/// </summary>
		public Host_Buildings()
		{
			// One army type per building: Normal for Tavern, Barrack, Arena and Tower, Strong for
			// ForgeArmor and Runner for Stables.
			LevelVO_Building.armyType = new LevelVO_Army.Type[Enum_BuildingTypes.Size];
			
			// The five rating tables hold one value per type, not per entry; the highest attack
			// rating, 2.5, is shared by ForgeArmor and Stables.
			LevelVO_Building.ratingForAttack = new float[Enum_BuildingTypes.Size];
			LevelVO_Building.ratingForSupport = new float[Enum_BuildingTypes.Size];
			LevelVO_Building.ratingForProtect = new float[Enum_BuildingTypes.Size];
			LevelVO_Building.ratingForUpgrade = new float[Enum_BuildingTypes.Size];
			LevelVO_Building.ratingForCapture = new float[Enum_BuildingTypes.Size];

			// Jagged tables: the outer index is the building type, and each inner array, set
			// below, has five entries.
			LevelVO_Building.costEffect = new float[Enum_BuildingTypes.Size][];
			LevelVO_Building.radiusEffect = new float[Enum_BuildingTypes.Size][];

			LevelVO_Building.initialPopulation = new float[Enum_BuildingTypes.Size][];
			LevelVO_Building.costUpgrade = new float[Enum_BuildingTypes.Size][];

			//Army params
			LevelVO_Building.armyArmor = new float[Enum_BuildingTypes.Size][];
			LevelVO_Building.armyPower = new float[Enum_BuildingTypes.Size][];
			LevelVO_Building.armySpeed = new float[Enum_BuildingTypes.Size][];
			
			//building params
			LevelVO_Building.buildingArmor = new float[Enum_BuildingTypes.Size][];
			LevelVO_Building.buildingPower = new float[Enum_BuildingTypes.Size][];
			LevelVO_Building.buildingSpeed = new float[Enum_BuildingTypes.Size][];
			
				
			//Type
			LevelVO_Building.armyType[Enum_BuildingTypes.Tavern] = LevelVO_Army.Type.Normal;
			
			//Ratings
			LevelVO_Building.ratingForAttack[Enum_BuildingTypes.Tavern] = 1.0f;
			// Tavern and Arena share these ratings except capture, 1.6 against 1.5.
			LevelVO_Building.ratingForSupport[Enum_BuildingTypes.Tavern] = 1.0f;
			LevelVO_Building.ratingForProtect[Enum_BuildingTypes.Tavern] = 2.2f;
			LevelVO_Building.ratingForUpgrade[Enum_BuildingTypes.Tavern] = 2.0f;
			LevelVO_Building.ratingForCapture[Enum_BuildingTypes.Tavern] = 1.6f;
			
			// Radius rises by 10 per entry, from 110 at index 0 to 150 at index 4; only Tavern and
			// Arena have a nonzero radius, and the other four types get new float[5], all zeros.
			LevelVO_Building.radiusEffect[Enum_BuildingTypes.Tavern] = new float[] { 110, 120, 130, 140, 150 };

			// Every type uses the same population and upgrade-cost rows: population 10 to 50 in
			// steps of 10, upgrade cost 5 to 25 in steps of 5.
			LevelVO_Building.initialPopulation[Enum_BuildingTypes.Tavern] = new float[] { 10, 20, 30, 40, 50 };
			// Falls by 0.025 per entry, from 0.3 at index 0 to 0.2 at index 4; Arena's row is a
			// constant 64 and the other four types have all zeros.
			LevelVO_Building.costEffect[Enum_BuildingTypes.Tavern] = new float[] { 0.3f, 0.275f, 0.25f, 0.225f, 0.2f };
			LevelVO_Building.costUpgrade[Enum_BuildingTypes.Tavern] = new float[] { 5, 10, 15, 20 , 25 };
			
			//Army params
			LevelVO_Building.armyArmor[Enum_BuildingTypes.Tavern] = new float[] { 1, 1, 1, 1, 1 };
			// Army rows are 1 at every entry unless a type boosts one stat: ForgeArmor doubles
			// power and Stables doubles speed.
			LevelVO_Building.armyPower[Enum_BuildingTypes.Tavern] = new float[] { 1, 1, 1, 1, 1 };
			LevelVO_Building.armySpeed[Enum_BuildingTypes.Tavern] = new float[] { 1, 1, 1, 1, 1 };
			
			//building params
			LevelVO_Building.buildingArmor[Enum_BuildingTypes.Tavern] = new float[] { 1, 1, 1, 1, 1 };
			LevelVO_Building.buildingPower[Enum_BuildingTypes.Tavern] = new float[] { 1, 1, 1, 1, 1 };
			// Tavern and Arena have building speed 0 and building power 1 at every entry, while
			// the other four types have speed 1 and power all zeros.
			LevelVO_Building.buildingSpeed[Enum_BuildingTypes.Tavern] = new float[] { 0, 0, 0, 0 , 0};
			
			
			//Type
			LevelVO_Building.armyType[Enum_BuildingTypes.ForgeArmor] = LevelVO_Army.Type.Strong;
			
			//Ratings
			LevelVO_Building.ratingForAttack[Enum_BuildingTypes.ForgeArmor] = 2.5f;
			LevelVO_Building.ratingForSupport[Enum_BuildingTypes.ForgeArmor] = 1.0f;
			LevelVO_Building.ratingForProtect[Enum_BuildingTypes.ForgeArmor] = 1.8f;
			LevelVO_Building.ratingForUpgrade[Enum_BuildingTypes.ForgeArmor] = 1.8f;
			LevelVO_Building.ratingForCapture[Enum_BuildingTypes.ForgeArmor] = 2.4f;
			
			// new float[5] gives five zeros, so a reader indexing this row gets 0 rather than a
			// null reference error.
			LevelVO_Building.radiusEffect[Enum_BuildingTypes.ForgeArmor] = new float[5];

			LevelVO_Building.initialPopulation[Enum_BuildingTypes.ForgeArmor] = new float[] { 10, 20, 30, 40, 50 };
			LevelVO_Building.costEffect[Enum_BuildingTypes.ForgeArmor] = new float[5];
			LevelVO_Building.costUpgrade[Enum_BuildingTypes.ForgeArmor] = new float[] { 5, 10, 15, 20 , 25 };
			
			//Army params
			LevelVO_Building.armyArmor[Enum_BuildingTypes.ForgeArmor] = new float[] { 1, 1, 1, 1, 1 };
			// Power 2 at every entry, against 1 for every other type.
			LevelVO_Building.armyPower[Enum_BuildingTypes.ForgeArmor] = new float[] { 2, 2, 2, 2, 2 };
			LevelVO_Building.armySpeed[Enum_BuildingTypes.ForgeArmor] = new float[] { 1, 1, 1, 1, 1 };
			
			//building params
			LevelVO_Building.buildingArmor[Enum_BuildingTypes.ForgeArmor] = new float[] { 1, 1, 1, 1, 1 };
			LevelVO_Building.buildingPower[Enum_BuildingTypes.ForgeArmor] = new float[5]; 
			LevelVO_Building.buildingSpeed[Enum_BuildingTypes.ForgeArmor] = new float[] { 1, 1, 1, 1, 1 };
			
			//Type
			LevelVO_Building.armyType[Enum_BuildingTypes.Barrack] = LevelVO_Army.Type.Normal;
			
			//Ratings
			LevelVO_Building.ratingForAttack[Enum_BuildingTypes.Barrack] = 2.0f;
			LevelVO_Building.ratingForSupport[Enum_BuildingTypes.Barrack] = 1.8f;
			LevelVO_Building.ratingForProtect[Enum_BuildingTypes.Barrack] = 2.0f;
			LevelVO_Building.ratingForUpgrade[Enum_BuildingTypes.Barrack] = 1.4f;
			LevelVO_Building.ratingForCapture[Enum_BuildingTypes.Barrack] = 1.8f;
			
			LevelVO_Building.radiusEffect[Enum_BuildingTypes.Barrack] = new float[5];

			LevelVO_Building.initialPopulation[Enum_BuildingTypes.Barrack] = new float[] { 10, 20, 30, 40, 50 };
			LevelVO_Building.costEffect[Enum_BuildingTypes.Barrack] = new float[5];
			LevelVO_Building.costUpgrade[Enum_BuildingTypes.Barrack] = new float[] { 5, 10, 15, 20 , 25 };
			
			//Army params
			LevelVO_Building.armyArmor[Enum_BuildingTypes.Barrack] = new float[] { 1, 1, 1, 1, 1 };
			// Barrack's army rows stay at 1; its one boosted stat is building armor, 2 at every
			// entry, the only type above 1 there.
			LevelVO_Building.armyPower[Enum_BuildingTypes.Barrack] = new float[] { 1, 1, 1, 1, 1 };
			LevelVO_Building.armySpeed[Enum_BuildingTypes.Barrack] = new float[] { 1, 1, 1, 1, 1 };
			
			//building params
			LevelVO_Building.buildingArmor[Enum_BuildingTypes.Barrack] = new float[] { 2, 2, 2, 2, 2 };
			LevelVO_Building.buildingPower[Enum_BuildingTypes.Barrack] = new float[5];
			LevelVO_Building.buildingSpeed[Enum_BuildingTypes.Barrack] = new float[] { 1, 1, 1, 1, 1 };
			
			
			//Type
			LevelVO_Building.armyType[Enum_BuildingTypes.Stables] = LevelVO_Army.Type.Runner;
			
			//Ratings
			LevelVO_Building.ratingForAttack[Enum_BuildingTypes.Stables] = 2.5f;
			// A support rating of 2.0 is the highest of the six types.
			LevelVO_Building.ratingForSupport[Enum_BuildingTypes.Stables] = 2.0f;
			LevelVO_Building.ratingForProtect[Enum_BuildingTypes.Stables] = 1.6f;
			LevelVO_Building.ratingForUpgrade[Enum_BuildingTypes.Stables] = 1.6f;
			LevelVO_Building.ratingForCapture[Enum_BuildingTypes.Stables] = 2.2f;
			
			LevelVO_Building.radiusEffect[Enum_BuildingTypes.Stables] = new float[5];

			LevelVO_Building.initialPopulation[Enum_BuildingTypes.Stables] = new float[] { 10, 20, 30, 40, 50 };
			LevelVO_Building.costEffect[Enum_BuildingTypes.Stables] = new float[5];
			LevelVO_Building.costUpgrade[Enum_BuildingTypes.Stables] = new float[] { 5, 10, 15, 20 , 25 };
			
			//Army params
			LevelVO_Building.armyArmor[Enum_BuildingTypes.Stables] = new float[] { 1, 1, 1, 1, 1 };
			LevelVO_Building.armyPower[Enum_BuildingTypes.Stables] = new float[] { 1, 1, 1, 1, 1 };
			// Speed 2 at every entry, the only army row above 1 for this type.
			LevelVO_Building.armySpeed[Enum_BuildingTypes.Stables] = new float[] { 2, 2, 2, 2, 2 };
			
			//building params
			LevelVO_Building.buildingArmor[Enum_BuildingTypes.Stables] = new float[] { 1, 1, 1, 1, 1 };
			LevelVO_Building.buildingPower[Enum_BuildingTypes.Stables] = new float[5];
			LevelVO_Building.buildingSpeed[Enum_BuildingTypes.Stables] = new float[] { 1, 1, 1, 1, 1 };
			
			//Type
			LevelVO_Building.armyType[Enum_BuildingTypes.Arena] = LevelVO_Army.Type.Normal;
			
			//Ratings
			LevelVO_Building.ratingForAttack[Enum_BuildingTypes.Arena] = 1.0f;
			LevelVO_Building.ratingForSupport[Enum_BuildingTypes.Arena] = 1.0f;
			LevelVO_Building.ratingForProtect[Enum_BuildingTypes.Arena] = 2.2f;
			LevelVO_Building.ratingForUpgrade[Enum_BuildingTypes.Arena] = 2.0f;
			LevelVO_Building.ratingForCapture[Enum_BuildingTypes.Arena] = 1.5f;
			
			LevelVO_Building.radiusEffect[Enum_BuildingTypes.Arena] = new float[] { 110, 120, 130, 140, 150 };

			LevelVO_Building.initialPopulation[Enum_BuildingTypes.Arena] = new float[] { 10, 20, 30, 40, 50 };
			// The same value at every entry, unlike Tavern's falling costEffect row.
			LevelVO_Building.costEffect[Enum_BuildingTypes.Arena] = new float[] { 64, 64, 64, 64, 64 };
			LevelVO_Building.costUpgrade[Enum_BuildingTypes.Arena] = new float[] { 5, 10, 15, 20 , 25 };
			
			//Army params
			LevelVO_Building.armyArmor[Enum_BuildingTypes.Arena] = new float[] { 1, 1, 1, 1, 1 };
			LevelVO_Building.armyPower[Enum_BuildingTypes.Arena] = new float[] { 1, 1, 1, 1, 1 };
			LevelVO_Building.armySpeed[Enum_BuildingTypes.Arena] = new float[] { 1, 1, 1, 1, 1 };
			
			//building params
			LevelVO_Building.buildingArmor[Enum_BuildingTypes.Arena] = new float[] { 1, 1, 1, 1, 1 };
			LevelVO_Building.buildingPower[Enum_BuildingTypes.Arena] = new float[] { 1, 1, 1, 1, 1 };
			LevelVO_Building.buildingSpeed[Enum_BuildingTypes.Arena] = new float[] { 0, 0, 0, 0 , 0};
			
				
			//Type
			LevelVO_Building.armyType[Enum_BuildingTypes.Tower] = LevelVO_Army.Type.Normal;
			
			//Ratings
			LevelVO_Building.ratingForAttack[Enum_BuildingTypes.Tower] = 2.0f;
			// Protect, upgrade and capture all sit at 1.0, the lowest of the six types for each.
			LevelVO_Building.ratingForSupport[Enum_BuildingTypes.Tower] = 1.6f;
			LevelVO_Building.ratingForProtect[Enum_BuildingTypes.Tower] = 1.0f;
			LevelVO_Building.ratingForUpgrade[Enum_BuildingTypes.Tower] = 1.0f;
			LevelVO_Building.ratingForCapture[Enum_BuildingTypes.Tower] = 1.0f;

			LevelVO_Building.radiusEffect[Enum_BuildingTypes.Tower] = new float[5];

			LevelVO_Building.initialPopulation[Enum_BuildingTypes.Tower] = new float[] { 10, 20, 30, 40 , 50 };
			LevelVO_Building.costEffect[Enum_BuildingTypes.Tower] = new float[5];
			LevelVO_Building.costUpgrade[Enum_BuildingTypes.Tower] = new float[] { 5, 10, 15, 20 , 25 };
			
			//Army params
			LevelVO_Building.armyArmor[Enum_BuildingTypes.Tower] = new float[] { 1, 1, 1, 1, 1 };
			LevelVO_Building.armyPower[Enum_BuildingTypes.Tower] = new float[] { 1, 1, 1, 1, 1 };
			LevelVO_Building.armySpeed[Enum_BuildingTypes.Tower] = new float[] { 1, 1, 1, 1, 1 };
			
			//building params
			LevelVO_Building.buildingArmor[Enum_BuildingTypes.Tower] = new float[] { 1, 1, 1, 1, 1 };
			LevelVO_Building.buildingPower[Enum_BuildingTypes.Tower] = new float[5];
			LevelVO_Building.buildingSpeed[Enum_BuildingTypes.Tower] = new float[] { 1, 1, 1, 1, 1 };
		}
	}
}
