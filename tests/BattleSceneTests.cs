/*
 * Drives the battle scene end to end through TestHost text commands and checks Model_Level, the
 * player and hero models and the scene's widgets against each other. The commands are clicks on
 * scene paths, map clicks and drags at building coordinates, key presses and frame runs. Enter
 * sets the current mission number before loading the scene. Fight builds on Enter by pressing the
 * briefing's Play, and most tests start from Fight, so they begin with a running, unpaused battle
 * on mission 5.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using MiroLor.Blitz.Game;

namespace MiroLor.Blitz.Tests
{
	/// <summary>
	/// The battle scene as the host builds it, entered as the menu's Play enters it, and played
	/// through the host's commands.
	/// </summary>
	public class BattleSceneTests
	{
		/// <summary>
		/// Path prefix of the in-battle control panel; the options, boosts, blocker, timer, stars
		/// and resource bars are all looked up under it.
		/// </summary>
		private const string Controls = "Game/Controls/Main/";

		/// <summary>
		/// As the menu's Play does: the mission becomes current and the battle scene loads.
		/// </summary>
		private static Model_Level Enter(int num)
		{
			TestHost.Start();
			// The mission number is set before the load, and the 15 frames after the load let the
			// scene come up before Model_Level is fetched.
			TestHost.Get<Host_Missions>().currentMissionNum.value = num;
			Application.LoadLevel("Game-" + Model_App.skin);
			TestHost.Run("frames 15");
			return TestHost.Get<Model_Level>();
		}

		/// <summary>
		/// Enters mission 5 (no tutorial, a flipped map) and presses the briefing's Play.
		/// </summary>
		private static Model_Level Fight()
		{
			Model_Level level = Enter(5);
			TestHost.Run("click Game/Briefing/Main/Button_Play");
			TestHost.Run("frames 15");
			return level;
		}

		/// <summary>
		/// GameObject.Find returns only active objects, so this reports whether a panel is showing
		/// now, not whether it exists.
		/// </summary>
		private static bool Shown(string path)
		{
			return GameObject.Find(path) != null;
		}

		/// <summary>
		/// Formats with the invariant culture so coordinates keep a dot as decimal separator even
		/// after a test has switched the current culture; extra carries a modifier such as right,
		/// or stays empty.
		/// </summary>
		private static void Map(string action, LevelVO_Building building, string extra = "")
		{
			TestHost.Run(string.Format(CultureInfo.InvariantCulture, "map {0} {1} {2} {3}", action, building.position.x, building.position.y, extra));
		}

		private static LevelVO_Building Own(Model_Level level)
		{
			// First throws when the human owns no building, which fails the test at once instead
			// of passing null on to Map.
			return level.listOfBuildings.First(b => b.playerID == level.humanID);
		}

		[Fact]
		public void StartOpensTheMissionsTutorialOnceThenTheBriefing()
		{
			TestHost.Start();
			TestHost.Run("click Menu/Missions/Main/ScrollView/Grid/001/ButtonPlay");
			TestHost.Run("frames 15");

			Model_Level level = TestHost.Get<Model_Level>();
			// The first Play on mission 1 opens its tutorial in place of the briefing, with the
			// battle paused and the single attack text showing.
			Assert.Equal(1, level.mission.num);
			Assert.True(level.battleIsPaused);
			Assert.True(Shown("Game/Tutorial/Main"));
			Assert.False(Shown("Game/Briefing/Main"));
			Assert.Equal(Localization.Get("Text_Tutorial_M001_SingleAttack"), TestHost.Find<UILabel>("Game/Tutorial/Main/Text").text);

			// Leaving through the options' exit returns to the menu; pressing the same mission's
			// Play again now shows the briefing, so the tutorial opens only once.
			TestHost.Run("click " + Controls + "Options/Button_Exit");
			TestHost.Run("frames 15");
			TestHost.Run("click Menu/Missions/Main/ScrollView/Grid/001/ButtonPlay");
			TestHost.Run("frames 15");

			Assert.Equal(1, TestHost.Get<Model_Level>().mission.num);
			Assert.True(Shown("Game/Briefing/Main"));
			Assert.False(Shown("Game/Tutorial/Main"));
		}

		[Fact]
		public void BriefingPlayStartsTheBattleAndBackReturnsToTheMenu()
		{
			Model_Level level = Enter(5);
			// Before Play the battle is paused, the level layer is hidden, and the briefing shows
			// the current mission's reward and the hero's head sprite.
			Assert.True(level.battleIsPaused);
			Assert.False(Shown("Game/Level/Main"));
			Assert.Equal(TestHost.Get<Host_Missions>().currentMission.stringReward, TestHost.Find<UILabel>("Game/Briefing/Main/Reward").text);
			Assert.Equal(TestHost.Get<Host_Heroes>().currentHero.spriteHeadName, TestHost.Find<UISprite>("Game/Briefing/Main/Hero").spriteName);

			TestHost.Run("click Game/Briefing/Main/Button_Play");
			TestHost.Run("frames 15");
			Assert.False(level.battleIsPaused);
			Assert.True(Shown("Game/Level/Main"));
			Assert.True(Shown("Game/LevelUI/Main"));
			Assert.False(Shown("Game/Briefing/Main"));

			// A fresh entry tests Back: the output of the click and the two frames after it must
			// hold a scene line for the menu of the same skin.
			Enter(5);
			Assert.Contains("scene Menu-" + Model_App.skin, TestHost.Run("click Game/Briefing/Main/Button_Back") + TestHost.Run("frames 2"));
		}

		[Fact]
		public void TheBattleGrowsUpgradesMarchesFightsAndCounts()
		{
			// The human gives no order: every army on the road is the AI's.
			Model_Level level = Fight();
			// Total population at the start, compared at the end to show the buildings grew.
			float population = level.listOfBuildings.Sum(b => b.currentPopulation);
			int units = 0;
			bool moved = false;
			LevelVO_Unit watched = null;
			Vector2 watchedAt = Vector2.zero;
			// 90 rounds of 30 frames, 2700 frames in all. Each round records the largest unit
			// count seen and checks whether the unit watched last round has changed position, then
			// watches the first unit of the current list.
			for (int n = 0; n < 90; n++)
			{
				TestHost.Run("frames 30");
				units = Mathf.Max(units, level.listOfUnits.Count);
				// A unit no longer in the list is skipped, so only a living unit seen at two
				// different positions counts as movement.
				moved |= watched != null && level.listOfUnits.Contains(watched) && watched.position != watchedAt;
				watched = level.listOfUnits.FirstOrDefault();
				if (watched != null) watchedAt = watched.position;
			}

			Assert.True(level.listOfBuildings.Sum(b => b.currentPopulation) > population);
			Assert.True(level.players.Sum(p => p.GetCounter(LevelVO_Player.Counters.DoneUpgrades_All)) > 0);
			Assert.True(units > 0 && moved);
			// Kills and captures are summed over the AI players only, while upgrades are summed
			// over all players.
			Assert.True(level.players.Where(p => p.AI).Sum(p => p.GetCounter(LevelVO_Player.Counters.KilledUnits_All)) > 0);
			Assert.True(level.players.Where(p => p.AI).Sum(p => p.GetCounter(LevelVO_Player.Counters.CapturedBuildings_All)) > 0);
			// The timer is expected to read 1:30 once the 2700 frames of the loop have run.
			Assert.Equal("1:30", TestHost.Find<UILabel>(Controls + "Timer").text);
		}

		[Fact]
		public void OrdersSelectAttackReinforceAndClear()
		{
			Model_Level level = Fight();
			// 900 frames let the buildings grow before any order is given.
			TestHost.Run("frames 900");
			LevelVO_Building own = Own(level);
			// The outpost is the building on node 0.
			LevelVO_Building outpost = level.listOfBuildings.First(b => b.nodeID == 0);

			Map("click", own);
			Assert.True(own.Selected);
			// A right click on a selected building leaves nothing selected.
			Map("click", own, "right");
			Assert.Empty(level.listOfSelectedBuildings);
			Map("click", own);
			// After reselecting, a click at 5000,5000 is expected to clear the selection as well.
			TestHost.Run("map click 5000 5000");
			Assert.False(own.Selected);

			// Dragging over the own building selects it; releasing on the outpost sends its army.
			TestHost.Run(string.Format(CultureInfo.InvariantCulture, "map drag {0} {1} {2} {3}", own.position.x, own.position.y, outpost.position.x, outpost.position.y));
			Assert.Contains(level.listOfArmies, a => a.home == own && a.target == outpost);
			Assert.Empty(level.listOfSelectedBuildings);

			// Up to 100 rounds of 60 frames until the outpost is the human's. An attack is sent
			// only when the own building holds more than three times the outpost's population: 31
			// against 10 goes, 30 against 10 waits.
			for (int n = 0; n < 100 && outpost.playerID != level.humanID; n++)
			{
				TestHost.Run("frames 60");
				if (own.currentPopulation > 3f * outpost.currentPopulation)
				{
					Map("click", own);
					Map("click", outpost);
				}
			}
			// 300 further frames; the outpost must be the human's afterwards, whether the loop
			// ended on the capture or on its round limit.
			TestHost.Run("frames 300");
			Assert.Equal(level.humanID, outpost.playerID);

			// The captured outpost, selected, reinforces the first building on a double click.
			TestHost.Run("map click 5000 5000");
			// The far click has cleared any selection, so only the outpost is selected when the
			// double click lands on the own building.
			Map("click", outpost);
			Map("double", own);
			Assert.Contains(level.listOfArmies, a => a.home == outpost && a.target == own);
			// Sending an order clears the selection, as it did after the drag.
			Assert.Empty(level.listOfSelectedBuildings);
		}

		[Fact]
		public void TutorialsOpenOnTheirEventsOnceAndTheBlockerReturnsToTheBattle()
		{
			// Mission 1 opens on its tutorial; clicking the blocker closes it and resumes the
			// battle.
			Model_Level level = Enter(1);
			TestHost.Run("click Game/Tutorial/Main/Blocker");
			TestHost.Run("frames 15");
			Assert.False(level.battleIsPaused);
			Assert.False(Shown("Game/Tutorial/Main"));

			// Capturing the fort on node 2 opens the group attack tutorial.
			LevelVO_Building own = Own(level);
			LevelVO_Building fort = level.listOfBuildings.First(b => b.nodeID == 2);
			// Same attack rule as in the outpost test, but the loop stops as soon as any tutorial
			// shows, which here must be the group attack one.
			for (int n = 0; n < 100 && !Shown("Game/Tutorial/Main"); n++)
			{
				TestHost.Run("frames 60");
				if (own.currentPopulation > 3f * fort.currentPopulation)
				{
					Map("click", own);
					Map("click", fort);
				}
			}
			Assert.Equal(level.humanID, fort.playerID);

			Animator animator = TestHost.Find<Animator>("Game/Tutorial");
			Assert.True(level.battleIsPaused);
			Assert.True(Shown("Game/Tutorial/Main"));
			Assert.Equal(Localization.Get("Text_Tutorial_M001_GroupAttack"), TestHost.Find<UILabel>("Game/Tutorial/Main/Text").text);
			// The tutorial's animator must be enabled and playing the state named after the
			// tutorial.
			Assert.True(animator.enabled && animator.GetCurrentAnimatorStateInfo(0).IsName("Tutorial_M001_GroupAttack"));

			TestHost.Run("click Game/Tutorial/Main/Blocker");
			TestHost.Run("frames 15");
			// Closing the tutorial disables the animator again and resumes the battle.
			Assert.False(animator.enabled);
			Assert.False(level.battleIsPaused);

			// complete is 1 after the first showing; grabbing the same fort again by signal must
			// then leave the battle running, so the tutorial does not reopen.
			Assert.Equal(1, TestHost.Get<Host_Tutorials>().GetTutorial("Tutorial_M001_GroupAttack").complete.value);
			level.grabBuilding.Dispatch(level.humanID, fort);
			TestHost.Run("frames 15");
			Assert.False(level.battleIsPaused);
		}

		[Fact]
		public void OptionsFocusAndApplicationPausePauseBehindTheBlocker()
		{
			Model_Level level = Fight();
			// The options button pauses and raises the blocker; a click on the blocker hides it
			// and resumes.
			TestHost.Run("click " + Controls + "Button_Options");
			TestHost.Run("frames 15");
			Assert.True(level.battleIsPaused);
			Assert.True(Shown(Controls + "Blocker"));

			TestHost.Run("click " + Controls + "Blocker");
			TestHost.Run("frames 15");
			Assert.False(level.battleIsPaused);
			Assert.False(Shown(Controls + "Blocker"));

			// Losing focus pauses too and the same blocker click resumes; an application pause
			// pauses and shows the blocker.
			TestHost.Run("focus off");
			Assert.True(level.battleIsPaused);
			TestHost.Run("click " + Controls + "Blocker");
			TestHost.Run("frames 15");
			Assert.False(level.battleIsPaused);

			TestHost.Run("pause on");
			Assert.True(level.battleIsPaused);
			Assert.True(Shown(Controls + "Blocker"));
		}

		[Fact]
		public void BoostSpendsAStarForFifteenSecondsOfADoubledSkill()
		{
			Model_Level level = Fight();
			Model_Player player = TestHost.Get<Model_Game>().currentPlayer;
			// One star, so exactly one boost can be paid for; the stars label is the [star] prefix
			// followed by the count.
			player.cashStars.value = 1;
			Assert.Equal("[star]1", TestHost.Find<UILabel>(Controls + "Stars").text);

			// The hero offers only its own boosts.
			Model_Hero hero = TestHost.Get<Host_Heroes>().currentHero;
			Model_Player.Skills skill = Model_Player.Skills.ArmyArmor;
			Assert.True(hero.IsBoost(skill));
			// The ArmySpeed boost panel shows exactly when the hero offers that boost.
			Assert.Equal(hero.IsBoost(Model_Player.Skills.ArmySpeed), Shown(Controls + "Boosts/ArmySpeed"));

			// The boosts panel is opened before its use button is clicked; the use spends the star
			// and doubles armyArmor from PlayerSkill, so a base of 1.5 would become 3.
			TestHost.Run("click " + Controls + "Button_Boosts");
			TestHost.Run("click " + Controls + "Boosts/" + skill + "/Button_Use");
			TestHost.Run("frames 30");
			Assert.Equal(0, player.cashStars.value);
			Assert.Equal("[star]0", TestHost.Find<UILabel>(Controls + "Stars").text);
			Assert.Equal(2f * LevelVO_Player.PlayerSkill, level.humanPlayer.armyArmor);

			// A second use with no star left spends nothing, and after 450 more frames, 480 since
			// the first use, the armor is back to PlayerSkill.
			TestHost.Run("click " + Controls + "Boosts/" + skill + "/Button_Use");
			TestHost.Run("frames 450");
			Assert.Equal(0, player.cashStars.value);
			Assert.Equal(LevelVO_Player.PlayerSkill, level.humanPlayer.armyArmor);
		}

		[Fact]
		public void HelpShowsTheTutorialReplayReloadsAndExitLoadsTheMenu()
		{
			Model_Level level = Fight();
			TestHost.Run("click " + Controls + "Options/Button_Help");
			TestHost.Run("frames 15");
			Assert.True(Shown("Game/Tutorial/Main"));
			Assert.True(level.battleIsPaused);
			TestHost.Run("click Game/Tutorial/Main/Blocker");
			TestHost.Run("frames 15");
			Assert.False(level.battleIsPaused);

			TestHost.Run("click " + Controls + "Options/Button_Replay");
			TestHost.Run("frames 15");
			Assert.NotSame(level, TestHost.Get<Model_Level>());
			Assert.True(Shown("Game/Briefing/Main"));

			Assert.Contains("scene Menu-" + Model_App.skin, TestHost.Run("click " + Controls + "Options/Button_Exit") + TestHost.Run("frames 2"));
		}

		[Fact]
		public void ResourceBarsStarsAndTimerFollowTheBattle()
		{
			Model_Level level = Fight();
			TestHost.Run("frames 300");

			// The red bar's right anchor is player 1's share of the resources player 0 does not
			// hold: with allResources 100 and player 0 holding 20, the pool is 80, and player 1's
			// 40 puts the anchor at 0.5.
			float pool = LevelVO_Player.allResources - level.Player(0).curResources;
			UISprite red = TestHost.Find<UISprite>(Controls + "Line_Red");
			Assert.Equal(level.Player(1).curResources / pool, red.rightAnchor.relative, 3);
			// Blue starts where red ends, and yellow is enabled only while player 4 holds
			// resources.
			Assert.Equal(red.rightAnchor.relative, TestHost.Find<UISprite>(Controls + "Line_Blue").leftAnchor.relative);
			Assert.Equal(level.Player(4).curResources > 0, TestHost.Find<UISprite>(Controls + "Line_Yellow").enabled);
			Assert.Equal(level.stringLevelTime, TestHost.Find<UILabel>(Controls + "Timer").text);

			// Setting the stars updates the label without any frames being run.
			TestHost.Get<Model_Game>().currentPlayer.cashStars.value = 7;
			Assert.Equal("[star]7", TestHost.Find<UILabel>(Controls + "Stars").text);
		}

		[Fact]
		public void VictoryCreditsTheRewardAndNextReturnsToTheMenu()
		{
			// Enter's steps are repeated by hand so that the statistics and XP can be set between
			// starting the host and loading the scene.
			TestHost.Start();
			Model_Stats stats = TestHost.Get<Model_Stats>();
			Host_Heroes heroes = TestHost.Get<Host_Heroes>();
			Model_Player player = TestHost.Get<Model_Game>().currentPlayer;
			stats.SetCounter(Model_Stats.Counters.PlayerPassedMissions_All, 1);
			// With one passed mission already counted, the win must raise it to 2, and 90 XP plus
			// the reward is expected to give exactly one level-up.
			heroes.currentHero.currentXP.value = 90;
			int energy = heroes.currentHero.currentEnergy.value;
			TestHost.Get<Host_Missions>().currentMissionNum.value = 5;
			Application.LoadLevel("Game-" + Model_App.skin);
			TestHost.Run("frames 15");
			TestHost.Run("click Game/Briefing/Main/Button_Play");
			TestHost.Run("frames 45");

			Model_Level level = TestHost.Get<Model_Level>();
			Model_Mission mission = TestHost.Get<Host_Missions>().currentMission;
			// Coins and stars are read after the battle starts, so the comparisons count only what
			// the victory pays.
			int coins = player.cashCoins.value;
			int stars = player.cashStars.value;
			// Key Z ends the battle in a win.
			TestHost.Run("key Z");
			TestHost.Run("frames 15");

			Assert.True(Shown("Game/Victory/Main"));
			Assert.True(level.battleIsPaused);
			Assert.Equal(1, mission.completed.value);
			// Awards reached on the way may pay on top of the mission's reward.
			Assert.Equal(mission.reward.coins, stats.GetCounter(Model_Stats.Counters.PlayerGotCoins));
			Assert.True(player.cashCoins.value >= coins + mission.reward.coins);
			Assert.Equal(stars + mission.reward.stars, player.cashStars.value);
			Assert.Equal(90 + mission.reward.xp, heroes.currentHero.currentXP.value);
			// The win also gives one crystal and leaves the hero's energy untouched; the expert
			// counter and Archer's availability go to 1, and Druid's stays 0.
			Assert.Equal(1, player.cashCrystals.value);
			Assert.Equal(energy, heroes.currentHero.currentEnergy.value);
			Assert.Equal(2, stats.GetCounter(Model_Stats.Counters.PlayerPassedMissions_All));
			Assert.Equal(1, stats.GetCounter(Model_Stats.Counters.PlayerPassedMissions_Expert));
			Assert.Equal(1, stats.GetCounter(Model_Stats.Counters.PlayerGotLevelUps_All));
			Assert.Equal(1, heroes.collection.First(h => h.type == Model_Hero.Types.Archer).currentAvailability.value);
			Assert.Equal(0, heroes.collection.First(h => h.type == Model_Hero.Types.Druid).currentAvailability.value);

			Assert.Equal(level.stringLevelTime, TestHost.Find<UILabel>("Game/Victory/Main/Time").text);
			// Grabs reads 0 because the human gave no order in the 45 frames before the win.
			Assert.Equal("0", TestHost.Find<UILabel>("Game/Victory/Main/Grabs").text);
			Assert.Equal(mission.stringReward, TestHost.Find<UILabel>("Game/Victory/Main/Reward").text);
			Assert.True(TestHost.Find<ParticleSystem>("Game/Victory/Main/FX_Victory").isPlaying);

			Assert.Contains("scene Menu-" + Model_App.skin, TestHost.Run("click Game/Victory/Main/Button_Next") + TestHost.Run("frames 2"));
		}

		[Fact]
		public void DefeatPaysATenthSpendsEnergyAndReplayReloads()
		{
			Model_Level level = Fight();
			Model_Hero hero = TestHost.Get<Host_Heroes>().currentHero;
			Model_Mission mission = TestHost.Get<Host_Missions>().currentMission;
			int energy = hero.currentEnergy.value;
			// Key X ends the battle in a defeat.
			TestHost.Run("key X");
			TestHost.Run("frames 15");

			Assert.True(Shown("Game/Defeat/Main"));
			Assert.False(Shown("Game/Victory/Main"));
			Assert.Equal(0, mission.completed.value);
			// Integer division: a reward of 150 or of 155 coins pays 15. The equality with the
			// wallet holds because the player has no coins when this test starts.
			Assert.Equal(mission.reward.coins / 10, TestHost.Get<Model_Game>().currentPlayer.cashCoins.value);
			// The defeat spends the mission's energy, where the win spent none.
			Assert.Equal(energy - mission.energy, hero.currentEnergy.value);
			Assert.Equal(1, TestHost.Get<Model_Stats>().GetCounter(Model_Stats.Counters.LevelFailed));
			Assert.Equal(mission.stringBoobyReward, TestHost.Find<UILabel>("Game/Defeat/Main/Reward").text);
			Assert.Equal(level.stringLevelTime, TestHost.Find<UILabel>("Game/Defeat/Main/Time").text);

			// Replay builds a new Model_Level and goes back to the briefing.
			TestHost.Run("click Game/Defeat/Main/Button_Replay");
			TestHost.Run("frames 15");
			Assert.NotSame(level, TestHost.Get<Model_Level>());
			Assert.True(Shown("Game/Briefing/Main"));
		}

		[Fact]
		public void OverlayItemsFollowTheirBuildings()
		{
			Model_Level level = Fight();
			LevelVO_Building own = Own(level);
			Map("click", own);
			TestHost.Run("frames 90");

			// There is one Item_Building per building under the overlay root, each named Building_
			// plus the building's ID.
			Item_Building[] items = GameObject.Find("Game/LevelUI/Main/Root").GetComponentsInChildren<Item_Building>();
			Assert.Equal(level.listOfBuildings.Count, items.Length);
			foreach (LevelVO_Building building in level.listOfBuildings)
			{
				string path = "Game/LevelUI/Main/Root/Building_" + building.ID;
				Assert.Equal((Vector3)building.position, GameObject.Find(path).transform.localPosition);
				// The population label shows the truncated whole number, so 12.9 reads 12.
				Assert.Equal(((int)building.currentPopulation).ToString(), TestHost.Find<UILabel>(path + "/Population").text);
				Assert.Equal(building.level.ToString(), TestHost.Find<UILabel>(path + "/Level").text);
			}

			ParticleSystem select = TestHost.Find<ParticleSystem>("Game/LevelUI/Main/FX_BuildingSelect");
			// The select effect stands on the selected building's overlay item.
			Assert.Equal(GameObject.Find("Game/LevelUI/Main/Root/Building_" + own.ID).transform.position, select.transform.position);
			int emitted = select.particleCount;
			Assert.True(emitted > 0);

			// The reach effect stands on the selected building, sized to its radius.
			ParticleSystem radius = TestHost.Find<ParticleSystem>("Game/LevelUI/Main/FX_BuildingRadius");
			Assert.Equal(select.transform.position, radius.transform.position);
			Assert.Equal(Vector3.one * own.CurrentRadiusEffect, radius.transform.localScale);
			Assert.True(radius.particleCount > 0);

			// Clicking the own building again deselects it; the select effect's particle count is
			// expected to be unchanged 30 frames later.
			Map("click", own);
			TestHost.Run("frames 30");
			Assert.Equal(emitted, select.particleCount);
		}

		[Fact]
		public void LayersBuildTheirMeshesFromTheMapMirroredWhenFlipped()
		{
			Model_Level level = Fight();
			// Mission 5's map is flipped, which mirrors the ground and the layer-1 objects with an
			// x scale of -1 while layer 0 keeps 1.
			Assert.True(level.mission.flipH);
			TestHost.Run("frames 2");

			// The ground mesh has 12 vertices, and its atlas index is the mission's texture name
			// parsed as an integer, so that name must be numeric.
			Assert.Equal(12, TestHost.Find<MeshFilter>("Game/Level/Main/Ground").mesh.vertexCount);
			Assert.Equal(int.Parse(level.mission.textureName), TestHost.Find<View_GameLayerGround>("Game/Level/Main/Ground").mapAtlas);
			Assert.Equal(-1f, GameObject.Find("Game/Level/Main/Ground").transform.localScale.x);
			Assert.Equal(1f, GameObject.Find("Game/Level/Main/Objects0").transform.localScale.x);
			Assert.Equal(-1f, GameObject.Find("Game/Level/Main/Objects1").transform.localScale.x);
			Assert.False(Shown("Game/Level/Main/Route"));

			// Every sorted object takes a quad in each layer's mesh; only its own layer's are drawn.
			Mesh objects = TestHost.Find<MeshFilter>("Game/Level/Main/Objects1").mesh;
			// For example, 10 sorted objects with 3 on layer 1 give 40 vertices, 12 of them away
			// from the origin.
			Assert.Equal(level.listOfSortedObjects.Length * 4, objects.vertexCount);
			Assert.Equal(level.listOfSortedObjects.Count(o => o.layer == 1) * 4, objects.vertices.Count(v => v != Vector3.zero));

			// Mission 1 is not flipped; its ground is looked up with inactive children included,
			// because before Play the level panel is hidden.
			Enter(1);
			Assert.Equal(1f, GameObject.Find("Game/Level").GetComponentInChildren<View_GameLayerGround>(true).transform.localScale.x);
		}

		[Fact]
		public void KeyOnePlaysTheWeatherAndTheAmbientFollowsTheFighting()
		{
			Model_Level level = Fight();
			// Key 1 starts the easy rain and wind gust, with the rain at emission 100 and speed
			// 20, and leaves the heavy snow off; after 310 frames the rain has stopped.
			TestHost.Run("key 1");
			ParticleSystem rain = TestHost.Find<ParticleSystem>("Game/Level/Weather/RainEasy");
			Assert.True(rain.isPlaying && TestHost.Find<ParticleSystem>("Game/Level/Weather/WindGustEasy").isPlaying);
			Assert.Equal(100f, rain.emissionRate);
			Assert.Equal(20f, rain.startSpeed);
			Assert.False(TestHost.Find<ParticleSystem>("Game/Level/Weather/SnowfallHeavy").isPlaying);
			TestHost.Run("frames 310");
			Assert.False(rain.isPlaying);

			// Nine sound channels under RootSFX all play from the start; the loop waits up to 60
			// rounds of 30 frames for any channel's volume to rise above zero.
			AudioSource[] channels = GameObject.Find("Game/Level/RootSFX").GetComponentsInChildren<AudioSource>();
			Assert.Equal(9, channels.Length);
			Assert.All(channels, c => Assert.True(c.isPlaying));
			float loudest = 0f;
			for (int n = 0; n < 60 && loudest == 0f; n++)
			{
				TestHost.Run("frames 30");
				loudest = channels.Max(c => c.volume);
			}
			Assert.True(level.volumeFactor > 0f && loudest > 0f);
		}

		[Fact]
		public void DebugKeysToggleTheAiAndChangeTheHuman()
		{
			Model_Level level = Fight();
			string[] aiKeys = { "Q", "W", "E", "R" };
			// Q, W, E and R each flip the AI flag of players 1 to 4.
			for (int p = 1; p <= 4; p++)
			{
				bool ai = level.players[p].AI;
				TestHost.Run("key " + aiKeys[p - 1]);
				Assert.Equal(!ai, level.players[p].AI);
			}

			string[] humanKeys = { "G", "A", "S", "D", "F" };
			// G, A, S, D and F make players 0 to 4 the human, in that order.
			for (int p = 0; p <= 4; p++)
			{
				TestHost.Run("key " + humanKeys[p]);
				Assert.Equal(p, level.humanID);
			}
		}

		[Fact]
		public void RoundTripFromTheMenuThroughAWonBattleBackToTheMenu()
		{
			TestHost.Start();
			TestHost.Run("click Menu/Missions/Main/ScrollView/Grid/001/ButtonPlay");
			TestHost.Run("frames 15");
			TestHost.Run("click Game/Tutorial/Main/Blocker");
			TestHost.Run("frames 15");

			// The player gathers every well-filled building against the emptiest building they can
			// reach, once together they hold twice its population; the towns, which shoot, are
			// left alone.
			Model_Level level = TestHost.Get<Model_Level>();
			// Up to 200 rounds of 90 frames, stopping once the victory panel shows.
			for (int n = 0; n < 200 && !Shown("Game/Victory/Main"); n++)
			{
				// mine holds the human's buildings with at least 12 population; target is the
				// least populated non-Town building of another player that any of them has a route
				// to.
				LevelVO_Building[] mine = level.listOfBuildings.Where(b => b.playerID == level.humanID && b.currentPopulation >= 12).ToArray();
				LevelVO_Building target = level.listOfBuildings.Where(b => b.playerID != level.humanID && b.type != LevelVO_Building.Type.Town && mine.Any(o => o.GetRoute(b) != null)).OrderBy(b => b.currentPopulation).FirstOrDefault();
				// Buildings of 15 and 20 make 35, which is more than twice a target of 17 but not
				// twice a target of 18.
				if (target != null && mine.Sum(o => o.currentPopulation) > 2f * target.currentPopulation)
				{
					// The far click clears the earlier selection, each own building is clicked
					// into the selection, and the click on the target sends them all.
					TestHost.Run("map click 5000 5000");
					foreach (LevelVO_Building own in mine) Map("click", own);
					Map("click", target);
				}
				// A tutorial opened by an event is dismissed so the battle keeps running.
				if (Shown("Game/Tutorial/Main")) TestHost.Run("click Game/Tutorial/Main/Blocker");
				TestHost.Run("frames 90");
			}
			Assert.True(Shown("Game/Victory/Main"));

			TestHost.Run("click Game/Victory/Main/Button_Next");
			TestHost.Run("frames 15");
			// Mission 001 is the first in the collection. After Next, the menu shows the coins in
			// the label's ##,0 format and centres the mission list on 002.
			Model_Mission mission = TestHost.Get<Host_Missions>().collection[0];
			Assert.Equal(1, mission.completed.value);
			Model_Player player = TestHost.Get<Model_Game>().currentPlayer;
			Assert.True(player.cashCoins.value >= mission.reward.coins);
			Assert.Equal(player.cashCoins.value.ToString("##,0"), TestHost.Find<UILabel>("Menu/Controls/Coins/Cash").text);
			Assert.Equal("002", TestHost.Find<MiroLor.Blitz.Menu.ViewLayout_Missions>("Menu/Missions").centerItem.name);
		}
	}
}
