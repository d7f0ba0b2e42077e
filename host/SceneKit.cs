using UnityEngine;

namespace MiroLor.Blitz.Host
{
    /// <summary>
    /// Builders for the plain objects the scenes are made of. The art is missing: sprites name
    /// their frame and draw nothing.
    /// </summary>
    public static class Kit
    {
        /// <summary>
        /// A new object under parent, or a scene root when parent is null.
        /// </summary>
        public static GameObject Node(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            if (parent)
            {
                go.transform.SetParent(parent.transform, false);
            }
            return go;
        }

        public static T Add<T>(GameObject parent, string name) where T : Component
        {
            return Node(parent, name).AddComponent<T>();
        }

        public static UILabel Label(GameObject parent, string name, string text = "")
        {
            UILabel label = Add<UILabel>(parent, name);
            label.text = text;
            return label;
        }

        public static UISprite Sprite(GameObject parent, string name, string spriteName = "")
        {
            UISprite sprite = Add<UISprite>(parent, name);
            sprite.spriteName = spriteName;
            return sprite;
        }

        /// <summary>
        /// A button with its background sprite and a child label "Label".
        /// </summary>
        public static UIButton Button(GameObject parent, string name)
        {
            UIButton button = Add<UIButton>(parent, name);
            button.gameObject.AddComponent<UISprite>();
            Label(button.gameObject, "Label", name);
            return button;
        }

        public static UISlider Slider(GameObject parent, string name)
        {
            return Add<UISlider>(parent, name);
        }

        /// <summary>
        /// A stopped tween that keeps the object where it stands: it plays only when the game asks.
        /// </summary>
        public static TweenPosition Tween(GameObject go)
        {
            TweenPosition tween = go.AddComponent<TweenPosition>();
            tween.from = go.transform.localPosition;
            tween.to = go.transform.localPosition;
            return tween;
        }

        public static UIPanel Panel(GameObject parent, string name)
        {
            UIPanel panel = Add<UIPanel>(parent, name);
            Tween(panel.gameObject);
            return panel;
        }

        /// <summary>
        /// A layout view with its main panel "Main" and, with help, its help panel "Help".
        /// </summary>
        public static T Layout<T>(GameObject parent, string name, bool help = false) where T : View_Layout
        {
            T view = Add<T>(parent, name);
            view.panelMain = Panel(view.gameObject, "Main");
            if (help)
            {
                view.panelHelp = Panel(view.gameObject, "Help");
            }
            return view;
        }

        /// <summary>
        /// The root of a prefab asset: NGUITools.AddChild and Instantiate make live copies of it.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            return Engine.CreatePrefab(name);
        }
    }
}
