using System.Collections.Generic;
using UnityEngine;

namespace MiroLor.Blitz
{
    /// <summary>
    /// The missions of Missions.json in file order. currentMissionNum is kept in PlayerPrefs, so the
    /// menu and the battle scene read the same current mission.
    /// </summary>
    public class Host_Missions
    {
        public enum Prefs
        {
            CurrentMissionNum,
        }

        public List<Model_Mission> collection = new List<Model_Mission>();

        public PrefsFieldInt currentMissionNum = new PrefsFieldInt(Host_Missions.Prefs.CurrentMissionNum.ToPrefsKey(), 1);

        public Host_Missions()
        {
            JSONObject jo = new JSONObject(Resources.Load<TextAsset>("Missions").text);

            foreach (JSONObject item in jo.list)
            {
                this.collection.Add(new Model_Mission(item));
            }
        }

        public Model_Mission currentMission
        {
            get { return this.collection.Find(mission => mission.num == this.currentMissionNum.value); }
        }
    }
}
