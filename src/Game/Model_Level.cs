/*
 * Runs one battle of a mission. Load parses the map's nodes, buildings and decors from a JSON text
 * resource, links the nodes into an undirected graph, and gives every ordered pair of buildings
 * its candidate routes, found by Yen's k-shortest-paths on top of a Dijkstra search. Update turns
 * frame time into fixed rule steps (army pressure, buildings, players, totals, end check) and then
 * moves armies and units and rebuilds the draw order. Armies enter through Attack and leave
 * through RemoveArmy, which scores them using the attacks dictionary. The nodes' distance, visited
 * and prevNode fields are scratch state that every FindPath call resets. The stats methods turn
 * battle events into per-player counters and signals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using strange.extensions.signal.impl;

namespace MiroLor.Blitz.Game
{
    /// <summary>
    /// The battle: the map of the current mission, its players, buildings, armies and units.
    /// ViewLayout_Level calls Update every frame; the rules run in fixed steps of deltaFrameTime,
    /// while armies and units move with the frame time.
    /// </summary>
    public class Model_Level
    {
        /// <summary>
        /// Length of one rule step in seconds. It is static, so it applies to every level and also
        /// sets the levelTime increment: at 0.1, a 0.25 s frame runs two steps and carries 0.05 s
        /// over.
        /// </summary>
        public static float deltaFrameTime = 0.1f;

        /// <summary>
        /// Dispatched at the end of Load, once every list is built and sorted.
        /// </summary>
        public Signal levelLoaded = new Signal();
        /// <summary>
        /// EndBattle dispatches at most one of these two per battle, because it clears
        /// battleIsRunning before dispatching.
        /// </summary>
        public Signal levelPassed = new Signal();
        public Signal levelFailed = new Signal();

        /// <summary>
        /// attkBuilding carries the sending army's player and its target on each launch.
        /// lostBuilding and grabBuilding carry the player whose counters were raised and the
        /// building.
        /// </summary>
        public Signal<int, LevelVO_Building> attkBuilding = new Signal<int, LevelVO_Building>();
        public Signal<int, LevelVO_Building> lostBuilding = new Signal<int, LevelVO_Building>();
        public Signal<int, LevelVO_Building> grabBuilding = new Signal<int, LevelVO_Building>();

        /// <summary>
        /// Set by Load before any parsing.
        /// </summary>
        public Model_Mission mission;

        /// <summary>
        /// Index into players of the human player. Every other index gets the AI flag.
        /// </summary>
        public int humanID = 1;

        /// <summary>
        /// A player's ID equals its index here, because Load assigns ID = i.
        /// </summary>
        public List<LevelVO_Player> players = new List<LevelVO_Player>();
        /// <summary>
        /// FindPath reads adjacency[current.ID], while the edge entries are list indices, so a
        /// node's ID must equal its index in this list.
        /// </summary>
        public List<LevelVO_Node> listOfNodes = new List<LevelVO_Node>();
        /// <summary>
        /// A building's ID is its index here, and each building's listOfRoutes uses the same
        /// indices.
        /// </summary>
        public List<LevelVO_Building> listOfBuildings = new List<LevelVO_Building>();
        public List<LevelVO_Decor> listOfDecors = new List<LevelVO_Decor>();
        /// <summary>
        /// Armies and units leave these lists during their own updates, which is why Update walks
        /// copies of them.
        /// </summary>
        public List<LevelVO_Army> listOfArmies = new List<LevelVO_Army>();
        public List<LevelVO_Unit> listOfUnits = new List<LevelVO_Unit>();
        /// <summary>
        /// AddSelectedBuilding keeps this list free of duplicates, and it mirrors each building's
        /// Selected flag.
        /// </summary>
        public List<LevelVO_Building> listOfSelectedBuildings = new List<LevelVO_Building>();

        /// <summary>
        /// Buildings, units and decors, farthest (smallest depth) first.
        /// </summary>
        public LevelVO[] listOfSortedObjects;

        /// <summary>
        /// While true, Update returns before adding frame time, so paused time is dropped rather
        /// than caught up later.
        /// </summary>
        public bool battleIsPaused;

        /// <summary>
        /// Seconds of battle played.
        /// </summary>
        public float levelTime;

        /// <summary>
        /// How loud the fighting is (0..1), and where: its x (pan) and y (distance) on the map.
        /// </summary>
        public float volumeFactor;
        /// <summary>
        /// When no units remain, these keep the last centre they followed.
        /// </summary>
        public float panFactor;
        public float distanceFactor;

        // How many of the shortest paths between two buildings are candidate routes.
        const int RoutesPerPair = 5;

        /// <summary>
        /// True from the end of Load until EndBattle. Once false, Update does nothing until the
        /// next Load.
        /// </summary>
        bool battleIsRunning;
        /// <summary>
        /// Frame time not yet spent on a fixed step. While the battle runs, it stays below
        /// deltaFrameTime after Update's loop.
        /// </summary>
        float timeAccumulator;

        // Neighbouring node IDs of each node, whichever end of an edge lists it.
        List<int>[] adjacency;

        // For each army on the road: whether it marched against another player's building.
        Dictionary<LevelVO_Army, bool> attacks = new Dictionary<LevelVO_Army, bool>();

        /// <summary>
        /// Indexes players directly, so it only works after Load has created them.
        /// </summary>
        public LevelVO_Player humanPlayer { get { return players[humanID]; } }

        public bool IsHuman(int playerID)
        {
            return playerID == humanID;
        }

        public LevelVO_Player Player(int playerID)
        {
            return players[playerID];
        }

        public int maximumBuildingLevel { get { return LevelVO_Building.MaxLevel; } }

        public string stringLevelTime
        {
            get
            {
                // Truncates to whole seconds: 125.7 s gives 125, shown as 2:05.
                int seconds = (int)levelTime;
                return string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
            }
        }

        #region Load

        /// <summary>
        /// Reads the mission's map and prepares the battle: players, nodes, buildings, decors,
        /// routes and neighbours. The mission is set first, because parsing reads its flipH.
        /// </summary>
        public void Load(Model_Mission mission)
        {
            this.mission = mission;

            // New lists replace the old ones rather than clearing them, so references taken during
            // a previous battle keep pointing at that battle's objects.
            players = new List<LevelVO_Player>();
            listOfNodes = new List<LevelVO_Node>();
            listOfBuildings = new List<LevelVO_Building>();
            listOfDecors = new List<LevelVO_Decor>();
            listOfArmies = new List<LevelVO_Army>();
            listOfUnits = new List<LevelVO_Unit>();
            listOfSelectedBuildings = new List<LevelVO_Building>();
            attacks = new Dictionary<LevelVO_Army, bool>();

            // Time and sound restart at zero, so a reloaded battle starts silent at 0:00.
            levelTime = 0f;
            timeAccumulator = 0f;
            volumeFactor = 0f;
            panFactor = 0f;
            distanceFactor = 0f;

            // The players read these skills when they are created.
            LevelVO_Player.PlayerSkill = mission.playerSkill;
            LevelVO_Player.DefaultSkill = mission.defaultSkill;

            // maxPlayers players are always made, whatever the map uses. Player 0 is created
            // asleep, so it is left out of the active count, the strongest and weakest picks, and
            // the win check.
            for (int i = 0; i < LevelVO_Player.maxPlayers; i++)
            {
                LevelVO_Player player = new LevelVO_Player(this);
                player.ID = i;
                player.difficulty = mission.difficulty;
                player.AI = !IsHuman(i);
                player.sleep = i == 0;
                players.Add(player);
            }

            // The map is a text asset under Resources named by mission.mapName, holding a Nodes
            // array and a Decors array.
            JSONObject map = new JSONObject(Resources.Load<TextAsset>(mission.mapName).text);

            JSONObject nodes = map["Nodes"];
            for (int i = 0; i < nodes.list.Count; i++)
            {
                LevelVO_Node node = new LevelVO_Node(this);
                node.Parse(nodes[i]);
                listOfNodes.Add(node);

                // Building IDs follow node order. Example: if only nodes 0, 3 and 4 hold
                // buildings, those buildings get IDs 0, 1 and 2.
                if (node.building != null)
                {
                    node.building.ID = listOfBuildings.Count;
                    listOfBuildings.Add(node.building);
                }
            }

            JSONObject decors = map["Decors"];
            for (int i = 0; i < decors.list.Count; i++)
            {
                LevelVO_Decor decor = new LevelVO_Decor(this);
                decor.Parse(decors[i]);
                // Decors get this single Update. Update never touches them again, so they keep the
                // state computed here.
                decor.Update();
                listOfDecors.Add(decor);
            }

            // The graph must exist before the routes, because FindPath reads adjacency.
            BuildGraph();
            BuildRoutes();

            // One Update per building, so their state is current before the totals and the draw
            // order are first computed.
            for (int i = 0; i < listOfBuildings.Count; i++)
            {
                listOfBuildings[i].Update();
            }

            UpdatePlayers();
            SortObjects();

            // Set only after everything is built, just before levelLoaded, so listeners see a
            // running battle.
            battleIsRunning = true;

            levelLoaded.Dispatch();
        }

        /// <summary>
        /// Edges count both ways, and each node keeps the length and angle of its own edges.
        /// </summary>
        void BuildGraph()
        {
            // One neighbour list per node, indexed like listOfNodes.
            adjacency = new List<int>[listOfNodes.Count];
            for (int i = 0; i < listOfNodes.Count; i++)
            {
                adjacency[i] = new List<int>();
            }

            for (int i = 0; i < listOfNodes.Count; i++)
            {
                LevelVO_Node node = listOfNodes[i];
                // edgeList holds node indices. Lengths and angles are appended in the same order,
                // so entry k of each list describes edge k.
                for (int k = 0; k < node.edgeList.Count; k++)
                {
                    int n = node.edgeList[k];
                    Vector2 delta = listOfNodes[n].position - node.position;

                    node.edgeLengthList.Add(delta.magnitude);
                    // Degrees counterclockwise from +x, in the range -180..180.
                    node.edgeAngleList.Add(Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg);

                    // The Contains checks keep an edge listed by both of its ends, or listed
                    // twice, from appearing twice.
                    if (!adjacency[i].Contains(n))
                        adjacency[i].Add(n);
                    if (!adjacency[n].Contains(i))
                        adjacency[n].Add(i);
                }
            }
        }

        /// <summary>
        /// For every pair of buildings, the candidate routes between their nodes: the
        /// RoutesPerPair shortest paths, and the shortest one that passes no other building. A
        /// building whose building-free path reaches another is that one's neighbour.
        /// </summary>
        void BuildRoutes()
        {
            for (int a = 0; a < listOfBuildings.Count; a++)
            {
                LevelVO_Building home = listOfBuildings[a];
                // Indexed by target building ID. The entry stays null for the building itself and
                // for any target it cannot reach.
                home.listOfRoutes = new List<LevelVO_Building.Route>[listOfBuildings.Count];
                home.listOfNeighbors = new List<LevelVO_Building.Neighbor>();
            }

            // Pairs are ordered: a to b and b to a are searched separately and get separate Route
            // objects.
            for (int a = 0; a < listOfBuildings.Count; a++)
            {
                LevelVO_Building home = listOfBuildings[a];
                LevelVO_Node from = listOfNodes[home.nodeID];

                for (int b = 0; b < listOfBuildings.Count; b++)
                {
                    if (a == b)
                        continue;

                    LevelVO_Building target = listOfBuildings[b];
                    LevelVO_Node to = listOfNodes[target.nodeID];

                    // Nodes of every building except the two ends. Banning them yields a path that
                    // passes through no third building.
                    HashSet<LevelVO_Node> others = new HashSet<LevelVO_Node>();
                    for (int i = 0; i < listOfBuildings.Count; i++)
                    {
                        if (i != a && i != b)
                            others.Add(listOfNodes[listOfBuildings[i].nodeID]);
                    }

                    // Shortest paths come first. The building-free path is appended only when it
                    // is not already among them, so it may be longer than the others; for example,
                    // when all five shortest paths pass a third building, it becomes the sixth.
                    List<List<LevelVO_Node>> paths = ShortestPaths(from, to, RoutesPerPair);
                    List<LevelVO_Node> free = FindPath(from, to, others, null);
                    if (free != null && !paths.Exists(p => p.SequenceEqual(free)))
                        paths.Add(free);

                    // With no path at all, listOfRoutes[b] stays null and no neighbour is
                    // recorded.
                    if (paths.Count == 0)
                        continue;

                    List<LevelVO_Building.Route> routes = new List<LevelVO_Building.Route>();
                    for (int i = 0; i < paths.Count; i++)
                    {
                        LevelVO_Building.Route route = CreateRoute(paths[i]);
                        routes.Add(route);

                        // The neighbour holds the same Route object as listOfRoutes, so a change
                        // to it, such as its available flag, is seen through both.
                        if (free != null && paths[i].SequenceEqual(free))
                        {
                            LevelVO_Building.Neighbor neighbor = new LevelVO_Building.Neighbor();
                            neighbor.route = route;
                            neighbor.self = target;
                            home.listOfNeighbors.Add(neighbor);
                        }
                    }
                    home.listOfRoutes[b] = routes;
                }
            }
        }

        /// <summary>
        /// The count shortest loopless paths from one node to another, shortest first (Yen): each
        /// next one leaves an earlier one at some node by an edge not yet taken there.
        /// </summary>
        List<List<LevelVO_Node>> ShortestPaths(LevelVO_Node from, LevelVO_Node to, int count)
        {
            List<List<LevelVO_Node>> result = new List<List<LevelVO_Node>>();
            List<List<LevelVO_Node>> candidates = new List<List<LevelVO_Node>>();

            // A plain search first; if it fails, the target is unreachable and the result is
            // empty.
            List<LevelVO_Node> first = FindPath(from, to, null, null);
            if (first == null)
                return result;
            result.Add(first);

            // Each round derives spurs from the most recently accepted path only. Candidates not
            // chosen stay in the pool for later rounds.
            while (result.Count < count)
            {
                List<LevelVO_Node> last = result[result.Count - 1];

                // i is the spur node's index. root runs from the start up to and including the
                // spur node.
                for (int i = 0; i + 1 < last.Count; i++)
                {
                    List<LevelVO_Node> root = last.GetRange(0, i + 1);

                    List<LevelVO_Node[]> edges = new List<LevelVO_Node[]>();
                    for (int k = 0; k < result.Count; k++)
                    {
                        List<LevelVO_Node> path = result[k];
                        // Every accepted path that shares this root has its edge out of the spur
                        // node banned, so the spur must leave by a different edge.
                        if (path.Count > i + 1 && path.Take(i + 1).SequenceEqual(root))
                            edges.Add(new LevelVO_Node[] { path[i], path[i + 1] });
                    }

                    // The root's nodes before the spur node are banned, which keeps the combined
                    // path loopless.
                    HashSet<LevelVO_Node> banned = new HashSet<LevelVO_Node>(last.Take(i));

                    List<LevelVO_Node> spur = FindPath(last[i], to, banned, edges);
                    if (spur == null)
                        continue;

                    // The spur starts with the spur node itself, so the root is taken without it.
                    List<LevelVO_Node> total = last.GetRange(0, i);
                    total.AddRange(spur);

                    // A path already accepted or already pending is not added again.
                    if (!result.Exists(p => p.SequenceEqual(total)) && !candidates.Exists(p => p.SequenceEqual(total)))
                        candidates.Add(total);
                }

                // The graph has fewer loopless paths than count. Example: asking for 5 where only
                // 2 exist returns those 2.
                if (candidates.Count == 0)
                    break;

                // Linear search for the shortest candidate. The strict comparison keeps the
                // earliest one on ties.
                List<LevelVO_Node> best = candidates[0];
                for (int k = 1; k < candidates.Count; k++)
                {
                    if (PathLength(candidates[k]) < PathLength(best))
                        best = candidates[k];
                }
                candidates.Remove(best);
                result.Add(best);
            }

            return result;
        }

        /// <summary>
        /// Sum of straight segment lengths, the same weight FindPath uses; 0 for a one-node path.
        /// </summary>
        static float PathLength(List<LevelVO_Node> path)
        {
            float length = 0f;
            for (int i = 1; i < path.Count; i++)
            {
                length += (path[i].position - path[i - 1].position).magnitude;
            }
            return length;
        }

        /// <summary>
        /// Dijkstra over the node edges, from the first node on, never entering a banned node nor
        /// taking a banned edge (either way); null when there is no path.
        /// </summary>
        List<LevelVO_Node> FindPath(LevelVO_Node from, LevelVO_Node to, HashSet<LevelVO_Node> banned, List<LevelVO_Node[]> bannedEdges)
        {
            // Every call resets the scratch fields on all nodes, so only one search can be in
            // progress, and its result lives only in the list it returns.
            for (int i = 0; i < listOfNodes.Count; i++)
            {
                listOfNodes[i].distance = float.PositiveInfinity;
                listOfNodes[i].visited = false;
                listOfNodes[i].prevNode = null;
            }

            // The start node is never checked against banned. Yen's step relies on this, because
            // its spur node sits outside the banned set.
            from.distance = 0f;

            while (true)
            {
                LevelVO_Node current = null;
                // A linear scan for the nearest unvisited node that has been reached, so each pick
                // costs a pass over all nodes.
                for (int i = 0; i < listOfNodes.Count; i++)
                {
                    LevelVO_Node node = listOfNodes[i];
                    if (!node.visited && !float.IsPositiveInfinity(node.distance) && (current == null || node.distance < current.distance))
                        current = node;
                }

                // No reached node remains unvisited, so the target cannot be reached.
                if (current == null)
                    return null;

                // The target's distance is final once it is the minimum, so the search stops
                // there.
                if (current == to)
                    break;

                current.visited = true;

                List<int> edges = adjacency[current.ID];
                for (int k = 0; k < edges.Count; k++)
                {
                    LevelVO_Node next = listOfNodes[edges[k]];

                    if (next.visited || (banned != null && banned.Contains(next)))
                        continue;

                    // Banned edges match in either direction.
                    if (bannedEdges != null && bannedEdges.Exists(e => (e[0] == current && e[1] == next) || (e[0] == next && e[1] == current)))
                        continue;

                    float distance = current.distance + (next.position - current.position).magnitude;
                    if (distance < next.distance)
                    {
                        next.distance = distance;
                        next.prevNode = current;
                    }
                }
            }

            List<LevelVO_Node> path = new List<LevelVO_Node>();
            // Follows prevNode back from the target. The start node has none, which ends the loop.
            // When from equals to, the path is that single node.
            for (LevelVO_Node node = to; node != null; node = node.prevNode)
            {
                path.Insert(0, node);
            }
            return path;
        }

        /// <summary>
        /// The route along a path from home to target. Its trajectory lists the nodes from the
        /// target back to home, so segment i leads from trajectory[i + 1] to trajectory[i], the
        /// way the armies walk.
        /// </summary>
        LevelVO_Building.Route CreateRoute(List<LevelVO_Node> path)
        {
            // A copy is reversed, so the caller's path keeps its order. BuildRoutes still compares
            // that path with the free path after this call.
            List<LevelVO_Node> trajectory = new List<LevelVO_Node>(path);
            trajectory.Reverse();

            LevelVO_Building.Route route = new LevelVO_Building.Route();
            route.trajectory = trajectory;
            route.directions = new List<Vector2>();
            route.angles = new List<float>();
            route.lengths = new List<float>();
            route.way = new List<LevelVO_Building>();
            route.zones = new List<LevelVO_Building.Zone>();
            route.available = true;
            route.length = 0f;

            for (int i = 0; i + 1 < trajectory.Count; i++)
            {
                // Points from trajectory[i + 1] to trajectory[i], the direction of travel.
                // Example: home (0,0) and target (10,0) give trajectory [target, home], direction
                // (1,0) and angle 0. The last entry of directions is therefore the first leg out
                // of home.
                Vector2 delta = trajectory[i].position - trajectory[i + 1].position;

                route.lengths.Add(delta.magnitude);
                route.directions.Add(delta.normalized);
                route.angles.Add(Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg);
                route.length += delta.magnitude;
            }

            // Buildings in trajectory order: the target first, home last.
            for (int i = 0; i < trajectory.Count; i++)
            {
                if (trajectory[i].building != null)
                    route.way.Add(trajectory[i].building);
            }

            // Every building, the two ends included, runs CheckZone on the finished route, after
            // its lengths and way are filled.
            for (int i = 0; i < listOfBuildings.Count; i++)
            {
                listOfBuildings[i].CheckZone(route);
            }

            return route;
        }

        #endregion

        #region Update

        /// <summary>
        /// One frame: the fixed steps that fit in the time passed, then the armies and units move
        /// and the objects are sorted. Nothing happens while paused or once the battle is over.
        /// </summary>
        public void Update()
        {
            // Returns before adding frame time, so nothing accumulates while paused or after the
            // end.
            if (!battleIsRunning || battleIsPaused)
                return;

            timeAccumulator += Time.deltaTime;
            // Example: 0.02 s carried over plus a 0.35 s frame gives 0.37, which runs three steps
            // and leaves 0.07. The running check stops the steps once one ends the battle, and the
            // remaining time is dropped.
            while (battleIsRunning && timeAccumulator >= deltaFrameTime)
            {
                timeAccumulator -= deltaFrameTime;
                SyncUpdate();
            }

            // If a step ended the battle, nothing moves this frame and the previous draw order
            // stays.
            if (!battleIsRunning)
                return;

            // Copies, because an army or unit update can remove entries from these lists.
            LevelVO_Army[] armies = listOfArmies.ToArray();
            for (int i = 0; i < armies.Length; i++)
            {
                armies[i].Update();
            }

            LevelVO_Unit[] units = listOfUnits.ToArray();
            for (int i = 0; i < units.Length; i++)
            {
                units[i].Update();
            }

            // Buildings also update each frame, besides their fixed-step SyncUpdate.
            for (int i = 0; i < listOfBuildings.Count; i++)
            {
                listOfBuildings[i].Update();
            }

            // Sorted after movement, so depths reflect this frame's positions.
            SortObjects();
            UpdateSound();
        }

        /// <summary>
        /// One fixed step: the pressure of the armies on their targets, the buildings, the players
        /// (their AI), the players' totals, and the end of the battle.
        /// </summary>
        void SyncUpdate()
        {
            // levelTime advances only here, in whole steps.
            levelTime += deltaFrameTime;

            // Powers are rebuilt from scratch each step, from the armies present now.
            for (int i = 0; i < listOfBuildings.Count; i++)
            {
                listOfBuildings[i].attackPower = 0f;
                listOfBuildings[i].supportPower = 0f;
            }

            // Friendly armies bring units, hostile ones damage (units times power).
            for (int i = 0; i < listOfArmies.Count; i++)
            {
                LevelVO_Army army = listOfArmies[i];
                // Units still to come: reserved plus alive minus arrived. Example: population 10,
                // reserved 2, reached 4 gives 8. Attacking a building with 8 units at power 1.5
                // adds 12 attack power.
                int units = army.reserved + army.population - army.reached;

                if (army.target.playerID == army.playerID)
                    army.target.supportPower += units;
                else
                    army.target.attackPower += units * army.power;
            }

            // The order matters. Buildings read the powers set above, players then act, the totals
            // are recomputed, and CheckEnd reads the fresh dead flags.
            for (int i = 0; i < listOfBuildings.Count; i++)
            {
                listOfBuildings[i].SyncUpdate();
            }

            for (int i = 0; i < players.Count; i++)
            {
                players[i].SyncUpdate();
            }

            UpdatePlayers();
            CheckEnd();
        }

        /// <summary>
        /// Each player's totals over its buildings (resources also over its armies on the road),
        /// the shared totals, who is strongest and weakest among the living awake players, and
        /// deaths: a player with no building is dead.
        /// </summary>
        void UpdatePlayers()
        {
            // Indexed by player ID, so every building's playerID must be a valid index into
            // players.
            int[] buildings = new int[players.Count];
            float[] sumLevels = new float[players.Count];

            for (int i = 0; i < players.Count; i++)
            {
                LevelVO_Player player = players[i];
                player.curResources = 0f;
                player.curPopulation = 0f;
                player.maxPopulation = 0f;
                player.limPopulation = 0f;
                // The minimum starts at MaxLevel and the maximum at MinLevel, so a player's first
                // building sets both.
                player.minBuildingLevel = LevelVO_Building.MaxLevel;
                player.maxBuildingLevel = LevelVO_Building.MinLevel;
            }

            for (int i = 0; i < listOfBuildings.Count; i++)
            {
                LevelVO_Building building = listOfBuildings[i];
                LevelVO_Player player = players[building.playerID];

                player.curResources += building.actResources;
                player.curPopulation += building.currentPopulation;
                player.maxPopulation += building.maxPopulation;
                player.limPopulation += building.limPopulation;
                player.minBuildingLevel = Mathf.Min(player.minBuildingLevel, building.level);
                player.maxBuildingLevel = Mathf.Max(player.maxBuildingLevel, building.level);

                buildings[building.playerID]++;
                sumLevels[building.playerID] += building.level;
            }

            for (int i = 0; i < listOfArmies.Count; i++)
            {
                LevelVO_Army army = listOfArmies[i];
                int units = army.reserved + army.population - army.reached;

                // Armies on the road add their value: units × armor × power × speed /
                // BaseSpeedArmy. Example: 8 units, armor 1, power 1.5, at base speed, add 12.
                players[army.playerID].curResources += units * army.armor * army.power * army.speed / LevelVO_Building.BaseSpeedArmy;
            }

            // Static totals shared by all players, recomputed on every call.
            LevelVO_Player.allResources = 0f;
            LevelVO_Player.allPopulation = 0f;
            LevelVO_Player.activePlayers = 0;

            LevelVO_Player strongest = null;
            LevelVO_Player weakest = null;

            for (int i = 0; i < players.Count; i++)
            {
                LevelVO_Player player = players[i];

                // Dead means no building. Armies still on the road do not keep a player alive.
                player.dead = buildings[i] == 0;
                if (player.dead)
                {
                    // A dead player's level fields are set to MinLevel, so the MaxLevel start
                    // value does not remain.
                    player.minBuildingLevel = LevelVO_Building.MinLevel;
                    player.maxBuildingLevel = LevelVO_Building.MinLevel;
                    player.midBuildingLevel = LevelVO_Building.MinLevel;
                }
                else
                {
                    // Mean level. Example: levels 1, 2 and 4 give 7 / 3 ≈ 2.33.
                    player.midBuildingLevel = sumLevels[i] / buildings[i];
                }

                // Dead and sleeping players still count toward both shared totals.
                LevelVO_Player.allResources += player.curResources;
                LevelVO_Player.allPopulation += player.curPopulation;

                if (player.dead || player.sleep)
                    continue;

                LevelVO_Player.activePlayers++;

                // Strict comparisons, so ties keep the lower ID.
                if (strongest == null || player.curResources > strongest.curResources)
                    strongest = player;
                if (weakest == null || player.curResources < weakest.curResources)
                    weakest = player;
            }

            // Falls back to 0 when no player is active. Player 0 is the one Load creates asleep.
            LevelVO_Player.strongestID = strongest != null ? strongest.ID : 0;
            LevelVO_Player.weakestID = weakest != null ? weakest.ID : 0;
        }

        /// <summary>
        /// Lost when the human player is dead, won when every awake enemy is.
        /// </summary>
        void CheckEnd()
        {
            // The human is checked first, so a step in which the human and the last enemy both
            // fall counts as a loss.
            if (humanPlayer.dead)
            {
                EndBattle(false);
                return;
            }

            // Sleeping enemies do not have to die for a win.
            for (int i = 0; i < players.Count; i++)
            {
                LevelVO_Player player = players[i];
                if (!IsHuman(player.ID) && !player.sleep && !player.dead)
                    return;
            }

            EndBattle(true);
        }

        void EndBattle(bool won)
        {
            // A second call does nothing, so the cheats and CheckEnd cannot end the battle twice.
            if (!battleIsRunning)
                return;

            battleIsRunning = false;

            if (won)
                levelPassed.Dispatch();
            else
                levelFailed.Dispatch();
        }

        /// <summary>
        /// Ends the battle at once, even outside Update, and dispatches the signal synchronously.
        /// </summary>
        public void CheatWonBattle()
        {
            EndBattle(true);
        }

        public void CheatLostBattle()
        {
            EndBattle(false);
        }

        void SortObjects()
        {
            // Buildings, then units, then decors. This is the order that ties at equal depth keep.
            List<LevelVO> objects = new List<LevelVO>(listOfBuildings.Count + listOfUnits.Count + listOfDecors.Count);
            objects.AddRange(listOfBuildings);
            objects.AddRange(listOfUnits);
            objects.AddRange(listOfDecors);

            // A stable sort, so objects of one depth keep the order above.
            listOfSortedObjects = objects.OrderBy(o => o.depth).ToArray();
        }

        /// <summary>
        /// The fighting is as loud as there are units on the road (40 fill it), and sounds from
        /// where they are on average; both follow within about a second.
        /// </summary>
        void UpdateSound()
        {
            // The frame time, capped at 1, is used as the Lerp fraction, so each frame closes that
            // share of the gap. At 60 fps, that is about 1.7% per frame.
            float follow = Mathf.Clamp01(Time.deltaTime);

            // Volume target: 20 units give 0.5, and 40 or more give 1.
            volumeFactor = Mathf.Lerp(volumeFactor, Mathf.Clamp01(listOfUnits.Count / 40f), follow);

            // With no units, the volume still fades toward zero, but pan and distance keep their
            // last values.
            if (listOfUnits.Count == 0)
                return;

            Vector2 centre = Vector2.zero;
            for (int i = 0; i < listOfUnits.Count; i++)
            {
                centre += listOfUnits[i].position;
            }
            // A plain average in map coordinates. Pan and distance follow raw x and y and are not
            // scaled.
            centre /= listOfUnits.Count;

            panFactor = Mathf.Lerp(panFactor, centre.x, follow);
            distanceFactor = Mathf.Lerp(distanceFactor, centre.y, follow);
        }

        #endregion

        #region Armies

        /// <summary>
        /// Sends an army from route.Home to route.Target.
        /// </summary>
        public void Attack(LevelVO_Building.Route route, float survivalRate)
        {
            LevelVO_Army army = new LevelVO_Army(this, route, survivalRate);
            army.survivalRate = survivalRate;

            listOfArmies.Add(army);
            // Whether this is an attack is recorded at launch, because the target may change owner
            // before RemoveArmy reads it.
            attacks[army] = route.Target.playerID != army.playerID;

            // Dispatched after the army is listed.
            attkBuilding.Dispatch(army.playerID, route.Target);
        }

        /// <summary>
        /// The player's order: false when from has no open route to to, or less than one unit to
        /// send.
        /// </summary>
        public bool Attack(LevelVO_Building from, LevelVO_Building to)
        {
            // A null route from GetRoute, or fewer than one unit at home, cancels the order.
            LevelVO_Building.Route route = from.GetRoute(to);

            if (route == null || from.currentPopulation < 1f)
                return false;

            // Expected share of survivors, floored at 0. Example: casualties 3 out of a projected
            // 12 gives 0.75; casualties 15 gives 0.
            Attack(route, Mathf.Max(0f, 1f - (float)route.casualties / from.ProjectedArmySize));
            return true;
        }

        public void AddUnit(LevelVO_Unit unit)
        {
            listOfUnits.Add(unit);
        }

        public void RemoveUnit(LevelVO_Unit unit)
        {
            listOfUnits.Remove(unit);
        }

        /// <summary>
        /// An army whose units have all arrived or died: an attack counts as a success when its
        /// target is now its player's.
        /// </summary>
        public void RemoveArmy(LevelVO_Army army)
        {
            listOfArmies.Remove(army);

            bool attack;
            // An army not in attacks adds no counter, so a second removal cannot count twice.
            if (attacks.TryGetValue(army, out attack))
            {
                attacks.Remove(army);

                // Only armies sent against another player's building are scored. Success means the
                // target belongs to the army's player at removal time.
                if (attack)
                {
                    if (army.target.playerID == army.playerID)
                        players[army.playerID].IncCounter(LevelVO_Player.Counters.DoneAttacks_Success);
                    else
                        players[army.playerID].IncCounter(LevelVO_Player.Counters.DoneAttacks_Failure);
                }
            }
        }

        /// <summary>
        /// A shot of the building: kills the enemy unit nearest to it within radius and returns
        /// where it stood, else a point with x of negative infinity.
        /// </summary>
        public Vector2 KillNearestUnit(LevelVO_Building building, float radius)
        {
            LevelVO_Unit nearest = null;
            // The search starts at radius and uses <=, so a unit exactly at radius can be hit, and
            // on equal distances the later unit in listOfUnits wins.
            float nearestDistance = radius;

            for (int i = 0; i < listOfUnits.Count; i++)
            {
                LevelVO_Unit unit = listOfUnits[i];
                // Only the building owner's units are skipped. Units of every other player are
                // targets.
                if (unit.army.playerID == building.playerID)
                    continue;

                float distance = (unit.position - building.position).magnitude;
                if (distance <= nearestDistance)
                {
                    nearestDistance = distance;
                    nearest = unit;
                }
            }

            // Both components are negative infinity when there is no target.
            if (nearest == null)
                return new Vector2(float.NegativeInfinity, float.NegativeInfinity);

            // Counters are raised before Kill, which removes the unit from the lists. Its position
            // is still read afterwards.
            LevelVO_Player killer = players[building.playerID];
            killer.IncCounter(LevelVO_Player.Counters.KilledUnits_All);
            killer.IncCounter(LevelVO_Player.Counters.KilledUnits_Crusade);
            killer.IncCounter(KilledByType(nearest.army.type));

            LevelVO_Player loser = players[nearest.army.playerID];
            loser.IncCounter(LevelVO_Player.Counters.LostUnits_All);
            loser.IncCounter(LevelVO_Player.Counters.LostUnits_Crusade);
            loser.IncCounter(LostByType(nearest.army.type));

            // Kill lowers the army's population, which reduces its pressure at the next step.
            nearest.Kill();

            return nearest.position;
        }

        #endregion

        #region Selection

        public void AddSelectedBuilding(LevelVO_Building building)
        {
            // The flag is set even when the building was already listed.
            if (!listOfSelectedBuildings.Contains(building))
                listOfSelectedBuildings.Add(building);

            building.Selected = true;
        }

        public void RemoveSelectedBuilding(LevelVO_Building building)
        {
            // Removing a building that is not listed changes nothing in the list but still clears
            // its flag.
            listOfSelectedBuildings.Remove(building);

            building.Selected = false;
        }

        public void ClearSelectedBuildings()
        {
            // Flags are cleared before the list is emptied, so no building keeps Selected.
            for (int i = 0; i < listOfSelectedBuildings.Count; i++)
            {
                listOfSelectedBuildings[i].Selected = false;
            }

            listOfSelectedBuildings.Clear();
        }

        /// <summary>
        /// The building nearest to the point among those whose node's size (a half extent each
        /// way) holds it; null when none does.
        /// </summary>
        public LevelVO_Building FindNearestBuilding(Vector3 point)
        {
            LevelVO_Building result = null;
            float best = float.MaxValue;

            for (int i = 0; i < listOfBuildings.Count; i++)
            {
                LevelVO_Building building = listOfBuildings[i];
                // size holds half extents. Example: size (2,1) accepts an offset of (1.5,0.5) and
                // rejects (2.5,0). The point's z is dropped by the cast.
                Vector2 size = listOfNodes[building.nodeID].size;
                Vector2 delta = (Vector2)point - building.position;

                if (Mathf.Abs(delta.x) > size.x || Mathf.Abs(delta.y) > size.y)
                    continue;

                // Where several boxes hold the point, the nearest centre wins, and ties keep the
                // first building.
                if (delta.magnitude < best)
                {
                    best = delta.magnitude;
                    result = building;
                }
            }

            return result;
        }

        #endregion

        #region Stats

        public void UpdateStatsDoneUpgrades(int playerID, int level)
        {
            LevelVO_Player player = players[playerID];
            player.IncCounter(LevelVO_Player.Counters.DoneUpgrades_All);

            // Level 1, or any level above 5, counts only toward DoneUpgrades_All.
            switch (level)
            {
                case 2: player.IncCounter(LevelVO_Player.Counters.DoneUpgrades_Level2); break;
                case 3: player.IncCounter(LevelVO_Player.Counters.DoneUpgrades_Level3); break;
                case 4: player.IncCounter(LevelVO_Player.Counters.DoneUpgrades_Level4); break;
                case 5: player.IncCounter(LevelVO_Player.Counters.DoneUpgrades_Level5); break;
            }
        }

        /// <summary>
        /// The attacker's side of a unit reaching an enemy building: it killed n defenders of the
        /// building's army type and lost n units of its own type.
        /// </summary>
        public void UpdateStatsUnits_Capture(LevelVO_Army.Type armyType, LevelVO_Army.Type buildingArmyType, int playerID, int n)
        {
            LevelVO_Player player = players[playerID];

            // Each arriving unit trades one for one, so kills and losses both grow by n.
            player.IncCounter(LevelVO_Player.Counters.KilledUnits_All, n);
            player.IncCounter(LevelVO_Player.Counters.KilledUnits_Capture, n);
            player.IncCounter(KilledByType(buildingArmyType), n);

            player.IncCounter(LevelVO_Player.Counters.LostUnits_All, n);
            player.IncCounter(LevelVO_Player.Counters.LostUnits_Capture, n);
            player.IncCounter(LostByType(armyType), n);
        }

        /// <summary>
        /// The defender's side: it killed n attackers of armyType and lost n defenders of the
        /// building's army type.
        /// </summary>
        public void UpdateStatsUnits_Defense(LevelVO_Army.Type armyType, LevelVO_Army.Type buildingArmyType, int playerID, int n)
        {
            LevelVO_Player player = players[playerID];

            // The mirror of the capture case: kills are counted by the attacker's type, losses by
            // the building's.
            player.IncCounter(LevelVO_Player.Counters.KilledUnits_All, n);
            player.IncCounter(LevelVO_Player.Counters.KilledUnits_Defense, n);
            player.IncCounter(KilledByType(armyType), n);

            player.IncCounter(LevelVO_Player.Counters.LostUnits_All, n);
            player.IncCounter(LevelVO_Player.Counters.LostUnits_Defense, n);
            player.IncCounter(LostByType(buildingArmyType), n);
        }

        public void UpdateStatsLostBuildings(int playerID, LevelVO_Building building)
        {
            LevelVO_Player player = players[playerID];

            player.IncCounter(LevelVO_Player.Counters.LostBuildings_All);
            // Type.Outpost has no case here, so it counts only toward All and its level counter.
            switch (building.type)
            {
                case LevelVO_Building.Type.Fort: player.IncCounter(LevelVO_Player.Counters.LostBuildings_Casarm); break;
                case LevelVO_Building.Type.Town: player.IncCounter(LevelVO_Player.Counters.LostBuildings_Castle); break;
                case LevelVO_Building.Type.Cannon: player.IncCounter(LevelVO_Player.Counters.LostBuildings_Cannon); break;
                case LevelVO_Building.Type.Forge: player.IncCounter(LevelVO_Player.Counters.LostBuildings_Smithy); break;
                case LevelVO_Building.Type.Stable: player.IncCounter(LevelVO_Player.Counters.LostBuildings_Stable); break;
            }
            // The counters for levels 1 to 5 must be consecutive. Example: level 3 gives
            // LostBuildings_Level1 + 2. The level is read at the time of the call.
            player.IncCounter(LevelVO_Player.Counters.LostBuildings_Level1 + (building.level - 1));

            // Dispatched after the counters are raised.
            lostBuilding.Dispatch(playerID, building);
        }

        public void UpdateStatsCapturedBuildings(int playerID, LevelVO_Building building)
        {
            LevelVO_Player player = players[playerID];

            player.IncCounter(LevelVO_Player.Counters.CapturedBuildings_All);
            switch (building.type)
            {
                case LevelVO_Building.Type.Fort: player.IncCounter(LevelVO_Player.Counters.CapturedBuildings_Casarm); break;
                case LevelVO_Building.Type.Town: player.IncCounter(LevelVO_Player.Counters.CapturedBuildings_Castle); break;
                case LevelVO_Building.Type.Cannon: player.IncCounter(LevelVO_Player.Counters.CapturedBuildings_Cannon); break;
                case LevelVO_Building.Type.Forge: player.IncCounter(LevelVO_Player.Counters.CapturedBuildings_Smithy); break;
                case LevelVO_Building.Type.Stable: player.IncCounter(LevelVO_Player.Counters.CapturedBuildings_Stable); break;
            }
            // Same level offset as for lost buildings, on the CapturedBuildings level counters.
            player.IncCounter(LevelVO_Player.Counters.CapturedBuildings_Level1 + (building.level - 1));

            grabBuilding.Dispatch(playerID, building);
        }

        static LevelVO_Player.Counters KilledByType(LevelVO_Army.Type type)
        {
            // Runner and Strong have their own counters. Every other army type counts as Normal.
            switch (type)
            {
                case LevelVO_Army.Type.Runner: return LevelVO_Player.Counters.KilledUnits_Speedy;
                case LevelVO_Army.Type.Strong: return LevelVO_Player.Counters.KilledUnits_Strong;
                default: return LevelVO_Player.Counters.KilledUnits_Normal;
            }
        }

        static LevelVO_Player.Counters LostByType(LevelVO_Army.Type type)
        {
            switch (type)
            {
                case LevelVO_Army.Type.Runner: return LevelVO_Player.Counters.LostUnits_Speedy;
                case LevelVO_Army.Type.Strong: return LevelVO_Player.Counters.LostUnits_Strong;
                default: return LevelVO_Player.Counters.LostUnits_Normal;
            }
        }

        #endregion
    }
}
