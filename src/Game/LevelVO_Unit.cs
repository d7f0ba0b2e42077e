using UnityEngine;

namespace MiroLor.Blitz.Game
{
    /// <summary>
    /// One soldier of an army. It keeps its slot in its squad's formation, and shows the frame of
    /// army.spriteset for its direction (16 rows, counterclockwise from east) and its step (8
    /// columns, advancing as it walks).
    /// </summary>
    public class LevelVO_Unit : LevelVO
    {
        public static int directions = 16;
        public static int steps = 8;
        public static float stepLength = 6f;

        public LevelVO_Army army;
        public Squad squad;

        /// <summary>
        /// The unit's slot in its squad's formations.
        /// </summary>
        public int ID;

        public int direction;
        public int step;

        float walked;

        public LevelVO_Unit(Model_Level level, LevelVO_Army army, Squad squad, int ID)
        {
            _level = level;
            this.army = army;
            this.squad = squad;
            this.ID = ID;

            squad.listOfUnits.Add(this);

            // Faces the first segment of the route until it moves.
            direction = Direction(squad.route.directions[squad.route.directions.Count - 1]);

            position = squad.Position(ID);
            basePosition = position;
            layer = squad.route.trajectory[squad.node].layer;

            UpdateSprite();
            base.Update();
        }

        public override void Update()
        {
            Vector2 previous = position;

            position = squad.Position(ID);
            basePosition = position;
            layer = squad.route.trajectory[squad.node].layer;

            Vector2 delta = position - previous;
            if (delta.sqrMagnitude > 0.0001f)
            {
                direction = Direction(delta);
                walked += delta.magnitude;
                step = (int)(walked / stepLength) % steps;
            }

            UpdateSprite();
            base.Update();
        }

        /// <summary>
        /// Reaching the target: the target's defence takes the unit, and the army counts it as
        /// reached.
        /// </summary>
        public void Arrive()
        {
            army.target.Defence(this);
            army.reached++;

            squad.listOfUnits.Remove(this);
            _level.RemoveUnit(this);
        }

        /// <summary>
        /// Shot on the way: the army loses it.
        /// </summary>
        public void Kill()
        {
            army.population--;

            squad.listOfUnits.Remove(this);
            _level.RemoveUnit(this);
        }

        void UpdateSprite()
        {
            sprite = army.spriteset[direction * steps + step];
        }

        static int Direction(Vector2 delta)
        {
            float angle = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
            return (Mathf.RoundToInt(angle / (360f / directions)) + directions) % directions;
        }
    }
}
