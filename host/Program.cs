using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using MiroLor.Blitz.Game;

namespace MiroLor.Blitz.Host
{
    /// <summary>
    /// Does the engine's part: registers the two scenes, loads the menu, then runs typed commands,
    /// one a line, and answers what a player would see.
    /// </summary>
    public static class Host
    {
        public const float FrameTime = 1f / 30f;

        public static void Start(string prefsFile)
        {
            PlayerPrefs.Open(prefsFile);

            Engine.RegisterScene("Menu-" + Model_App.skin, MenuScene.Build);
            Engine.RegisterScene("Game-" + Model_App.skin, GameScene.Build);
            Engine.LoadScene("Menu-" + Model_App.skin);

            // A third of a second, so the first screen has finished showing.
            Frames(10);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Step(FrameTime);
            }
        }

        public static string Run(string line)
        {
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return string.Empty;

            string scene = Engine.currentScene;
            string answer = Execute(words);
            if (Engine.currentScene != scene)
            {
                answer += "scene " + Engine.currentScene + "\n";
            }
            return answer;
        }

        private static string Execute(string[] words)
        {
            switch (words[0])
            {
                case "frames":
                    Frames(int.Parse(words[1]));
                    return string.Empty;

                case "key":
                    Engine.PressKey(ParseKey(words[1]));
                    Frames(1);
                    return string.Empty;

                case "click":
                    return Click(words[1]);

                case "slide":
                    return Slide(words[1], Number(words[2]));

                case "center":
                    return Center(words[1]);

                case "map":
                    return Map(words);

                case "focus":
                    Engine.SendApplicationFocus(words[1] == "on");
                    return string.Empty;

                case "pause":
                    Engine.SendApplicationPause(words[1] == "on");
                    return string.Empty;

                case "show":
                    return Show(words.Length > 1 ? words[1] : null);

                case "quit":
                    PlayerPrefs.Save();
                    return string.Empty;
            }
            return "unknown command " + words[0] + "\n";
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static KeyCode ParseKey(string name)
        {
            if (name.Length == 1 && char.IsDigit(name[0])) name = "Alpha" + name;
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        private static string Missing(string path)
        {
            return "no active object " + path + "\n";
        }

        /// <summary>
        /// NGUI sends a click as the "OnClick" message; a disabled button ignores it.
        /// </summary>
        private static string Click(string path)
        {
            GameObject go = GameObject.Find(path);
            if (!go) return Missing(path);

            UIButton button = go.GetComponent<UIButton>();
            if (button && !button.isEnabled) return path + " is disabled\n";

            Touch(-1, go.transform.position);
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            return string.Empty;
        }

        /// <summary>
        /// Sets the bar as a drag would and finishes the drag.
        /// </summary>
        private static string Slide(string path, float value)
        {
            GameObject go = GameObject.Find(path);
            UIProgressBar bar = go ? go.GetComponent<UIProgressBar>() : null;
            if (!bar) return Missing(path);

            bar.value = value;
            if (bar.onDragFinished != null) bar.onDragFinished();
            return string.Empty;
        }

        /// <summary>
        /// Swipes the item's grid until that item is centred.
        /// </summary>
        private static string Center(string path)
        {
            GameObject go = GameObject.Find(path);
            UICenterOnChild center = go && go.transform.parent ? go.transform.parent.GetComponent<UICenterOnChild>() : null;
            if (!center) return Missing(path);

            center.CenterOn(go.transform);
            return string.Empty;
        }

        /// <summary>
        /// Gives the level's input object the messages NGUI sends for a mouse at map points:
        /// map click X Y, map double X Y, map drag X1 Y1 X2 Y2 ...; "right" last for the right button.
        /// </summary>
        private static string Map(string[] words)
        {
            ViewLayout_Level level = null;
            foreach (GameObject root in Engine.roots)
            {
                level = level ? level : root.GetComponentInChildren<ViewLayout_Level>(true);
            }
            if (!level) return "no battle map\n";

            GameObject input = level.rootInput;
            int touch = words[words.Length - 1] == "right" ? -2 : -1;
            int count = (words.Length - 2 - (touch == -2 ? 1 : 0)) / 2;
            Vector2[] points = new Vector2[count];
            for (int i = 0; i < count; i++)
            {
                points[i] = new Vector2(Number(words[2 + i * 2]), Number(words[3 + i * 2]));
            }

            switch (words[1])
            {
                case "click":
                    Press(input, touch, points[0]);
                    break;

                case "double":
                    Press(input, touch, points[0]);
                    Press(input, touch, points[0]);
                    input.SendMessage("OnDoubleClick", SendMessageOptions.DontRequireReceiver);
                    break;

                case "drag":
                    Touch(touch, points[0]);
                    input.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                    input.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
                    // As NGUI does, the first OnDrag comes still at the press point.
                    for (int i = 0; i < count; i++)
                    {
                        Touch(touch, points[i]);
                        input.SendMessage("OnDrag", i > 0 ? points[i] - points[i - 1] : Vector2.zero, SendMessageOptions.DontRequireReceiver);
                    }
                    input.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
                    input.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                    break;

                default:
                    return "unknown map action " + words[1] + "\n";
            }
            return string.Empty;
        }

        /// <summary>
        /// A click: press, release and click at one point.
        /// </summary>
        private static void Press(GameObject input, int touch, Vector2 point)
        {
            Touch(touch, point);
            input.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            input.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            input.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        private static void Touch(int touch, Vector2 point)
        {
            UICamera.currentTouchID = touch;
            UICamera.currentCamera = Camera.main;
            UICamera.currentTouch = new UICamera.MouseOrTouch { pos = point };
        }

        /// <summary>
        /// Each active object under the path (every scene root without one), indented by depth,
        /// with its label text, sprite name, bar value, button state and mesh vertex count.
        /// </summary>
        private static string Show(string path)
        {
            StringBuilder text = new StringBuilder();
            if (path == null)
            {
                foreach (GameObject root in Engine.roots)
                {
                    Show(root, 0, text);
                }
            }
            else
            {
                GameObject go = GameObject.Find(path);
                if (!go) return Missing(path);
                Show(go, 0, text);
            }
            return text.ToString();
        }

        private static void Show(GameObject go, int depth, StringBuilder text)
        {
            if (!go.activeInHierarchy) return;

            text.Append(' ', depth * 2).Append(go.name);

            UILabel label = go.GetComponent<UILabel>();
            if (label) text.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');

            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) text.Append(" sprite=").Append(sprite.spriteName);

            UIProgressBar bar = go.GetComponent<UIProgressBar>();
            if (bar) text.Append(" value=").Append(bar.value.ToString("0.00", CultureInfo.InvariantCulture));

            UIButton button = go.GetComponent<UIButton>();
            if (button) text.Append(button.isEnabled ? " enabled" : " disabled");

            // A player sees where each building stands, whose colour it wears and its selection.
            Item_Building item = go.GetComponent<Item_Building>();
            if (item && item.building != null)
            {
                text.Append(" at ").Append(item.building.position.x.ToString("0", CultureInfo.InvariantCulture))
                    .Append(' ').Append(item.building.position.y.ToString("0", CultureInfo.InvariantCulture))
                    .Append(' ').Append(LevelVO_Player.ColorNames[item.building.playerID])
                    .Append(item.building.Selected ? " selected" : string.Empty);
            }

            MeshFilter filter = go.GetComponent<MeshFilter>();
            if (filter && filter.mesh != null) text.Append(" vertices=").Append(filter.mesh.vertexCount);

            text.Append('\n');

            for (int i = 0; i < go.transform.childCount; i++)
            {
                Show(go.transform.GetChild(i).gameObject, depth + 1, text);
            }
        }

        /// <summary>
        /// dotnet run --project host [-- --prefs FILE]: PlayerPrefs live in FILE (blitz.prefs by
        /// default), so progress lasts from one run to the next.
        /// </summary>
        public static void Main(string[] args)
        {
            string prefsFile = "blitz.prefs";
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--prefs") prefsFile = args[i + 1];
            }

            Start(prefsFile);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.Write(Run(line));
                if (line.Trim() == "quit") return;
            }
            PlayerPrefs.Save();
        }
    }
}
