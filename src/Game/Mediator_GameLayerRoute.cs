/*
 * Draws the level's route graph as a mesh of strips, one quad per edge between nodes. The layer's
 * object is deactivated at registration, and Unity calls Update only on active objects, so the
 * mesh is rebuilt each frame only while the layer is active. Vertices, UVs, colours and indices
 * are collected in growing lists, then copied into the view's mesh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using strange.extensions.mediation.impl;

namespace MiroLor.Blitz.Game
{
	public class Mediator_GameLayerRoute : Mediator_Layout
	{
		[Inject]
		public Model_Level modelLevel { get; set; }
		
		[Inject]
		public View_GameLayerRoute view { get; set; }
		
		public override void OnRegister()
		{
			base.OnRegister();
			
			view.Init();
			
			NGUITools.SetActive(gameObject, false);
		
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
		}
		
		private void UpdateMesh()
		{
			view.mesh.Clear();
			
			// quadCount is the node count, not the edge count. It only bounds the outer loop and
			// catches the empty case.
			int quadCount = modelLevel.listOfNodes.Count;
			if (quadCount == 0)
			{
				Debug.LogWarning("View_GameLayerRoute::InitMesh node list is empty");
				return;
			}
			
			List<Vector3> quadVertices = new List<Vector3>();
			List<Vector2> quadUVs = new List<Vector2>();
			List<Color32> quadColors = new List<Color32>();
			List<int> quadTriangles = new List<int>();
			
			Color32 lineColor = new Color32(255, 255, 255, 192);
			
			int q = 0;
			for (int i = 0; i < quadCount; i++)
			{
				LevelVO_Node node = modelLevel.listOfNodes[i];
				
				for (int k = 0; k < node.edgeList.Count; k++)
				{
					// Edge values index listOfNodes directly, so node IDs must match list
					// positions. An edge is drawn only toward a higher ID. For example, edge 3-7
					// is drawn from node 3 and skipped from node 7.
					int n = node.edgeList[k];
					if (n <= node.ID)
					{
						continue;
					}
					
					Vector2 P1 = node.position;
					Vector2 P2 = modelLevel.listOfNodes[n].position;
					
					float W1 = node.size.x;
					float W2 = modelLevel.listOfNodes[n].size.y;
					
					Vector2[] P = ShadowMath.GetQuadPoints2D(P1, P2, W1, W2);
					
					// The first two corners take node P1's depth and the last two take P2's, using
					// the same y / 7.68 depth as the objects layer.
					quadVertices.Add(new Vector3(P[0].x, P[0].y, P1.y / 7.68f));
					quadVertices.Add(new Vector3(P[1].x, P[1].y, P1.y / 7.68f));
					quadVertices.Add(new Vector3(P[2].x, P[2].y, P2.y / 7.68f));
					quadVertices.Add(new Vector3(P[3].x, P[3].y, P2.y / 7.68f));
					
					// u runs from 0 to the edge length in 64-unit repeats, so a 320-unit edge gets
					// u 0..5.
					float L = (P2 - P1).magnitude / 64.0f;
					Rect rect = new Rect(0.0f, 0.0f, L, 1.0f);

					quadUVs.Add(new Vector2(rect.xMin, 1.0f - rect.yMax));
					quadUVs.Add(new Vector2(rect.xMin, 1.0f - rect.yMin));
					quadUVs.Add(new Vector2(rect.xMax, 1.0f - rect.yMin));
					quadUVs.Add(new Vector2(rect.xMax, 1.0f - rect.yMax));
					
					quadColors.Add(lineColor);
					quadColors.Add(lineColor);
					quadColors.Add(lineColor);
					quadColors.Add(lineColor);

					// q counts emitted quads, separate from i and k, so indices stay contiguous
					// when edges are skipped.
					quadTriangles.Add(q * 4 + 0);
					quadTriangles.Add(q * 4 + 1);
					quadTriangles.Add(q * 4 + 2);

					quadTriangles.Add(q * 4 + 0);
					quadTriangles.Add(q * 4 + 2);
					quadTriangles.Add(q * 4 + 3);
					
					q++;
				}
			}

			view.mesh.vertices = quadVertices.ToArray();
			view.mesh.uv = quadUVs.ToArray();
			view.mesh.colors32 = quadColors.ToArray();
			view.mesh.triangles = quadTriangles.ToArray();
			
			view.mesh.RecalculateBounds();
		}
		
		protected void Update()
		{
			UpdateMesh();
		}
	}
}
