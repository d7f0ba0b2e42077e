/*
 * Builds collection once, in the constructor, by loading the Artefacts text asset from Resources
 * and making one Model_Artefact per item of its parsed JSON list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiroLor.Blitz
{
    /// <summary>
    /// The artefacts of Artefacts.json, in file order.
    /// </summary>
    public class Host_Artefacts
    {
        public List<Model_Artefact> collection = new List<Model_Artefact>();

        public Host_Artefacts()
        {
            JSONObject jo = new JSONObject(Resources.Load<TextAsset>("Artefacts").text);

            foreach (JSONObject item in jo.list)
            {
                this.collection.Add(new Model_Artefact(item));
            }
        }
    }
}
