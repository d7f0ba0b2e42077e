/*
 * Pairs a name with a public list of sprite data, which starts empty.
 */
using System.Collections.Generic;

namespace MiroLor.Blitz
{
    public class SFSpriteset
    {
        public string name;
        public List<UISpriteData> sprites = new List<UISpriteData>();

        public SFSpriteset(string name)
        {
            this.name = name;
        }
    }
}
