// Builds the menu scene's objects as the scene file holds them: the context view, the background,
// the top bar with the hero picker, every screen with the widgets its code reads, the item prefabs
// and the dialog box. The art is a blank placeholder.
using UnityEngine;
using MiroLor.Blitz.Menu;

namespace MiroLor.Blitz.Host
{
	public static class MenuScene
	{
		public static void Build()
		{
			GameObject root = Kit.Node(null, "Menu");
			root.AddComponent<ContextView_Menu>();

			BuildBackground(root);
			BuildControls(root);
			BuildMissions(root);
			BuildOptions(root);
			BuildSkills(root);
			BuildArtefacts(root);
			BuildAwards(root);
			BuildProducts(root);
			BuildSlots(root);
			BuildDialogBox(root);
		}

		/// <summary>
		/// The view takes the AudioSource of its own object as the menu theme.
		/// </summary>
		private static void BuildBackground(GameObject root)
		{
			ViewLayout_Background view = Kit.Add<ViewLayout_Background>(root, "Background");
			view.gameObject.AddComponent<AudioSource>().loop = true;
			view.mfBackground = view.gameObject.AddComponent<MeshFilter>();
		}

		/// <summary>
		/// The top bar is always shown, so its widgets sit on the view itself.
		/// </summary>
		private static void BuildControls(GameObject root)
		{
			ViewLayout_Controls view = Kit.Add<ViewLayout_Controls>(root, "Controls");
			GameObject go = view.gameObject;

			view.itemCashCoins = Currency(go, "Coins");
			view.itemCashStars = Currency(go, "Stars");
			view.itemCashCrystals = Currency(go, "Crystals");

			view.buttonArtefacts = Kit.Button(go, "ButtonArtefacts");
			view.buttonAwards = Kit.Button(go, "ButtonAwards");
			view.buttonHelp = Kit.Button(go, "ButtonHelp");
			view.buttonMissions = Kit.Button(go, "ButtonMissions");
			view.buttonOptions = Kit.Button(go, "ButtonOptions");
			view.buttonSkills = Kit.Button(go, "ButtonSkills");
			view.buttonArcher = Kit.Button(go, "ButtonArcher");
			view.buttonDruid = Kit.Button(go, "ButtonDruid");
			view.buttonWarrior = Kit.Button(go, "ButtonWarrior");
			view.buttonWizard = Kit.Button(go, "ButtonWizard");

			// The hero cards swap while the group's tween hides and shows it.
			view.goGroupHeroes = Kit.Node(go, "Heroes");
			Kit.Tween(view.goGroupHeroes);
			view.heroArcher = Hero(view.goGroupHeroes, "Archer");
			view.heroDruid = Hero(view.goGroupHeroes, "Druid");
			view.heroWarrior = Hero(view.goGroupHeroes, "Warrior");
			view.heroWizard = Hero(view.goGroupHeroes, "Wizard");
			view.inputField = Kit.Add<UIEventListener>(go, "Input").gameObject;

			view.labelHeroLevel = Kit.Label(go, "LabelHeroLevel");
			view.labelHeroXP = Kit.Label(go, "LabelHeroXP");
			view.labelHeroEnergy = Kit.Label(go, "LabelHeroEnergy");
			view.sliderXP = Kit.Slider(go, "SliderXP");
			view.sliderEnergy = Kit.Slider(go, "SliderEnergy");
		}

		/// <summary>
		/// The counter finds its "Icon" and "Cash" children again in its Awake, but the mediator
		/// sets the cash before that Awake runs, so the fields are wired here too.
		/// </summary>
		private static Item_Currency Currency(GameObject parent, string name)
		{
			Item_Currency item = Kit.Add<Item_Currency>(parent, name);
			item.spriteIcon = Kit.Sprite(item.gameObject, "Icon", "FBBZUI_Icon_" + name);
			item.labelCash = Kit.Label(item.gameObject, "Cash");
			return item;
		}

		private static Item_Hero Hero(GameObject parent, string name)
		{
			Item_Hero item = Kit.Add<Item_Hero>(parent, name);
			item.labelHeader = Kit.Label(item.gameObject, "Header");
			item.spriteIcon = Kit.Sprite(item.gameObject, "Icon");
			return item;
		}

		private static void BuildMissions(GameObject root)
		{
			ViewLayout_Missions view = Kit.Layout<ViewLayout_Missions>(root, "Missions", true);
			view.grid = Carousel(view.panelMain.gameObject, out view.scrollView);
			view.labelHelp = Kit.Label(view.panelHelp.gameObject, "Label");

			GameObject prefab = Kit.Prefab("ItemMission");
			Item_Mission item = prefab.AddComponent<Item_Mission>();
			item.labelHeader = Kit.Label(prefab, "Header");
			item.labelReward = Kit.Label(prefab, "Reward");
			item.spriteDifficultyIcon = Kit.Sprite(prefab, "Difficulty");
			item.spriteArtefactIcon = Kit.Sprite(prefab, "Artefact");
			item.buttonPlay = Kit.Button(prefab, "ButtonPlay");
			view.itemPrefab = prefab;
		}

		/// <summary>
		/// The credits scroll inside the help panel.
		/// </summary>
		private static void BuildOptions(GameObject root)
		{
			ViewLayout_Options view = Kit.Layout<ViewLayout_Options>(root, "Options", true);
			GameObject main = view.panelMain.gameObject;

			view.buttonClearPrefs = Kit.Button(main, "ButtonClearPrefs");
			view.buttonCredits = Kit.Button(main, "ButtonCredits");
			view.buttonFB = Kit.Button(main, "ButtonFB");
			view.buttonGC = Kit.Button(main, "ButtonGC");
			view.buttonTW = Kit.Button(main, "ButtonTW");
			view.buttonVK = Kit.Button(main, "ButtonVK");
			view.sliderSound = Kit.Slider(main, "SliderSound");
			view.sliderMusic = Kit.Slider(main, "SliderMusic");

			view.svCredits = Kit.Add<UIPanel>(view.panelHelp.gameObject, "Credits").gameObject.AddComponent<UIScrollView>();
			Kit.Label(view.svCredits.gameObject, "Label");
		}

		/// <summary>
		/// Six skill rows in Model_Player.Skills order.
		/// </summary>
		private static void BuildSkills(GameObject root)
		{
			ViewLayout_PlayerSkills view = Kit.Layout<ViewLayout_PlayerSkills>(root, "Skills", true);
			view.gridPlayerSkillPoints = Kit.Add<UIGrid>(view.panelMain.gameObject, "Grid");
			SkillRows(view.gridPlayerSkillPoints.gameObject, true);
		}

		/// <summary>
		/// Item_Skill finds its children by name; the buttons are left out where nobody clicks them.
		/// </summary>
		private static void SkillRows(GameObject grid, bool buttons)
		{
			for (Model_Player.Skills skill = Model_Player.Skills.ArmyArmor; skill < Model_Player.Skills.Count; skill++)
			{
				Item_Skill item = Kit.Add<Item_Skill>(grid, skill.ToString());
				item.skill = skill;
				Kit.Sprite(item.gameObject, "Icon");
				Kit.Sprite(item.gameObject, "Boost");
				Kit.Label(item.gameObject, "Points");
				if (buttons)
				{
					Kit.Button(item.gameObject, "Button_Up");
					Kit.Button(item.gameObject, "Button_Down");
				}
			}
		}

		private static void BuildArtefacts(GameObject root)
		{
			ViewLayout_Artefacts view = Kit.Layout<ViewLayout_Artefacts>(root, "Artefacts", true);
			view.grid = Carousel(view.panelMain.gameObject, out _);

			GameObject prefab = Kit.Prefab("ItemArtefact");
			Item_Artefact item = prefab.AddComponent<Item_Artefact>();
			item.labelHeader = Kit.Label(prefab, "Header");
			item.labelDescription = Kit.Label(prefab, "Description");
			item.gridSkills = Kit.Add<UIGrid>(prefab, "Skills");
			SkillRows(item.gridSkills.gameObject, false);
			item.iconArtefactPiece1 = Piece(prefab, "Piece1");
			item.iconArtefactPiece2 = Piece(prefab, "Piece2");
			item.iconArtefactPiece3 = Piece(prefab, "Piece3");
			item.iconArtefactPiece4 = Piece(prefab, "Piece4");
			item.buttonCostCoins = Kit.Button(prefab, "ButtonCostCoins");
			item.buttonCostStars = Kit.Button(prefab, "ButtonCostStars");
			view.itemPrefab = prefab;
		}

		/// <summary>
		/// A piece icon with the "Lock" sprite the item hides once the piece is bought.
		/// </summary>
		private static UISprite Piece(GameObject parent, string name)
		{
			UISprite piece = Kit.Sprite(parent, name);
			Kit.Sprite(piece.gameObject, "Lock", "FBBZUI_Icon_Lock");
			return piece;
		}

		private static void BuildAwards(GameObject root)
		{
			ViewLayout_Awards view = Kit.Layout<ViewLayout_Awards>(root, "Awards", true);
			view.grid = Carousel(view.panelMain.gameObject, out _);

			GameObject prefab = Kit.Prefab("ItemAward");
			Item_Award item = prefab.AddComponent<Item_Award>();
			item.iconAward = Kit.Sprite(prefab, "Icon");
			item.iconDifficulty = Kit.Sprite(prefab, "Difficulty");
			item.iconLevel1 = Kit.Sprite(prefab, "Level1");
			item.iconLevel2 = Kit.Sprite(prefab, "Level2");
			item.iconLevel3 = Kit.Sprite(prefab, "Level3");
			item.iconLevel4 = Kit.Sprite(prefab, "Level4");
			item.iconLevel5 = Kit.Sprite(prefab, "Level5");
			item.labelHeader = Kit.Label(prefab, "Header");
			item.labelReward = Kit.Label(prefab, "Reward");
			item.labelDescription = Kit.Label(prefab, "Description");
			item.sliderLevelProgress = Kit.Slider(prefab, "Progress");
			view.itemPrefab = prefab;
		}

		private static void BuildProducts(GameObject root)
		{
			ViewLayout_Products view = Kit.Layout<ViewLayout_Products>(root, "Products", true);
			view.grid = Carousel(view.panelMain.gameObject, out _);

			GameObject prefab = Kit.Prefab("ItemProduct");
			Item_Product item = prefab.AddComponent<Item_Product>();
			item.labelHeader = Kit.Label(prefab, "Header");
			item.labelDescription = Kit.Label(prefab, "Description");
			item.spriteIcon = Kit.Sprite(prefab, "Icon");
			view.itemPrefab = prefab;
		}

		/// <summary>
		/// The reels stop left to right, half a second apart, as the payline check expects.
		/// </summary>
		private static void BuildSlots(GameObject root)
		{
			GameObject prefab = Kit.Prefab("SFBZUI_ItemSlot");
			prefab.AddComponent<UISprite>();
			Engine.RegisterPrefab("Prefabs/UI/SFBZUI_ItemSlot", prefab);

			ViewLayout_Slots view = Kit.Layout<ViewLayout_Slots>(root, "Slots");
			Kit.Node(view.panelMain.gameObject, "List_Slots");
			view.buttonDragPlay = Kit.Slider(view.panelMain.gameObject, "ButtonDragPlay");
			view.delayToStopPerColumn = new float[] { 0f, 0.5f, 1f };
		}

		/// <summary>
		/// Nothing opens the dialog at start, so its panel starts hidden.
		/// </summary>
		private static void BuildDialogBox(GameObject root)
		{
			ViewLayout_DialogBox view = Kit.Layout<ViewLayout_DialogBox>(root, "DialogBox");
			GameObject main = view.panelMain.gameObject;
			Kit.Label(main, "Text");
			view.buttonOK = Kit.Button(main, "ButtonOK");
			view.buttonYES = Kit.Button(main, "ButtonYES");
			view.buttonNO = Kit.Button(main, "ButtonNO");
			main.SetActive(false);
		}

		/// <summary>
		/// A scroll view holding a grid whose centred child is reported.
		/// </summary>
		private static UIGrid Carousel(GameObject parent, out UIScrollView scrollView)
		{
			scrollView = Kit.Add<UIPanel>(parent, "ScrollView").gameObject.AddComponent<UIScrollView>();
			UIGrid grid = Kit.Add<UIGrid>(scrollView.gameObject, "Grid");
			grid.gameObject.AddComponent<UICenterOnChild>();
			return grid;
		}
	}
}
