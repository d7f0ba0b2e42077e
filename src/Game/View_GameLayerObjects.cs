using UnityEngine;

namespace MiroLor.Blitz.Game
{
	/// <summary>
	/// Object layer view: its mediator draws every sorted level object whose layer equals this
	/// view's layer, with sprites taken from atlasObjects.
	/// </summary>
	public class View_GameLayerObjects : View_Layout
	{
		public Mesh mesh;
		public UIAtlas atlasObjects;

		/// <summary>
		/// Layer 0 lies under layer 1; only layer 1 is mirrored for flipped missions.
		/// </summary>
		public int layer;

		public override void Init()
		{
			base.Init();

			mesh = GetComponent<MeshFilter>().mesh;
		}
	}
}
