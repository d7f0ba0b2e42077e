/*
 * Mirrors and textures the ground layer, and draws it as a fixed three-quad mesh. When the level's
 * map loads, the layer is flipped horizontally for flipped missions, and the view's map atlas is
 * chosen from the mission's texture name. Every frame, Update rebuilds a mesh 1280 by 768 units: a
 * 128-wide strip on each side and a 1024-wide centre, with UVs into the atlas.
 */
using UnityEngine;
using System;
using strange.extensions.mediation.impl;

namespace MiroLor.Blitz.Game
{
	public class Mediator_GameLayerGround : Mediator_Layout
	{
		[Inject]
		public Model_Level modelLevel { get; set; }
		
		[Inject]
		public View_GameLayerGround view { get; set; }
		
		public override void OnRegister()
		{
			base.OnRegister();
			
			view.Init();
		
			modelLevel.levelLoaded.Listener += LoadedMap;
		}
		
		public override void OnRemove()
		{
			modelLevel.levelLoaded.Listener -= LoadedMap;

			view.Free();
			
			base.OnRemove();
		}
		
		private void LoadedMap()
		{
			// A localScale x of -1 mirrors the layer around its own origin. The else branch resets
			// the scale, so a flip from an earlier level does not carry over.
			if (modelLevel.mission.flipH)
			{
				view.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
			}
			else
			{
				view.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
			
			// textureName must hold an integer; int.Parse throws on text that is not one.
			view.mapAtlas = int.Parse(modelLevel.mission.textureName);
		}
		
		private void UpdateMesh()
		{
			view.mesh.Clear();
			
			// The quads are the left strip (x -640..-512), the centre (-512..512) and the right
			// strip (512..640), all spanning y -384..384.
			int quadCount = 3;
			
			Vector3[] quadVertices = new Vector3[quadCount * 4];
			Vector2[] quadUVs = new Vector2[quadCount * 4];
			Color32[] quadColors = new Color32[quadCount * 4];
			int[] quadTriangles = new int[quadCount * 6];
			
			quadVertices [0] = new Vector3(-640.0f, -384.0f, 0.0f);
			quadVertices [1] = new Vector3(-640.0f, +384.0f, 0.0f);
			quadVertices [2] = new Vector3(-512.0f, +384.0f, 0.0f);
			quadVertices [3] = new Vector3(-512.0f, -384.0f, 0.0f);
			
			quadVertices [4] = new Vector3(-512.0f, -384.0f, 0.0f);
			quadVertices [5] = new Vector3(-512.0f, +384.0f, 0.0f);
			quadVertices [6] = new Vector3(+512.0f, +384.0f, 0.0f);
			quadVertices [7] = new Vector3(+512.0f, -384.0f, 0.0f);
			
			quadVertices [8] = new Vector3(+512.0f, -384.0f, 0.0f);
			quadVertices [9] = new Vector3(+512.0f, +384.0f, 0.0f);
			quadVertices [10] = new Vector3(+640.0f, +384.0f, 0.0f);
			quadVertices [11] = new Vector3(+640.0f, -384.0f, 0.0f);

			// The side strips are mapped rotated: going up a strip moves u from 0 to 0.75
			// (3072/4096). Across a strip, v spans a 512-pixel band, 0..0.125 on the left and
			// 0.875..1 on the right.
			quadUVs [0] = new Vector2(0.0f, 512 / 4096.0f);
			quadUVs [1] = new Vector2(3072 / 4096.0f, 512 / 4096.0f);
			quadUVs [2] = new Vector2(3072 / 4096.0f, 0.0f);
			quadUVs [3] = new Vector2(0.0f, 0.0f);
			
			// The centre quad maps unrotated, with u 0..1 across its width and v 0.125..0.875 up
			// its height.
			quadUVs [4] = new Vector2(0.0f, 512 / 4096.0f);
			quadUVs [5] = new Vector2(0.0f, 3584 / 4096.0f);
			quadUVs [6] = new Vector2(1024 / 1024.0f, 3584 / 4096.0f);
			quadUVs [7] = new Vector2(1024 / 1024.0f, 512 / 4096.0f);
			
			quadUVs [8] = new Vector2(0.0f, 1.0f);
			quadUVs [9] = new Vector2(3072 / 4096.0f, 1.0f);
			quadUVs [10] = new Vector2(3072 / 4096.0f, 3584 / 4096.0f);
			quadUVs [11] = new Vector2(0.0f, 3584 / 4096.0f);
			
			for (int q = 0; q < quadCount * 4; q++)
			{
				quadColors[q] = new Color32(255, 255, 255, 255);
			}
			
			// Each quad's vertices run bottom-left, top-left, top-right, bottom-right and form
			// triangles (0,1,2) and (0,2,3). For example, quad 1 gives indices 4,5,6 and 4,6,7.
			for (int q = 0; q < quadCount; q++)
			{
				quadTriangles[q * 6 + 0] = q * 4 + 0;
				quadTriangles[q * 6 + 1] = q * 4 + 1;
				quadTriangles[q * 6 + 2] = q * 4 + 2;

				quadTriangles[q * 6 + 3] = q * 4 + 0;
				quadTriangles[q * 6 + 4] = q * 4 + 2;
				quadTriangles[q * 6 + 5] = q * 4 + 3;
			}

			// Vertices are assigned before triangles because Unity rejects triangle indices beyond
			// the mesh's current vertex count.
			view.mesh.vertices = quadVertices;
			view.mesh.uv = quadUVs;
			view.mesh.colors32 = quadColors;
			view.mesh.triangles = quadTriangles;
		}
		
		protected void Update()
		{
			UpdateMesh();
		}
	}
}
