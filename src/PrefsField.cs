using UnityEngine;
using strange.extensions.signal.impl;

namespace MiroLor.Blitz
{
    /// <summary>
    /// A value kept in PlayerPrefs under its key. Every read goes to PlayerPrefs, so while the key is
    /// absent (never written, deleted, or after clearing prefs) the default is read.
    /// </summary>
    public abstract class PrefsField<T>
    {
        protected string _key;
        protected T _default;

        /// <summary>
        /// Dispatched with the new value on each write, even when it equals the old one.
        /// </summary>
        public Signal<T> signal = new Signal<T>();

        protected PrefsField(string key, T defaultValue)
        {
            this._key = key;
            this._default = defaultValue;
        }

        public T value
        {
            get { return this.Read(); }
            set
            {
                this.Write(value);
                this.signal.Dispatch(value);
            }
        }

        public void Del()
        {
            PlayerPrefs.DeleteKey(this._key);
        }

        protected abstract T Read();
        protected abstract void Write(T value);
    }

    public class PrefsFieldInt : PrefsField<int>
    {
        public PrefsFieldInt(string key, int defaultValue) : base(key, defaultValue) {}

        protected override int Read() { return PlayerPrefs.GetInt(this._key, this._default); }
        protected override void Write(int value) { PlayerPrefs.SetInt(this._key, value); }
    }

    public class PrefsFieldFloat : PrefsField<float>
    {
        public PrefsFieldFloat(string key, float defaultValue) : base(key, defaultValue) {}

        protected override float Read() { return PlayerPrefs.GetFloat(this._key, this._default); }
        protected override void Write(float value) { PlayerPrefs.SetFloat(this._key, value); }
    }
}
