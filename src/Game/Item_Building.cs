using UnityEngine;

namespace MiroLor.Blitz.Game
{
	/// <summary>
	/// Overlay item of one building: shows its population and level as they change, marks the
	/// building while it is selected and follows the building's position.
	/// </summary>
	public class Item_Building : MonoBehaviour
	{
		public UILabel labelPopulation;
		public UILabel labelLevel;

		/// <summary>
		/// Shared by every item and set by MediatorLayout_LevelUI after Init.
		/// </summary>
		public ParticleSystem fxBuildingSelect;
		public ParticleSystem fxBuildingRadius;

		public LevelVO_Building building;

		public string population
		{
			set
			{
				if (labelPopulation)
				{
					labelPopulation.text = value;
				}
			}
		}

		public string level
		{
			set
			{
				if (labelLevel)
				{
					labelLevel.text = value;
				}
			}
		}

		/// <summary>
		/// Binds the item to its building. The building dispatches changedState on every fixed
		/// step and changedLevel on each upgrade; a capture resets the level without changedLevel,
		/// so the state handler refreshes the level too.
		/// </summary>
		public void Init(LevelVO_Building building)
		{
			this.building = building;

			// Named after its building, so an item can be found by the building's ID.
			name = "Building_" + building.ID;

			building.changedState.Listener += OnChangedState;
			building.changedLevel.Listener += OnChangedLevel;

			OnChangedState(building);
		}

		private void OnChangedState(LevelVO_Building building)
		{
			// Population is shown in whole units, as the building grows by fractions.
			population = ((int)building.currentPopulation).ToString();
			level = building.level.ToString();
		}

		private void OnChangedLevel(LevelVO_Building building)
		{
			level = building.level.ToString();
		}

		/// <summary>
		/// The selection effect is shared, so each selected building moves the emitter onto
		/// itself and emits one particle per frame; the particles stay where they were emitted.
		/// </summary>
		private void Update()
		{
			if (building == null)
			{
				return;
			}

			transform.localPosition = building.position;

			if (building.Selected && fxBuildingSelect)
			{
				fxBuildingSelect.transform.position = transform.position;
				fxBuildingSelect.Emit(1);
			}

			// The reach effect is shared as well: it stands on the selected building, sized to
			// the radius in which the building hits passing units.
			if (building.Selected && fxBuildingRadius)
			{
				fxBuildingRadius.transform.position = transform.position;
				fxBuildingRadius.transform.localScale = Vector3.one * building.CurrentRadiusEffect;
				fxBuildingRadius.Emit(1);
			}
		}

		private void OnDestroy()
		{
			if (building != null)
			{
				building.changedState.Listener -= OnChangedState;
				building.changedLevel.Listener -= OnChangedLevel;
			}
		}
	}
}
