/*
 * Describes a map node read from JSON: its ID, layer, flags, mirrored position, size, edge list
 * and, when present, the building that stands on it. Parse also builds one list of unit offsets
 * per FormationSet value, scaled from the node size, so formations[(int)set] gives that set's
 * offsets. The non-serialized fields hold search state and the link to the building, which Route
 * uses to find its home and target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiroLor.Blitz.Game
{
    public class LevelVO_Node : LevelVO
    {
        /// <summary>
        /// Count sizes the formations list; Even sets hold four offsets and Odd sets hold five.
        /// </summary>
        public enum FormationSet
        {
            GoEven,
            GoOdd,
            OutEven,
            OutOdd,
            InEven,
            InOdd,
            RoundEven,
            RoundOdd,
            Count,
        }

        public int ID;
        /// <summary>
        /// Parse fills edgeList only; the length and angle lists stay empty there.
        /// </summary>
        public List<int> edgeList = new List<int>();
        public List<float> edgeLengthList = new List<float>();
        public List<float> edgeAngleList = new List<float>();
        public List<List<Vector2>> formations;

        public bool safe;
        public bool hidden;

        /// <summary>
        /// Kept out of serialization; distance starts at positive infinity, so any real distance
        /// compares smaller.
        /// </summary>
        [NonSerialized]
        public bool visited;

        [NonSerialized]
        public LevelVO_Node prevNode;

        [NonSerialized]
        public float distance = float.PositiveInfinity;

        /// <summary>
        /// Set by Parse when the node carries a building; Route.Target and Route.Home read it.
        /// </summary>
        [NonSerialized]
        public LevelVO_Building building;

        public LevelVO_Node(Model_Level level)
        {
            _level = level;
        }

        public void Parse(JSONObject obj)
        {
            ID = (int)obj["ID"].f;
            layer = (int)obj["Layer"].f;
            safe = obj["Safe"].b;
            hidden = obj["Hidden"].b;
            // A flipped mission negates x here, so the building placed on the node and the armies
            // starting from it follow the flip.
            position = new Vector2(_level.mission.flipH ? -obj["Position"][0].f : obj["Position"][0].f, obj["Position"][1].f);
            size = new Vector2(obj["Size"][0].f, obj["Size"][1].f);

            JSONObject edges = obj["Edges"];
            for (int i = 0; i < edges.list.Count; i++)
            {
                edgeList.Add((int)edges[i].f);
            }

            JSONObject buildingData = obj["Building"];
            // Building is an array: [0] owner ID, [1] type name (with Town passed as the default),
            // [2] level and [3] starting population, truncated to a whole number.
            if (buildingData)
            {
                this.building = new LevelVO_Building(_level);
                this.building.nodeID = ID;
                this.building.layer = layer;
                this.building.position = position;
                this.building.basePosition = position;
                this.building.playerID = (int)buildingData[0].f;
                this.building.type = ShadowTools.ToEnum<LevelVO_Building.Type>(buildingData[1].str, LevelVO_Building.Type.Town);
                this.building.level = (int)buildingData[2].f;
                this.building.currentPopulation = (int)buildingData[3].f;
                // Runs last because it reads the type, playerID and level set above.
                this.building.UpdateSpriteset();
            }

            formations = new List<List<Vector2>>();

            for (int i = 0; i < (int)FormationSet.Count; i++)
            {
                // Width is twice the node's x size, so size 12 gives 24.
                formations.Add(GetFormation((FormationSet)i, size.x * 2f));
            }
        }
        #region NGS_Formations

        List<Vector2> GetFormation(FormationSet type, float width)
        {
            List<Vector2> formation = new List<Vector2>();

            // Square spacing: height equals width, so with width 24, InEven places units at (-12,
            // 12), (12, 12), (-12, 0) and (12, 0).
            float height = width;
            switch (type)
            {
                case FormationSet.InEven:
                    {
                        formation.Add(new Vector2(-.5f * width, 0.5f * height));
                        formation.Add(new Vector2(0.5f * width, 0.5f * height));
                        formation.Add(new Vector2(-.5f * width, 0f));
                        formation.Add(new Vector2(0.5f * width, 0f));
                    }
                    break;

                case FormationSet.InOdd:
                    {
                        // Odd sets put the extra unit first, here at the origin.
                        formation.Add(new Vector2(0f * width, 0f));
                        formation.Add(new Vector2(-.5f * width, 0.5f * height));
                        formation.Add(new Vector2(0.5f * width, 0.5f * height));
                        formation.Add(new Vector2(-.5f * width, 0f));
                        formation.Add(new Vector2(0.5f * width, 0f));
                    }
                    break;

                case FormationSet.GoEven:
                    {
                        formation.Add(new Vector2(-.5f * width, 0.5f * height));
                        formation.Add(new Vector2(0.5f * width, 0.5f * height));
                        formation.Add(new Vector2(-1f * width, -0.5f * height));
                        formation.Add(new Vector2(1f * width, -0.5f * height));
                    }
                    break;

                case FormationSet.GoOdd:
                    {
                        // The extra unit sits centred on the back row at (0, -height / 2), between
                        // the wide pair at ±width.
                        formation.Add(new Vector2(0f * width, -0.5f * height));
                        formation.Add(new Vector2(-.5f * width, 0.5f * height));
                        formation.Add(new Vector2(0.5f * width, 0.5f * height));
                        formation.Add(new Vector2(-1f * width, -0.5f * height));
                        formation.Add(new Vector2(1f * width, -0.5f * height));
                    }
                    break;

                case FormationSet.OutEven:
                    {
                        // Out sets use the fixed offset (24, 8) for every unit and ignore width.
                        formation.Add(new Vector2(24, 8));
                        formation.Add(new Vector2(24, 8));
                        formation.Add(new Vector2(24, 8));
                        formation.Add(new Vector2(24, 8));
                    }
                    break;

                case FormationSet.OutOdd:
                    {
                        formation.Add(new Vector2(24, 8));
                        formation.Add(new Vector2(24, 8));
                        formation.Add(new Vector2(24, 8));
                        formation.Add(new Vector2(24, 8));
                        formation.Add(new Vector2(24, 8));
                    }
                    break;

                case FormationSet.RoundEven:
                    {
                        // Round sets use the same offsets as the Go sets.
                        formation.Add(new Vector2(-.5f * width, 0.5f * height));
                        formation.Add(new Vector2(0.5f * width, 0.5f * height));
                        formation.Add(new Vector2(-1f * width, -0.5f * height));
                        formation.Add(new Vector2(1f * width, -0.5f * height));
                    }
                    break;

                case FormationSet.RoundOdd:
                    {
                        formation.Add(new Vector2(0f * width, -0.5f * height));
                        formation.Add(new Vector2(-.5f * width, 0.5f * height));
                        formation.Add(new Vector2(0.5f * width, 0.5f * height));
                        formation.Add(new Vector2(-1f * width, -0.5f * height));
                        formation.Add(new Vector2(1f * width, -0.5f * height));
                    }
                    break;
            }
            return formation;
        }

        #endregion
    }
}
