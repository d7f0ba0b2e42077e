/*
 * Loads the Tutorials text asset into a private list with one Model_Tutorial per parsed JSON item,
 * then looks tutorials up by name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiroLor.Blitz
{
    public class Host_Tutorials
    {
        private List<Model_Tutorial> _collection = new List<Model_Tutorial>();

        public Host_Tutorials()
        {
            JSONObject jo = new JSONObject(Resources.Load<TextAsset>("Tutorials").text);

            foreach (JSONObject item in jo.list)
            {
                this._collection.Add(new Model_Tutorial(item));
            }
        }

        /// <summary>
        /// Null when no tutorial has that name.
        /// </summary>
        public Model_Tutorial GetTutorial(string name)
        {
            // With duplicate names, Find returns only the first in file order.
            return this._collection.Find(tutorial => tutorial.name == name);
        }
    }
}
