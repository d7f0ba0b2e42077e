/*
 * Sets up the menu scene's root view. On Awake it creates a Context_Menu bound to itself. Its
 * per-frame input hook maps keys to layout switches and to direct changes of the current player's
 * and hero's values. The four ShowLayer methods each dispatch the injected Signal_SwitchLayout
 * with one Enum_Layout value.
 */
using UnityEngine;
using Object = UnityEngine.Object;

using strange.extensions.context.api;

using strange.extensions.context.impl;

namespace MiroLor.Blitz.Menu {
	public class ContextView_Menu : ContextView_Common {
	
		public ContextView_Menu() : base() {}
	
		[Inject]						public Host_Heroes			hostHeroes			{ get; set; }
		[Inject]						public Model_Game			modelGame			{ get; set; }
		[Inject]						public Model_Stats			modelStats			{ get; set; }
		[Inject]						public Signal_SwitchLayout	switchLayout		{ get; set; }
		
		protected override void Awake() {
			base.Awake();
			// The menu context is created after the base Awake has run, and it is stored in the
			// inherited context field.
			context	= new Context_Menu(this);
		}
		
		protected override void Start() {
			base.Start();
		}

		protected override void UpdateInputTest() {
			base.UpdateInputTest();
			
			// Keys 1 to 4 open the Artefacts, Awards, Missions and Options layouts through the
			// same signal the ShowLayer methods use.
			if (Input.GetKeyDown(KeyCode.Alpha1)) ShowLayer_Artefacts();
			if (Input.GetKeyDown(KeyCode.Alpha2)) ShowLayer_Awards();
			if (Input.GetKeyDown(KeyCode.Alpha3)) ShowLayer_Missions();
			if (Input.GetKeyDown(KeyCode.Alpha4)) ShowLayer_Options();
			
			// Only the gains of coins and stars (Q and A) are also recorded in Model_Stats; the
			// losses on W and S change the balance with no counter. For example, Q adds 10000
			// coins and raises PlayerGotCoins by 10000.
			if (Input.GetKeyDown(KeyCode.Q)) { modelGame.currentPlayer.cashCoins.value += 10000; modelStats.IncCounter(Model_Stats.Counters.PlayerGotCoins,	10000); }
			if (Input.GetKeyDown(KeyCode.W)) { modelGame.currentPlayer.cashCoins.value -= 10000; }
			if (Input.GetKeyDown(KeyCode.A)) { modelGame.currentPlayer.cashStars.value += 10;	modelStats.IncCounter(Model_Stats.Counters.PlayerGotStars,	10); }
			if (Input.GetKeyDown(KeyCode.S)) { modelGame.currentPlayer.cashStars.value -= 10; }
			// Crystals move by 10 either way, and no stats counter is touched.
			if (Input.GetKeyDown(KeyCode.Z)) modelGame.currentPlayer.cashCrystals.value += 10;
			if (Input.GetKeyDown(KeyCode.X)) modelGame.currentPlayer.cashCrystals.value -= 10;
			
			// E and R move the current hero's XP by 50, and D and F move its energy by 1; the
			// values are written directly, with no limits applied here.
			if (Input.GetKeyDown(KeyCode.E)) hostHeroes.currentHero.currentXP.value += 50;
			if (Input.GetKeyDown(KeyCode.R)) hostHeroes.currentHero.currentXP.value -= 50;
			if (Input.GetKeyDown(KeyCode.D)) hostHeroes.currentHero.currentEnergy.value++;
			if (Input.GetKeyDown(KeyCode.F)) hostHeroes.currentHero.currentEnergy.value--;
		}

		protected override void Update() {
			base.Update();
		}

		/// <summary>
		/// Context_Menu binds Signal_SwitchLayout as a singleton, so these dispatches reach the
		/// same signal instance that other injected holders use.
		/// </summary>
		public void ShowLayer_Artefacts()	{ switchLayout.Dispatch(Enum_Layout.Artefacts);	}
		public void ShowLayer_Awards()		{ switchLayout.Dispatch(Enum_Layout.Awards);	}
		public void ShowLayer_Missions()	{ switchLayout.Dispatch(Enum_Layout.Missions);	}
		public void ShowLayer_Options()		{ switchLayout.Dispatch(Enum_Layout.Options);	}

	}

}
