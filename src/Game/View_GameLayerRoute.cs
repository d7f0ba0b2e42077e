using UnityEngine;

namespace MiroLor.Blitz.Game
{
	/// <summary>
	/// Route layer view: its mediator draws one quad per edge between the map's nodes.
	/// </summary>
	public class View_GameLayerRoute : View_Layout
	{
		public Mesh mesh;

		public override void Init()
		{
			base.Init();

			mesh = GetComponent<MeshFilter>().mesh;
		}
	}
}
