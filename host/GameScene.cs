// Builds the battle scene's objects as the scene file holds them: the context view, the level with
// its layers, sound channels, weather and input, the controls, the overlay, the tutorial and the
// briefing, victory and defeat screens. The art is a blank placeholder.
using UnityEngine;
using MiroLor.Blitz.Game;

namespace MiroLor.Blitz.Host
{
	/// <summary>
	/// Host.Start registers Build as the builder of the Game scene. Every other method here is a
	/// helper that Build reaches.
	/// </summary>
	public static class GameScene
	{
		/// <summary>
		/// Each builder adds its view under the Game root, so the root's children stand in call
		/// order, from Level to Defeat. Show lists them in that order.
		/// </summary>
		public static void Build()
		{
			// With a null parent, Kit.Node leaves the object as a scene root. Host's show and map
			// commands walk the scene roots through Engine.roots.
			GameObject root = Kit.Node(null, "Game");
			root.AddComponent<ContextView_Game>();

			BuildLevel(root);
			BuildControls(root);
			BuildLevelUI(root);
			BuildTutorial(root);
			BuildBriefing(root);
			BuildVictory(root);
			BuildDefeat(root);
		}

		/// <summary>
		/// The map layers and the input catcher sit on the level's main panel, so they show and
		/// take input only during Gameplay; the sound channels and the weather sit beside it. The
		/// music clips are blank placeholders.
		/// </summary>
		private static void BuildLevel(GameObject root)
		{
			// Kit.Layout gives the view a Main panel with a stopped tween and, with help left
			// false, no Help panel.
			ViewLayout_Level level = Kit.Layout<ViewLayout_Level>(root, "Level");
			level.gameObject.AddComponent<AudioSource>();
			level.musicMap1 = new AudioClip { name = "FBBZMusic_Map1" };
			level.musicMap2 = new AudioClip { name = "FBBZMusic_Map2" };
			level.musicMap3 = new AudioClip { name = "FBBZMusic_Map3" };
			level.musicVictory = new AudioClip { name = "FBBZMusic_Victory" };
			level.musicDefeat = new AudioClip { name = "FBBZMusic_Defeat" };
			GameObject main = level.panelMain.gameObject;

			// Ground, Route, Objects0, Objects1 and Input are added to Main in that order, so the
			// input catcher is Main's last child.
			Layer<View_GameLayerGround>(main, "Ground");
			Layer<View_GameLayerRoute>(main, "Route");

			// Objects of layer 0 are drawn under those of layer 1.
			UIAtlas atlas = Kit.Prefab("FBBZAtlas_Objects").AddComponent<UIAtlas>();
			// n takes 0 and 1, naming the layers Objects0 and Objects1. Both layers get the same
			// atlas object.
			for (int n = 0; n < 2; n++)
			{
				View_GameLayerObjects objects = Layer<View_GameLayerObjects>(main, "Objects" + n);
				objects.atlasObjects = atlas;
				objects.layer = n;
			}

			// Host's map command finds this object through rootInput and sends it the press,
			// click, double-click and drag messages.
			level.rootInput = Kit.Add<UIEventListener>(main, "Input").gameObject;

			GameObject rootSFX = Kit.Node(level.gameObject, "RootSFX");
			// One AudioSource per channel value from FarLeft up to, but not including, Count, each
			// named after its value, such as SFX_FarLeft.
			for (ViewLayout_Level.ChannelsSet c = ViewLayout_Level.ChannelsSet.FarLeft; c < ViewLayout_Level.ChannelsSet.Count; c++)
			{
				Kit.Add<AudioSource>(rootSFX, "SFX_" + c);
			}

			GameObject weather = Kit.Node(level.gameObject, "Weather");
			// Three kinds at three strengths give nine weather objects, each a particle system
			// with its own weather view.
			level.fxWeather_RainEasy = Weather(weather, "RainEasy");
			level.fxWeather_RainMiddle = Weather(weather, "RainMiddle");
			level.fxWeather_RainHeavy = Weather(weather, "RainHeavy");
			level.fxWeather_SnowfallEasy = Weather(weather, "SnowfallEasy");
			level.fxWeather_SnowfallMiddle = Weather(weather, "SnowfallMiddle");
			level.fxWeather_SnowfallHeavy = Weather(weather, "SnowfallHeavy");
			level.fxWeather_WindGustEasy = Weather(weather, "WindGustEasy");
			level.fxWeather_WindGustMiddle = Weather(weather, "WindGustMiddle");
			level.fxWeather_WindGustHeavy = Weather(weather, "WindGustHeavy");
		}

		/// <summary>
		/// Each map layer is a MeshFilter holding a new empty Mesh, which show reports as
		/// vertices=0 until the layer fills it. The mesh is assigned before the view component is
		/// added.
		/// </summary>
		private static T Layer<T>(GameObject parent, string name) where T : View_Layout
		{
			MeshFilter filter = Kit.Add<MeshFilter>(parent, name);
			filter.mesh = new Mesh();
			return filter.gameObject.AddComponent<T>();
		}

		private static View_GameLayerWeather Weather(GameObject parent, string name)
		{
			ParticleSystem fx = Kit.Add<ParticleSystem>(parent, name);
			View_GameLayerWeather view = fx.gameObject.AddComponent<View_GameLayerWeather>();
			// The view's fx is the particle system on its own object.
			view.fx = fx;
			return view;
		}

		/// <summary>
		/// One boost per skill below Count, in the skills' order, as the controls mediator indexes
		/// them. The boosts and options grids slide with their tweens; the blocker starts hidden.
		/// </summary>
		private static void BuildControls(GameObject root)
		{
			ViewLayout_Controls controls = Kit.Layout<ViewLayout_Controls>(root, "Controls");
			GameObject main = controls.panelMain.gameObject;

			controls.lineRed = Kit.Sprite(main, "Line_Red");
			controls.lineBlue = Kit.Sprite(main, "Line_Blue");
			controls.lineGreen = Kit.Sprite(main, "Line_Green");
			controls.lineYellow = Kit.Sprite(main, "Line_Yellow");
			controls.labelTimer = Kit.Label(main, "Timer");
			controls.labelStars = Kit.Label(main, "Stars");

			GameObject blocker = Kit.Node(main, "Blocker");
			blocker.AddComponent<UIEventListener>();
			// The tween is added while the blocker is still active, so its from and to both hold
			// the blocker's current local position.
			controls.tweenBlocker = Kit.Tween(blocker);
			blocker.SetActive(false);

			controls.buttonBoosts = Kit.Button(main, "Button_Boosts");
			controls.gridBoosts = Kit.Add<UIGrid>(main, "Boosts");
			Kit.Tween(controls.gridBoosts.gameObject);
			for (Model_Player.Skills skill = Model_Player.Skills.ArmyArmor; skill < Model_Player.Skills.Count; skill++)
			{
				// Each boost is named after its skill, as ArmyArmor. It gets an Icon sprite and a
				// Button_Use button whose Label child reads Button_Use.
				Item_Boost boost = Kit.Add<Item_Boost>(controls.gridBoosts.gameObject, skill.ToString());
				boost.skill = skill;
				Kit.Sprite(boost.gameObject, "Icon");
				Kit.Button(boost.gameObject, "Button_Use");
			}

			controls.buttonOptions = Kit.Button(main, "Button_Options");
			controls.gridOptions = Kit.Add<UIGrid>(main, "Options");
			Kit.Tween(controls.gridOptions.gameObject);
			// The three option buttons are children of the options grid, so they move with that
			// grid's tween.
			controls.buttonExit = Kit.Button(controls.gridOptions.gameObject, "Button_Exit");
			controls.buttonReplay = Kit.Button(controls.gridOptions.gameObject, "Button_Replay");
			controls.buttonHelp = Kit.Button(controls.gridOptions.gameObject, "Button_Help");
		}

		/// <summary>
		/// The item prefab is an asset: its labels are wired to its Item_Building, and each clone
		/// gets its own.
		/// </summary>
		private static void BuildLevelUI(GameObject root)
		{
			ViewLayout_LevelUI levelUI = Kit.Layout<ViewLayout_LevelUI>(root, "LevelUI");
			GameObject main = levelUI.panelMain.gameObject;

			levelUI.root = Kit.Add<UIWidget>(main, "Root");
			levelUI.fxBuildingSelect = Kit.Add<ParticleSystem>(main, "FX_BuildingSelect");
			levelUI.fxBuildingRadius = Kit.Add<ParticleSystem>(main, "FX_BuildingRadius");

			GameObject prefab = Kit.Prefab("Item_Building");
			// Host's show reads Item_Building to print a building's position, colour and
			// selection. A copy whose building is still null prints none of these.
			Item_Building item = prefab.AddComponent<Item_Building>();
			item.labelPopulation = Kit.Label(prefab, "Population");
			item.labelLevel = Kit.Label(prefab, "Level");
			levelUI.itemPrefab = prefab;
		}

		private static void BuildTutorial(GameObject root)
		{
			ViewLayout_Tutorial tutorial = Kit.Layout<ViewLayout_Tutorial>(root, "Tutorial");
			// The Animator sits on the tutorial view's own object, outside Main.
			tutorial.gameObject.AddComponent<Animator>();
			GameObject main = tutorial.panelMain.gameObject;

			// Kit.Label starts every label with empty text, so show prints it as "" until the view
			// fills it.
			tutorial.text = Kit.Label(main, "Text");
			tutorial.blocker = Kit.Add<UIEventListener>(main, "Blocker").gameObject;
		}

		private static void BuildBriefing(GameObject root)
		{
			ViewLayout_Briefing briefing = Kit.Layout<ViewLayout_Briefing>(root, "Briefing");
			GameObject main = briefing.panelMain.gameObject;

			briefing.iconHero = Kit.Sprite(main, "Hero");
			briefing.labelReward = Kit.Label(main, "Reward");
			briefing.buttonBack = Kit.Button(main, "Button_Back");
			briefing.buttonPlay = Kit.Button(main, "Button_Play");
		}

		private static void BuildVictory(GameObject root)
		{
			// Victory and Defeat build the same child names under Main, and Button_Replay also
			// sits in the controls' options grid. A click on one of these buttons needs a path
			// that names its screen.
			ViewLayout_Victory victory = Kit.Layout<ViewLayout_Victory>(root, "Victory");
			GameObject main = victory.panelMain.gameObject;

			victory.iconHero = Kit.Sprite(main, "Hero");
			victory.labelTime = Kit.Label(main, "Time");
			victory.labelKills = Kit.Label(main, "Kills");
			victory.labelGrabs = Kit.Label(main, "Grabs");
			victory.labelReward = Kit.Label(main, "Reward");
			// The particle system and the sound source are children of Main, like the labels and
			// buttons, so they go active and inactive with the panel.
			victory.fxVictory = Kit.Add<ParticleSystem>(main, "FX_Victory");
			victory.sfxShow = Kit.Add<AudioSource>(main, "SFX_Show");
			victory.buttonReplay = Kit.Button(main, "Button_Replay");
			victory.buttonNext = Kit.Button(main, "Button_Next");
		}

		private static void BuildDefeat(GameObject root)
		{
			// Only the view type and FX_Defeat differ from BuildVictory. A field added to one
			// screen's view needs wiring in both builders.
			ViewLayout_Defeat defeat = Kit.Layout<ViewLayout_Defeat>(root, "Defeat");
			GameObject main = defeat.panelMain.gameObject;

			defeat.iconHero = Kit.Sprite(main, "Hero");
			defeat.labelTime = Kit.Label(main, "Time");
			defeat.labelKills = Kit.Label(main, "Kills");
			defeat.labelGrabs = Kit.Label(main, "Grabs");
			defeat.labelReward = Kit.Label(main, "Reward");
			defeat.fxDefeat = Kit.Add<ParticleSystem>(main, "FX_Defeat");
			defeat.sfxShow = Kit.Add<AudioSource>(main, "SFX_Show");
			defeat.buttonReplay = Kit.Button(main, "Button_Replay");
			defeat.buttonNext = Kit.Button(main, "Button_Next");
		}
	}
}
