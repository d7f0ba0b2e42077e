/*
 * Describes one tutorial step read from JSON, with its name and frame name, and tracks its
 * completion in a PrefsFieldInt. The constructor parses first because the completion key ends in
 * the parsed name. animationName and name return the same value, and the text is looked up under
 * Text_ plus the name.
 */
using strange.extensions.signal.impl;

namespace MiroLor.Blitz
{
    public class Model_Tutorial
    {
        public enum Prefs
        {
            Complete,
        }

        private string _name;
        private string _frameName;

        public PrefsFieldInt complete;

        public Model_Tutorial(JSONObject jo)
        {
            this.FromJSON(jo);

            this.complete = new PrefsFieldInt(Model_Tutorial.Prefs.Complete.ToPrefsKey() + "." + this._name, 0);
        }

        public void FromJSON(JSONObject jo)
        {
            this._name = jo["Name"].str;
            this._frameName = jo["Frame"].str;
        }

        public JSONObject ToJSON()
        {
            JSONObject jo = new JSONObject(JSONObject.Type.OBJECT);

            jo.Bake();

            return jo;
        }

        public string name { get { return this._name; } }
        public string frameName { get { return this._frameName; } }
        public string animationName { get { return this._name; } }
        public string keyText { get { return "Text_" + this._name; } }
        public string stringText { get { return Localization.Get(this.keyText); } }
    }
}
