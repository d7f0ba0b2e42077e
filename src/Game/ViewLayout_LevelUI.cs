/*
 * Holds the level UI's item prefab, root widget, and building selection and radius effects. Init
 * only runs the base setup.
 */
using UnityEngine;

namespace MiroLor.Blitz.Game
{
	public class ViewLayout_LevelUI : View_Layout 
	{
		public GameObject itemPrefab;
		public UIWidget root;
		public ParticleSystem fxBuildingSelect;
		public ParticleSystem fxBuildingRadius;

		public override void Init()
		{
			base.Init();
		}
	}
}
