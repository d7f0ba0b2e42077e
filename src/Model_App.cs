using strange.extensions.signal.impl;

namespace MiroLor.Blitz
{
    public class Model_App
    {
        /// <summary>
        /// Names the scenes: "Menu-" + skin and "Game-" + skin.
        /// </summary>
        public static string skin = "Winter";

        public Signal<bool> applicationFocus = new Signal<bool>();
        public Signal<bool> applicationPause = new Signal<bool>();
    }
}
