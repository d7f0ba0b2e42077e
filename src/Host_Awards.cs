/*
 * Builds collection in the constructor by reading the Awards text asset and wrapping each parsed
 * JSON item in a Model_Award.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiroLor.Blitz
{
    /// <summary>
    /// The awards of Awards.json, in file order.
    /// </summary>
    public class Host_Awards
    {
        public List<Model_Award> collection = new List<Model_Award>();

        public Host_Awards()
        {
            // Each new instance loads and parses the asset again.
            JSONObject jo = new JSONObject(Resources.Load<TextAsset>("Awards").text);

            foreach (JSONObject item in jo.list)
            {
                this.collection.Add(new Model_Award(item));
            }
        }
    }
}
