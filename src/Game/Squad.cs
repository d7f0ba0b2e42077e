using System.Collections.Generic;
using UnityEngine;

namespace MiroLor.Blitz.Game
{
    /// <summary>
    /// A group of at most LevelVO_Army.unitsInFormation units that walks its army's route node by
    /// node, from home (the last trajectory node) to the target (trajectory node 0). At every node
    /// its units stand in that node's formation: Out at home, Go on the way, In at an enemy target
    /// and Round at an own one; the even sets serve squads of even size, the odd sets the others.
    /// </summary>
    public class Squad
    {
        public LevelVO_Army army;
        public LevelVO_Building.Route route;
        public int size;

        public List<LevelVO_Unit> listOfUnits = new List<LevelVO_Unit>();

        /// <summary>
        /// Trajectory index of the node the squad walks from; 0 once it has reached the target.
        /// </summary>
        public int node;

        /// <summary>
        /// Distance walked from that node toward the next one, trajectory[node - 1].
        /// </summary>
        public float distance;

        public Squad(LevelVO_Army army, LevelVO_Building.Route route, int size)
        {
            this.army = army;
            this.route = route;
            this.size = size;

            node = route.trajectory.Count - 1;
            distance = 0f;
        }

        public bool arrived { get { return node == 0; } }

        /// <summary>
        /// Fraction of the current segment already walked.
        /// </summary>
        public float progress
        {
            get
            {
                if (node == 0 || route.lengths[node - 1] <= 0f)
                    return 1f;

                return distance / route.lengths[node - 1];
            }
        }

        /// <summary>
        /// Walks at the army's speed; on reaching the target every unit left arrives.
        /// </summary>
        public void Update()
        {
            if (arrived)
                return;

            distance += army.speed * Time.deltaTime;

            while (node > 0 && distance >= route.lengths[node - 1])
            {
                distance -= route.lengths[node - 1];
                node--;
            }

            if (arrived)
            {
                distance = 0f;

                for (int i = listOfUnits.Count - 1; i >= 0; i--)
                {
                    listOfUnits[i].Arrive();
                }
            }
        }

        /// <summary>
        /// Where the unit with this slot stands now: between its slots at the two nodes of the
        /// current segment.
        /// </summary>
        public Vector2 Position(int slot)
        {
            if (arrived)
                return Slot(0, slot);

            return Vector2.Lerp(Slot(node, slot), Slot(node - 1, slot), progress);
        }

        /// <summary>
        /// The slot's place in the formation of trajectory node n.
        /// </summary>
        public Vector2 Slot(int n, int slot)
        {
            LevelVO_Node routeNode = route.trajectory[n];

            LevelVO_Node.FormationSet set = LevelVO_Node.FormationSet.GoEven;
            if (n == route.trajectory.Count - 1)
                set = LevelVO_Node.FormationSet.OutEven;
            else if (n == 0)
                set = army.target.playerID == army.playerID ? LevelVO_Node.FormationSet.RoundEven : LevelVO_Node.FormationSet.InEven;

            // Each odd set follows its even one in the enum.
            if (size % 2 == 1)
                set++;

            List<Vector2> formation = routeNode.formations[(int)set];
            return routeNode.position + formation[slot % formation.Count];
        }
    }
}
