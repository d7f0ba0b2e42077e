/*
 * Base for objects placed in a level: it holds layer, draw depth, sprite, positions, size and
 * tint, and its empty SyncUpdate and save hooks let subclasses add sync-step logic and saving.
 */
using UnityEngine;

namespace MiroLor.Blitz.Game
{
    public class LevelVO
    {
        protected Model_Level _level;

        public int layer;
        public int depth;

        public UISpriteData sprite;

        public Vector2 position = Vector2.zero;
        public Vector2 basePosition = Vector2.zero;
        public Vector2 size = Vector2.one;
        public Color32 color = new Color32(255,255,255,255);

        public static int maxDepth = 800;
        public LevelVO()
        {

        }

        public virtual void Update()
        {
            // Lower y draws deeper: y 100 gives depth 300, while y -500 gives 900, which is
            // clamped to 799.
            depth = Mathf.Clamp(400 - (int)position.y, 0, maxDepth - 1);
        }
        public virtual void SyncUpdate()
        {

        }

        public virtual void ReadSave() { }
        public virtual void WriteSave() { }
        public virtual void ClearSave() { }
    }
}
