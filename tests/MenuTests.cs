/*
 * Drives the menu scene through whole user jobs and checks the scene objects, labels and injected
 * models that result. Each fact first calls TestHost.Start, which clears PlayerPrefs and builds
 * the game afresh. It then sends text commands (click, frames, slide, key, center) through
 * TestHost.Run and reads back what the current context injects. Open and Reload wrap the command
 * sequences used most often, and both wait ten frames so panels finish showing before anything is
 * asserted. All facts share one engine world, so none may run before Start has reset it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using MiroLor.Blitz.Menu;

namespace MiroLor.Blitz.Tests
{
	/// <summary>
	/// The menu jobs, each driven through the menu scene the host builds, and the rules they rest on.
	/// </summary>
	public class MenuTests
	{
		/// <summary>
		/// Grid paths end in a slash so an item name and a child can be appended, as in Artefacts +
		/// "Ring/ButtonCostCoins".
		/// </summary>
		private const string Artefacts = "Menu/Artefacts/Main/ScrollView/Grid/";
		private const string Awards = "Menu/Awards/Main/ScrollView/Grid/";

		private static string Run(string line) { return TestHost.Run(line); }

		/// <summary>
		/// A panel counts as shown only when GameObject.Find resolves its path; the assertions rely
		/// on hidden panels not being found.
		/// </summary>
		private static bool Shown(string path) { return GameObject.Find(path) != null; }

		/// <summary>
		/// Throws a NullReferenceException when the path is not found, because TestHost.Find then
		/// returns null.
		/// </summary>
		private static string Text(string path) { return TestHost.Find<UILabel>(path).text; }

		/// <summary>
		/// Read afresh on every call, so after a Reload it returns the player injected by the new
		/// context.
		/// </summary>
		private static Model_Player Player() { return TestHost.Get<Model_Game>().currentPlayer; }

		/// <summary>
		/// Enters the menu again, as coming back from a battle does.
		/// </summary>
		private static void Reload()
		{
			// The scene name carries the current skin, so the menu is rebuilt in the same skin
			// that Start chose.
			Engine.LoadScene("Menu-" + Model_App.skin);
			Run("frames 10");
		}

		/// <summary>
		/// Shows a screen from the top bar and lets its panel finish showing.
		/// </summary>
		private static void Open(string screen)
		{
			// The button name is "Button" plus the screen, as in ButtonSkills; Open("Help") clicks
			// ButtonHelp, which toggles the help panel.
			Run("click Menu/Controls/Button" + screen);
			Run("frames 10");
		}

		/// <summary>
		/// The first start shows Missions with its help, and the next entry shows it without. With
		/// the last mission set to 2, 3 or 4, entering opens Skills, Artefacts or Awards with help:
		/// i = 0 sets mission 2 and expects Skills.
		/// </summary>
		[Fact]
		public void FirstScreenShowsEachTutorialOnce()
		{
			TestHost.Start();
			Assert.True(Shown("Menu/Missions/Main") && Shown("Menu/Missions/Help"));

			Reload();
			Assert.True(Shown("Menu/Missions/Main"));
			Assert.False(Shown("Menu/Missions/Help"));

			string[] screens = { "Skills", "Artefacts", "Awards" };
			for (int i = 0; i < screens.Length; i++)
			{
				// The last mission played was 2, 3 or 4.
				TestHost.Get<Host_Missions>().currentMissionNum.value = i + 2;
				Reload();
				Assert.True(Shown("Menu/" + screens[i] + "/Main") && Shown("Menu/" + screens[i] + "/Help"));
				Assert.False(Shown("Menu/Missions/Main"));

				// The mission number is left unchanged, yet this entry falls back to Missions, so
				// each tutorial screen appears once.
				Reload();
				Assert.True(Shown("Menu/Missions/Main"));
				Assert.False(Shown("Menu/" + screens[i] + "/Main"));
			}
		}

		[Fact]
		public void TopBarShowsCashSwitchesScreensAndHelp()
		{
			TestHost.Start();
			Player().cashCoins.value = 12345;
			Player().cashStars.value = 6;
			Player().cashCrystals.value = 7;
			// The expected text uses the same format as the label, so the group separator matches
			// the current culture, for example "12,345".
			Assert.Equal(12345.ToString("##,0"), Text("Menu/Controls/Coins/Cash"));
			Assert.Equal("6", Text("Menu/Controls/Stars/Cash"));
			Assert.Equal("7", Text("Menu/Controls/Crystals/Cash"));

			string[] screens = { "Artefacts", "Awards", "Options", "Skills", "Missions" };
			foreach (string screen in screens)
			{
				// Opening each screen must hide every other Main panel. Missions is opened last,
				// so the help toggled below is the Missions help.
				Open(screen);
				foreach (string other in screens)
				{
					Assert.Equal(other == screen, Shown("Menu/" + other + "/Main"));
				}
			}

			Open("Help");
			Assert.True(Shown("Menu/Missions/Help"));
			Open("Help");
			Assert.False(Shown("Menu/Missions/Help"));
		}

		[Fact]
		public void HeroPickerSwapsAvailableHeroesAndFollowsTheCurrentOne()
		{
			TestHost.Start();
			// Run returns the host's output, which includes "disabled" when the clicked button
			// cannot be used; the archer starts unavailable.
			Assert.Contains("disabled", Run("click Menu/Controls/ButtonArcher"));

			Model_Hero archer = TestHost.Get<Host_Heroes>().collection.Find(h => h.type == Model_Hero.Types.Archer);
			// Making the archer available takes effect only after the picker is rebuilt by Reload.
			archer.currentAvailability.value = 1;
			archer.currentXP.value = 150;
			Reload();

			Run("click Menu/Controls/ButtonArcher");
			Run("frames 10");
			Host_Heroes heroes = TestHost.Get<Host_Heroes>();
			Assert.Equal(Model_Hero.Types.Archer, heroes.currentHero.type);
			Assert.True(Shown("Menu/Controls/Heroes/Archer"));
			Assert.False(Shown("Menu/Controls/Heroes/Warrior"));

			// Levels start at 0, 100 and 250 XP.
			Assert.Equal("2", Text("Menu/Controls/LabelHeroLevel"));
			// 150 XP lies between 100 and 250, so the bar is at (150 - 100) / (250 - 100) = 1/3,
			// checked to 3 digits.
			Assert.Equal("150", Text("Menu/Controls/LabelHeroXP"));
			Assert.Equal(1f / 3f, TestHost.Find<UISlider>("Menu/Controls/SliderXP").value, 3);
			heroes.currentHero.currentEnergy.value = 5;
			Assert.Equal("5", Text("Menu/Controls/LabelHeroEnergy"));

			// A 40-pixel horizontal drag turns the shown hero by 20 degrees, half a degree per
			// pixel; DontRequireReceiver keeps a missing handler from raising an error.
			GameObject.Find("Menu/Controls/Input").SendMessage("OnDrag", new Vector2(40f, 0f), SendMessageOptions.DontRequireReceiver);
			Assert.Equal(20f, TestHost.Find<Transform>("Menu/Controls/Heroes/Archer").localEulerAngles.y, 3);
		}

		/// <summary>
		/// With mission 1 completed, the list centres on the first open one. Items are named by a
		/// three-digit, one-based number, so "002" is collection[1].
		/// </summary>
		[Fact]
		public void MissionsListScrollsToFirstOpenMissionAndPlayStartsIt()
		{
			TestHost.Start();
			Host_Missions missions = TestHost.Get<Host_Missions>();
			missions.collection[0].completed.value = 1;
			Reload();

			ViewLayout_Missions view = TestHost.Find<ViewLayout_Missions>("Menu/Missions");
			Assert.Equal(missions.collection.Count, view.grid.transform.childCount);
			Assert.Equal(missions.collection[1].stringHeader, Text("Menu/Missions/Main/ScrollView/Grid/002/Header"));
			Assert.Equal(missions.collection[1].stringReward, Text("Menu/Missions/Main/ScrollView/Grid/002/Reward"));
			Assert.Equal("002", view.centerItem.name);
			// The scroll view is shifted by the negative of the item's position, which puts the
			// item at the view's centre.
			Assert.Equal(-view.centerItem.localPosition, view.scrollView.transform.localPosition);

			Run("click Menu/Missions/Main/ScrollView/Grid/002/ButtonPlay");
			// The game scene loads one frame after the click, and Play sets the current mission to
			// the item's one-based number.
			Assert.Contains("scene Game-" + Model_App.skin, Run("frames 1"));
			Assert.Equal(2, missions.currentMissionNum.value);
		}

		[Fact]
		public void OptionsStoreVolumesAndLoopTheCredits()
		{
			TestHost.Start();
			Open("Options");
			Run("slide Menu/Options/Main/SliderMusic 0.3");
			Run("slide Menu/Options/Main/SliderSound 0.6");
			Assert.Equal(0.3f, Player().musicVolume.value, 3);
			Assert.Equal(0.6f, Player().soundVolume.value, 3);
			// The menu's background theme follows the music volume, not the sound volume.
			AudioSource theme = TestHost.Find<AudioSource>("Menu/Background");
			Assert.True(theme.isPlaying);
			Assert.Equal(0.3f, theme.volume, 3);

			Run("click Menu/Options/Main/ButtonCredits");
			Run("frames 10");
			UIScrollView credits = TestHost.Find<UIScrollView>("Menu/Options/Help/Credits");
			Assert.NotNull(credits);

			// 2 s fade in, 20 s scroll, 2 s fade out, then again.
			Run("frames 30");
			Assert.InRange(credits.panel.alpha, 0.4f, 0.7f);
			Run("frames 300");
			Assert.Equal(1f, credits.panel.alpha);
			Assert.InRange(credits.dragAmountY, 0.4f, 0.6f);
			Run("frames 390");
			Assert.InRange(credits.panel.alpha, 0f, 0.1f);
			Assert.InRange(credits.dragAmountY, 0f, 0.1f);
		}

		/// <summary>
		/// Up with no crystals does nothing. With 2 crystals, three Ups buy only 2 points, and two
		/// Downs refund both crystals.
		/// </summary>
		[Fact]
		public void SkillPointsCostOneCrystalWithinTheirLimits()
		{
			TestHost.Start();
			Open("Skills");
			string skill = "Menu/Skills/Main/Grid/ArmyPower/";
			PrefsFieldInt points = Player().GetSkillPoints(Model_Player.Skills.ArmyPower);

			Run("click " + skill + "Button_Up");
			Assert.Equal(0, points.value);

			Player().cashCrystals.value = 2;
			Run("click " + skill + "Button_Up");
			Run("click " + skill + "Button_Up");
			Run("click " + skill + "Button_Up");
			Assert.Equal(2, points.value);
			Assert.Equal(0, Player().cashCrystals.value);
			Assert.Equal("2", Text(skill + "Points"));

			Run("click " + skill + "Button_Down");
			Run("click " + skill + "Button_Down");
			Assert.Equal(0, points.value);
			Assert.Equal(2, Player().cashCrystals.value);
			Assert.Contains("disabled", Run("click " + skill + "Button_Down"));

			// One point short of MaxSkill, a single Up costs a crystal (2 to 1) and the next Up is
			// refused.
			points.value = Model_Player.MaxSkill - 1;
			Run("click " + skill + "Button_Up");
			Assert.Equal(Model_Player.MaxSkill, points.value);
			Assert.Equal(1, Player().cashCrystals.value);
			Assert.Contains("disabled", Run("click " + skill + "Button_Up"));
		}

		/// <summary>
		/// The Ring's first piece costs 1000 coins and its second 20 stars. The coin purchase also
		/// earns the Collector reward, leaving 700 coins for the Shield checks below.
		/// </summary>
		[Fact]
		public void ArtefactPiecesAreBoughtWithCoinsOrStarsWhenCovered()
		{
			TestHost.Start();
			Open("Artefacts");
			Model_Stats stats = TestHost.Get<Model_Stats>();
			List<Model_Artefact> artefacts = TestHost.Get<Host_Artefacts>().collection;
			Model_Artefact ring = artefacts.Find(a => a.name == "Ring");
			Model_Artefact shield = artefacts.Find(a => a.name == "Shield");
			Assert.Contains("disabled", Run("click " + Artefacts + "Ring/ButtonCostCoins"));

			Player().cashCoins.value = 1500;
			Player().cashStars.value = 25;
			Run("click " + Artefacts + "Ring/ButtonCostCoins");
			Assert.Equal(1, ring.currLevelNum.value);
			// The first piece bought also reaches the first level of the Collector award (+200).
			Assert.Equal(1500 - 1000 + 200, Player().cashCoins.value);

			Run("click " + Artefacts + "Ring/ButtonCostStars");
			Assert.Equal(2, ring.currLevelNum.value);
			Assert.Equal(25 - 20, Player().cashStars.value);
			Assert.Equal(2, stats.GetCounter(Model_Stats.Counters.PlayerBoughtArtifacts_All));
			Assert.Equal(2, stats.GetCounter(Model_Stats.Counters.PlayerBoughtArtifacts_Ring));
			// Two pieces bought give the Ring's ArmySpeed bonus of "+2".
			Assert.Equal("+2", Text(Artefacts + "Ring/Skills/ArmySpeed/Points"));

			// With every piece bought, no price is offered.
			ring.currLevelNum.value = 4;
			Assert.False(Shown(Artefacts + "Ring/ButtonCostCoins"));

			// 700 coins and 5 stars cover neither price of the Shield's first piece (1000, 10).
			Assert.Contains("disabled", Run("click " + Artefacts + "Shield/ButtonCostCoins"));
			Assert.Contains("disabled", Run("click " + Artefacts + "Shield/ButtonCostStars"));
			Assert.Equal(0, shield.currLevelNum.value);
			// The refused clicks on the Shield leave the 700 coins untouched.
			Assert.Equal(700, Player().cashCoins.value);
			Player().cashCoins.value = 1000;
			// A price equal to the cash counts as covered: exactly 1000 coins enables the Shield's
			// coin button.
			Assert.True(TestHost.Find<UIButton>(Artefacts + "Shield/ButtonCostCoins").isEnabled);

			Run("center " + Artefacts + "Shield");
			// Centring an item makes its artefact the injected Model_Artefact.
			Assert.Same(shield, TestHost.Get<Model_Artefact>());
		}

		[Fact]
		public void AwardsFollowStatisticsAndCreditTheirRewards()
		{
			TestHost.Start();
			Open("Awards");
			string item = Awards + "PlayerGotCoins/";

			// 10000 coins earned pass the Treasurer's 1000 and 5000: one star, then two.
			Run("key Q");
			Assert.Equal(3, Player().cashStars.value);
			Assert.Equal(0.33f, TestHost.Find<UISlider>(item + "Progress").value, 2);
			Assert.Equal(Color.white, TestHost.Find<UISprite>(item + "Level2").color);
			Assert.Equal(Color.gray, TestHost.Find<UISprite>(item + "Level3").color);
			Assert.Contains("20000", Text(item + "Description"));

			// Each level pays once, whenever the menu is entered again.
			Reload();
			Assert.Equal(3, Player().cashStars.value);

			Open("Awards");
			Run("center " + Awards + "PlayerGotCoins");
			Assert.Equal("PlayerGotCoins", TestHost.Get<Model_Award>().name);

			// At 100000 the last level is reached and the bar stays full.
			for (int i = 0; i < 9; i++) Run("key Q");
			Assert.Equal(1f, TestHost.Find<UISlider>(item + "Progress").value);
		}

		/// <summary>
		/// Products are reached by dispatching the layout signal, with no top-bar button. The path
		/// resolves to the coins card, as the header and description checks show.
		/// </summary>
		[Fact]
		public void ProductsShowOneCardEachAndCentringBindsIt()
		{
			TestHost.Start();
			TestHost.Get<Signal_SwitchLayout>().Dispatch(Enum_Layout.Products);
			Run("frames 10");
			string grid = "Menu/Products/Main/ScrollView/Grid";
			Assert.Equal(4, GameObject.Find(grid).transform.childCount);
			Assert.Equal(Localization.Get("ProductHeader_Coins"), Text(grid + "/ItemProduct(Clone)/Header"));
			Assert.Equal(Localization.Get("ProductDescription_Coins"), Text(grid + "/ItemProduct(Clone)/Description"));

			Run("center " + grid + "/ItemProduct(Clone)");
			Assert.Equal("ProductHeader_Coins", TestHost.Get<Model_Product>().keyHeader);
		}

		[Fact]
		public void SlotsSpinForCoinsAndReportThreeAlike()
		{
			TestHost.Start();
			TestHost.Get<Signal_SwitchLayout>().Dispatch(Enum_Layout.Slots);
			Run("frames 10");
			ViewLayout_Slots view = TestHost.Find<ViewLayout_Slots>("Menu/Slots");
			// A win probability of 1.0 makes the outcome fixed for the checks.
			view.winProbability = 1.0;
			string lever = "slide Menu/Slots/Main/ButtonDragPlay 1";

			// A spin costs 200 coins: 199 cannot pay and nothing is charged, while 400 drops to
			// 200.
			Player().cashCoins.value = 199;
			Run(lever);
			Assert.Equal(199, Player().cashCoins.value);

			// Charged once: pulling again while the reels spin starts nothing.
			Player().cashCoins.value = 400;
			Run(lever);
			Assert.Equal(200, Player().cashCoins.value);
			Run(lever);
			Assert.Equal(200, Player().cashCoins.value);

			// A reel moves while any of its cells moves; children run row by row, three reels a row.
			Transform slots = GameObject.Find("Menu/Slots/Main/List_Slots").transform;
			Vector3[] last = new Vector3[slots.childCount];
			int[] lastMove = new int[3];
			// Console output is captured to find the end-of-game line, and restored in finally so
			// a failure leaves output redirected nowhere.
			StringWriter log = new StringWriter();
			TextWriter stdout = Console.Out;
			Console.SetOut(log);
			try
			{
				for (int frame = 1; frame <= 300; frame++)
				{
					Run("frames 1");
					for (int i = 0; i < slots.childCount; i++)
					{
						Vector3 position = slots.GetChild(i).localPosition;
						// Child i belongs to reel i % 3. The assertion needs the reels to stop in
						// order 0, 1, 2, all before frame 300.
						if (position != last[i]) lastMove[i % 3] = frame;
						last[i] = position;
					}
				}
			}
			finally
			{
				Console.SetOut(stdout);
			}
			Assert.True(lastMove[0] < lastMove[1] && lastMove[1] < lastMove[2] && lastMove[2] < 300);
			Assert.Contains("Slots: end game with", log.ToString());

			// Three coins, cash or stars pay their prize; a boost pays nothing.
			Player().cashCoins.value = 0;
			Player().cashStars.value = 0;
			foreach (string symbol in new[] { "SFBZUI_Icon_Coin_Gold", "SFBZUI_Icon_Cash_Green", "SFBZUI_Icon_Star_Gold", "SFBZUI_Boost_PowerUp" })
			{
				// Dispatching stopGame directly pays each result in turn. Coins and cash both add
				// coins, which is why the expected coins sum two prizes.
				view.stopGame.Dispatch(new ViewLayout_Slots.SlotType(1, symbol));
			}
			Assert.Equal(view.coinsPrize + view.coinsPackPrize, Player().cashCoins.value);
			Assert.Equal(view.starPrize, Player().cashStars.value);
		}

		/// <summary>
		/// ShowPanelMain reopens the box before each button, so every button is checked closing it
		/// on its own.
		/// </summary>
		[Fact]
		public void DialogBoxButtonsCloseIt()
		{
			TestHost.Start();
			ViewLayout_DialogBox view = TestHost.Find<ViewLayout_DialogBox>("Menu/DialogBox");
			foreach (string button in new[] { "ButtonOK", "ButtonYES", "ButtonNO" })
			{
				view.ShowPanelMain();
				Run("frames 10");
				Run("click Menu/DialogBox/Main/" + button);
				Run("frames 10");
				Assert.False(Shown("Menu/DialogBox/Main"));
			}
		}

		[Fact]
		public void DebugKeysSwitchScreensAndChangeCash()
		{
			TestHost.Start();
			string[] screens = { "Artefacts", "Awards", "Missions", "Options" };
			for (int i = 0; i < screens.Length; i++)
			{
				// Keys 1 to 4 open the screens in the order of the array.
				Run("key " + (i + 1));
				Run("frames 10");
				Assert.True(Shown("Menu/" + screens[i] + "/Main"));
			}

			Model_Player player = Player();
			Model_Hero hero = TestHost.Get<Host_Heroes>().currentHero;
			Model_Stats stats = TestHost.Get<Model_Stats>();
			// Key, the field it changes, the change.
			var cases = new List<Tuple<string, PrefsFieldInt, int>>
			{
				Tuple.Create("Q", player.cashCoins, 10000), Tuple.Create("W", player.cashCoins, -10000),
				Tuple.Create("A", player.cashStars, 10), Tuple.Create("S", player.cashStars, -10),
				Tuple.Create("Z", player.cashCrystals, 10), Tuple.Create("X", player.cashCrystals, -10),
				Tuple.Create("E", hero.currentXP, 50), Tuple.Create("R", hero.currentXP, -50),
				Tuple.Create("D", hero.currentEnergy, 1), Tuple.Create("F", hero.currentEnergy, -1),
			};
			// Each case compares with the value read just before, so W undoing Q still checks a
			// change of -10000.
			foreach (var c in cases)
			{
				int before = c.Item2.value;
				Run("key " + c.Item1);
				Assert.Equal(before + c.Item3, c.Item2.value);
			}
			// The counters keep only gains: after +10000 and -10000 coins the counter still reads
			// 10000, and likewise 10 for stars.
			Assert.Equal(10000, stats.GetCounter(Model_Stats.Counters.PlayerGotCoins));
			Assert.Equal(10, stats.GetCounter(Model_Stats.Counters.PlayerGotStars));
		}
	}
}
