using UnityEngine;

namespace MiroLor.Blitz.Menu
{
	using strange.extensions.mediation.impl;

	/// <summary>
	/// Mediator for the top bar and hero picker: currency counters, section buttons, the four hero
	/// cards and the current hero's bars.
	/// </summary>
	public class MediatorLayout_Controls : Mediator_Layout
	{
		[Inject]
		public Model_Game modelGame { get; set; }

		[Inject]
		public Host_Heroes hostHeroes { get; set; }

		[Inject]
		public Signal_SwitchLayout switchLayout { get; set; }

		[Inject]
		public Signal_SwitchHelp switchHelp { get; set; }

		[Inject]
		public ViewLayout_Controls view { get; set; }

		/// <summary>
		/// The hero whose XP and energy signals the bars listen to.
		/// </summary>
		private Model_Hero _hero;

		public override void OnRegister()
		{
			base.OnRegister();

			view.Init();

			// Each card shows the hero of its type; its button works only once the hero is
			// available.
			foreach (Model_Hero hero in hostHeroes.collection)
			{
				GetItemHero(hero.type).Info = hero;
				GetButtonHero(hero.type).isEnabled = hero.currentAvailability.value == 1;
			}
			view.UpdateItemHero(GetItemHero(hostHeroes.currentHero.type));
			ListenHero(hostHeroes.currentHero);

			view.cashCoins = modelGame.currentPlayer.cashCoins.value;
			view.cashStars = modelGame.currentPlayer.cashStars.value;
			view.cashCrystals = modelGame.currentPlayer.cashCrystals.value;

			modelGame.currentPlayer.cashCoins.signal.Listener += OnChangeCashCoins;
			modelGame.currentPlayer.cashStars.signal.Listener += OnChangeCashStars;
			modelGame.currentPlayer.cashCrystals.signal.Listener += OnChangeCashCrystals;

			view.clickButtonArtefacts.Listener += OnClickButtonArtefacts;
			view.clickButtonAwards.Listener += OnClickButtonAwards;
			view.clickButtonHelp.Listener += OnClickButtonHelp;
			view.clickButtonMissions.Listener += OnClickButtonMissions;
			view.clickButtonOptions.Listener += OnClickButtonOptions;
			view.clickButtonSkills.Listener += OnClickButtonSkills;
			view.changeHero.Listener += OnChangeHero;

			UIEventListener.Get(view.inputField).onDrag += OnDragInputField;
		}

		public override void OnRemove()
		{
			base.OnRemove();

			modelGame.currentPlayer.cashCoins.signal.Listener -= OnChangeCashCoins;
			modelGame.currentPlayer.cashStars.signal.Listener -= OnChangeCashStars;
			modelGame.currentPlayer.cashCrystals.signal.Listener -= OnChangeCashCrystals;

			view.clickButtonArtefacts.Listener -= OnClickButtonArtefacts;
			view.clickButtonAwards.Listener -= OnClickButtonAwards;
			view.clickButtonHelp.Listener -= OnClickButtonHelp;
			view.clickButtonMissions.Listener -= OnClickButtonMissions;
			view.clickButtonOptions.Listener -= OnClickButtonOptions;
			view.clickButtonSkills.Listener -= OnClickButtonSkills;
			view.changeHero.Listener -= OnChangeHero;

			UIEventListener.Get(view.inputField).onDrag -= OnDragInputField;

			ListenHero(null);
		}

		private Item_Hero GetItemHero(Model_Hero.Types type)
		{
			switch (type)
			{
				case Model_Hero.Types.Archer: return view.heroArcher;
				case Model_Hero.Types.Druid: return view.heroDruid;
				case Model_Hero.Types.Warrior: return view.heroWarrior;
				default: return view.heroWizard;
			}
		}

		private UIButton GetButtonHero(Model_Hero.Types type)
		{
			switch (type)
			{
				case Model_Hero.Types.Archer: return view.buttonArcher;
				case Model_Hero.Types.Druid: return view.buttonDruid;
				case Model_Hero.Types.Warrior: return view.buttonWarrior;
				default: return view.buttonWizard;
			}
		}

		/// <summary>
		/// Moves the bar listeners from the previous hero to this one (none for null) and fills the
		/// bars.
		/// </summary>
		private void ListenHero(Model_Hero hero)
		{
			if (_hero != null)
			{
				_hero.currentXP.signal.Listener -= OnChangeHeroXP;
				_hero.currentEnergy.signal.Listener -= OnChangeHeroEnergy;
			}

			_hero = hero;

			if (_hero != null)
			{
				_hero.currentXP.signal.Listener += OnChangeHeroXP;
				_hero.currentEnergy.signal.Listener += OnChangeHeroEnergy;
				OnChangeHeroXP(_hero.currentXP.value);
				OnChangeHeroEnergy(_hero.currentEnergy.value);
			}
		}

		/// <summary>
		/// The level follows the XP, so both labels and the XP bar refresh together.
		/// </summary>
		private void OnChangeHeroXP(int xp)
		{
			view.heroLevel = _hero.currentLevel.value.ToString();
			view.heroXP = xp.ToString();
			view.heroXPValue = _hero.levelProgress;
		}

		private void OnChangeHeroEnergy(int energy)
		{
			view.heroEnergy = energy.ToString();
		}

		/// <summary>
		/// The view has already started the swap; the picked hero becomes the current one.
		/// </summary>
		private void OnChangeHero(Model_Hero hero)
		{
			hostHeroes.currentHero = hero;
			ListenHero(hero);
		}

		private void OnDragInputField(GameObject go, Vector2 delta)
		{
			view.RotateCurrHero(delta.x);
		}

		private void OnChangeCashCoins(int cash)
		{
			view.cashCoins = cash;
		}

		private void OnChangeCashStars(int cash)
		{
			view.cashStars = cash;
		}

		private void OnChangeCashCrystals(int cash)
		{
			view.cashCrystals = cash;
		}

		private void OnClickButtonArtefacts()
		{
			switchLayout.Dispatch(Enum_Layout.Artefacts);
		}

		private void OnClickButtonAwards()
		{
			switchLayout.Dispatch(Enum_Layout.Awards);
		}

		private void OnClickButtonHelp()
		{
			switchHelp.Dispatch();
		}

		private void OnClickButtonMissions()
		{
			switchLayout.Dispatch(Enum_Layout.Missions);
		}

		private void OnClickButtonOptions()
		{
			switchLayout.Dispatch(Enum_Layout.Options);
		}

		private void OnClickButtonSkills()
		{
			switchLayout.Dispatch(Enum_Layout.Skills);
		}
	}
}
