/*
 * Builds shared sprite tables for units and buildings, and draws one layer of the level's objects
 * as a single batched mesh. On registration it fills static per-player spriteset lists on
 * LevelVO_Army and LevelVO_Building from the view's object atlas, so those tables exist only after
 * this mediator registers. When the level loads, decor sprites are resolved by name, and a layer-1
 * view mirrors itself for flipped missions. Each frame, Update writes one quad per sorted object
 * that has a sprite and sits on this view's layer. Depth comes from the object's y position.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.mediation.impl;

namespace MiroLor.Blitz.Game
{
	public class Mediator_GameLayerObjects : Mediator_Layout
	{
		[Inject]
		public Model_Level modelLevel { get; set; }
		
		[Inject]
		public View_GameLayerObjects view { get; set; }
		
		public override void OnRegister()
		{
			base.OnRegister();
			
			view.Init();
			
			// The lists are static and recreated here, so a later registration replaces the tables
			// instead of appending to them.
			LevelVO_Army.spritesetInfantry = new List<SFSpriteset>();
			LevelVO_Army.spritesetGuards = new List<SFSpriteset>();
			LevelVO_Army.spritesetCavalry = new List<SFSpriteset>();
			
			string spriteName;
			for (int p = 0; p < LevelVO_Player.maxPlayers; p++)
			{
				string colorName;
				// Player 0 borrows player 1's colour name for unit sprites. Every other player
				// uses its own index.
				if (p == 0)
				{
					colorName = LevelVO_Player.ColorNames[1];
				}
				else
				{
					colorName = LevelVO_Player.ColorNames[p];
				}
				
				LevelVO_Army.spritesetInfantry.Add(new SFSpriteset("FBBZUnit_" + colorName + "_Infantry"));
				LevelVO_Army.spritesetGuards.Add(new SFSpriteset("FBBZUnit_" + colorName + "_Guard"));
				LevelVO_Army.spritesetCavalry.Add(new SFSpriteset("FBBZUnit_" + colorName + "_Cavalry"));

				// Sprites are stored flat, with index s = direction * steps + step, and names
				// carry two-digit direction and step. For example, with 8 steps, s = 19 gives
				// direction 2, step 3 and the suffix _02_03.
				for (int s = 0; s < LevelVO_Unit.directions * LevelVO_Unit.steps; s++)
				{
					spriteName = String.Format("{0}_{1:00}_{2:00}", LevelVO_Army.spritesetInfantry[p].name, (s / LevelVO_Unit.steps), (s % LevelVO_Unit.steps));
					LevelVO_Army.spritesetInfantry[p].sprites.Add(view.atlasObjects.GetSprite(spriteName));

					spriteName = String.Format("{0}_{1:00}_{2:00}", LevelVO_Army.spritesetGuards[p].name, (s / LevelVO_Unit.steps), (s % LevelVO_Unit.steps));
					LevelVO_Army.spritesetGuards[p].sprites.Add(view.atlasObjects.GetSprite(spriteName));

					spriteName = String.Format("{0}_{1:00}_{2:00}", LevelVO_Army.spritesetCavalry[p].name, (s / LevelVO_Unit.steps), (s % LevelVO_Unit.steps));
					LevelVO_Army.spritesetCavalry[p].sprites.Add(view.atlasObjects.GetSprite(spriteName));
				}
			}
			
			LevelVO_Building.spritesetCannon = new List<SFSpriteset>();
			LevelVO_Building.spritesetForge = new List<SFSpriteset>();
			LevelVO_Building.spritesetFort = new List<SFSpriteset>();
			LevelVO_Building.spritesetOutpost = new List<SFSpriteset>();
			LevelVO_Building.spritesetStable = new List<SFSpriteset>();
			LevelVO_Building.spritesetTown = new List<SFSpriteset>();
			
			// Building spritesets share one base name for every player; the colour is added to
			// each sprite name instead.
			for (int p = 0; p < LevelVO_Player.maxPlayers; p++)
			{
				LevelVO_Building.spritesetCannon.Add(new SFSpriteset("FBBZBuilding_Cannon"));
				LevelVO_Building.spritesetForge.Add(new SFSpriteset("FBBZBuilding_Forge"));
				LevelVO_Building.spritesetFort.Add(new SFSpriteset("FBBZBuilding_Fort"));
				LevelVO_Building.spritesetOutpost.Add(new SFSpriteset("FBBZBuilding_Outpost"));
				LevelVO_Building.spritesetStable.Add(new SFSpriteset("FBBZBuilding_Stable"));
				LevelVO_Building.spritesetTown.Add(new SFSpriteset("FBBZBuilding_Town"));
				
				// Levels are 1-based in sprite names: l = 0 looks up base name + colour + "1".
				// Here player 0 uses ColorNames[0], unlike the unit tables.
				for (int l = 0; l < LevelVO_Building.MaxLevel; l++)
				{
					spriteName = LevelVO_Building.spritesetCannon[p].name + LevelVO_Player.ColorNames[p] + (l + 1).ToString();
					LevelVO_Building.spritesetCannon[p].sprites.Add(view.atlasObjects.GetSprite(spriteName));

					spriteName = LevelVO_Building.spritesetForge[p].name + LevelVO_Player.ColorNames[p] + (l + 1).ToString();
					LevelVO_Building.spritesetForge[p].sprites.Add(view.atlasObjects.GetSprite(spriteName));

					spriteName = LevelVO_Building.spritesetFort[p].name + LevelVO_Player.ColorNames[p] + (l + 1).ToString();
					LevelVO_Building.spritesetFort[p].sprites.Add(view.atlasObjects.GetSprite(spriteName));

					spriteName = LevelVO_Building.spritesetOutpost[p].name + LevelVO_Player.ColorNames[p] + (l + 1).ToString();
					LevelVO_Building.spritesetOutpost[p].sprites.Add(view.atlasObjects.GetSprite(spriteName));

					spriteName = LevelVO_Building.spritesetStable[p].name + LevelVO_Player.ColorNames[p] + (l + 1).ToString();
					LevelVO_Building.spritesetStable[p].sprites.Add(view.atlasObjects.GetSprite(spriteName));

					spriteName = LevelVO_Building.spritesetTown[p].name + LevelVO_Player.ColorNames[p] + (l + 1).ToString();
					LevelVO_Building.spritesetTown[p].sprites.Add(view.atlasObjects.GetSprite(spriteName));
				}
			}
			
			// The level-loaded handler is attached only after both sprite tables are filled.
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
		    for (int i = 0; i < modelLevel.listOfDecors.Count; i++)
			{
				// Each decor's sprite is looked up by its spriteName in the same object atlas used
				// for units and buildings.
				modelLevel.listOfDecors[i].sprite = view.atlasObjects.GetSprite(modelLevel.listOfDecors[i].spriteName);
			}
			
			// Only a view on layer 1 is mirrored for a flipped mission. Other layers' scale is
			// left unchanged here.
			if (view.layer == 1)
			{
				gameObject.transform.localScale = new Vector3(modelLevel.mission.flipH ? -1.0f : +1.0f, 1.0f, 1.0f);
			}
		}
		
		private void UpdateMesh()
		{
			view.mesh.Clear();
			
			// With no sorted list, the mesh stays cleared. An empty list also clears it and logs a
			// warning on every frame, since Update calls this each frame.
			if (modelLevel.listOfSortedObjects == null)
			{
				return;
			}
			
			int quadCount = modelLevel.listOfSortedObjects.Length;
			if (quadCount == 0)
			{
				Debug.LogWarning("View_GameLayerObjects::InitMesh modelLevel.listOfSortedObjects is empty");
				return;
			}
			
			Vector3[] quadVertices = new Vector3[quadCount * 4];
			Vector2[] quadUVs = new Vector2[quadCount * 4];
			Color32[] quadColors = new Color32[quadCount * 4];
			int[] quadTriangles = new int[quadCount * 6];
			
			// Quad q always uses slots q*4 and q*6. A skipped object leaves zeroed vertices and
			// indices (0,0,0), producing an empty triangle, so later quads keep their indices.
			for (int q = 0; q < quadCount; q++)
			{
				LevelVO levelObject = modelLevel.listOfSortedObjects[q];
				if (levelObject.sprite == null || levelObject.layer != view.layer)
				{
					continue;
				}
				
				float halfW = levelObject.sprite.width / 2;
				float halfH = levelObject.sprite.height / 2;
				
				// The centre moves by half the padding difference. For example, paddingRight 10
				// and paddingLeft 4 shift it 3 units left.
				float baseX = levelObject.basePosition.x - (levelObject.sprite.paddingRight - levelObject.sprite.paddingLeft) / 2;
				float baseY = levelObject.basePosition.y - (levelObject.sprite.paddingTop - levelObject.sprite.paddingBottom) / 2;
				// Depth is position.y / 7.68, so y = 384 gives z = 50. It uses position, not
				// basePosition.
				float baseZ = levelObject.position.y / 7.68f;
				
				quadVertices[q * 4 + 0] = new Vector3(baseX - halfW, baseY - halfH, baseZ);
				quadVertices[q * 4 + 1] = new Vector3(baseX - halfW, baseY + halfH, baseZ);
				quadVertices[q * 4 + 2] = new Vector3(baseX + halfW, baseY + halfH, baseZ);
				quadVertices[q * 4 + 3] = new Vector3(baseX + halfW, baseY - halfH, baseZ);
				
				quadColors[q * 4 + 0] = levelObject.color;
				quadColors[q * 4 + 1] = levelObject.color;
				quadColors[q * 4 + 2] = levelObject.color;
				quadColors[q * 4 + 3] = levelObject.color;

				// The atlas is treated as 2048 pixels square. A sprite at y = 0 with height 256
				// gets v from 0.875 (bottom vertices) to 1 (top vertices), since v is flipped with
				// 1 - y.
				Rect rect = new Rect(levelObject.sprite.x / 2048.0f, levelObject.sprite.y / 2048.0f,
								   levelObject.sprite.width / 2048.0f, levelObject.sprite.height / 2048.0f);
				
				quadUVs[q * 4 + 0] = new Vector2(rect.xMin, 1.0f - rect.yMax);
				quadUVs[q * 4 + 1] = new Vector2(rect.xMin, 1.0f - rect.yMin);
				quadUVs[q * 4 + 2] = new Vector2(rect.xMax, 1.0f - rect.yMin);
				quadUVs[q * 4 + 3] = new Vector2(rect.xMax, 1.0f - rect.yMax);

				quadTriangles[q * 6 + 0] = q * 4 + 0;
				quadTriangles[q * 6 + 1] = q * 4 + 1;
				quadTriangles[q * 6 + 2] = q * 4 + 2;

				quadTriangles[q * 6 + 3] = q * 4 + 0;
				quadTriangles[q * 6 + 4] = q * 4 + 2;
				quadTriangles[q * 6 + 5] = q * 4 + 3;
			}

			view.mesh.vertices = quadVertices;
			view.mesh.colors32 = quadColors;
			view.mesh.uv = quadUVs;
			view.mesh.triangles = quadTriangles;
		}
		
		protected void Update()
		{
			UpdateMesh();
		}
	}
}
