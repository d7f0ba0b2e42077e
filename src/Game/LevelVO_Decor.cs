/*
 * Places a decorative sprite in the level: the constructor sets its layer to 1, and Parse reads
 * layer, position and sprite name from JSON, overriding that layer.
 */
using UnityEngine;

namespace MiroLor.Blitz.Game
{
	public class LevelVO_Decor : LevelVO
	{
	    public string spriteName;

		public LevelVO_Decor(Model_Level level)
		{
            _level = level;
            layer = 1;
        }

		public void Parse(JSONObject obj)
		{
            layer = (int)obj["Layer"].f;
            // With flipH, x is mirrored.
            position = new Vector2(_level.mission.flipH ? -obj["Position"][0].f : obj["Position"][0].f, obj["Position"][1].f);
            spriteName = obj["SpriteName"].str;
        }
	}
}
