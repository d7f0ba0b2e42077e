using UnityEngine;

namespace MiroLor.Blitz.Game
{
	/// <summary>
	/// Ground layer view: its mediator rebuilds the mesh each frame and sets the map atlas number
	/// from the mission's texture name.
	/// </summary>
	public class View_GameLayerGround : View_Layout
	{
		public Mesh mesh;

		/// <summary>
		/// Number of the ground texture the map is drawn with.
		/// </summary>
		public int mapAtlas;

		/// <summary>
		/// The mesh is the MeshFilter's own, so what the mediator writes is what the layer draws.
		/// </summary>
		public override void Init()
		{
			base.Init();

			mesh = GetComponent<MeshFilter>().mesh;
		}
	}
}
