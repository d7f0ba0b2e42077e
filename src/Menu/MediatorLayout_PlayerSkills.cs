/*
 * Lets the player trade crystals for skill points. Each skill item's up button spends one crystal
 * for one point, and its down button refunds one, within the player's minimum and maximum. After
 * each change, every item's points and button states are redrawn from the current player.
 */
using UnityEngine;

namespace MiroLor.Blitz.Menu
{
	using strange.extensions.mediation.impl;
	using strange.extensions.injector.api;

	public class MediatorLayout_PlayerSkills : Mediator_Layout
	{
		[Inject]
		public Model_Game modelGame { get; set; }

		[Inject]
		public Signal_SwitchLayout switchLayout { get; set; }

		[Inject]
		public Signal_SwitchHelp switchHelp { get; set; }

		[Inject]
		public ViewLayout_PlayerSkills view { get; set; }

		private Item_Skill[] _skills;

		public override void OnRegister()
		{
			base.OnRegister();

			view.Init();

			switchLayout.Listener += SwitchLayout;
			switchHelp.Listener += SwitchHelp;

			// The i-th Item_Skill found is treated as skill i, so the grid's children must follow
			// the Skills order and number at least Skills.Count, or indexing fails.
			_skills = view.gridPlayerSkillPoints.GetComponentsInChildren<Item_Skill>();
			for (int i = 0; i < (int)Model_Player.Skills.Count; i++)
			{
				_skills[i].Init();
				_skills[i].clickButtonUp.Listener += OnClickButtonUp;
				_skills[i].clickButtonDown.Listener += OnClickButtonDown;
			}

			UpdatePlayerSkills(modelGame.currentPlayer);
		}

		public override void OnRemove()
		{
			base.OnRemove();

			switchLayout.Listener -= SwitchLayout;
			switchHelp.Listener -= SwitchHelp;

			for (int i = 0; i < (int)Model_Player.Skills.Count; i++)
			{
				_skills[i].clickButtonUp.Listener -= OnClickButtonUp;
				_skills[i].clickButtonDown.Listener -= OnClickButtonDown;
			}
		}

		private void UpdatePlayerSkills(Model_Player info)
		{
			for (int i = 0; i < (int)Model_Player.Skills.Count; i++)
			{
				_skills[i].points = info.GetSkillPoints((Model_Player.Skills)i).value;
				// Buttons are disabled at the skill limits; the up button's crystal check happens
				// only in OnClickButtonUp.
				_skills[i].buttonUp.isEnabled = !modelGame.currentPlayer.IsSkillMax((Model_Player.Skills)i);
				_skills[i].buttonDown.isEnabled = !modelGame.currentPlayer.IsSkillMin((Model_Player.Skills)i);
			}
		}

		private void OnClickButtonUp(Model_Player.Skills skill)
		{
			// Example: 3 points and 1 crystal become 4 points and 0 crystals, after which further
			// up clicks do nothing.
			if (modelGame.currentPlayer.GetSkillPoints(skill).value < Model_Player.MaxSkill && modelGame.currentPlayer.cashCrystals.value > 0)
			{
				modelGame.currentPlayer.GetSkillPoints(skill).value += 1;
				modelGame.currentPlayer.cashCrystals.value -= 1;
				UpdatePlayerSkills(modelGame.currentPlayer);
			}
		}

		private void OnClickButtonDown(Model_Player.Skills skill)
		{
			// Each step down refunds exactly what a step up cost, so points plus crystals stays
			// the same.
			if (modelGame.currentPlayer.GetSkillPoints(skill).value > Model_Player.MinSkill)
			{
				modelGame.currentPlayer.GetSkillPoints(skill).value -= 1;
				modelGame.currentPlayer.cashCrystals.value += 1;
				UpdatePlayerSkills(modelGame.currentPlayer);
			}
		}

		private void SwitchHelp()
		{
			if (view.isActivePanelMain)
			{
				if (view.isActivePanelHelp) view.HidePanelHelp();
				else view.ShowPanelHelp(); 
			}
		}

		private void SwitchLayout(Enum_Layout layout)
		{
			switch(layout)
			{
				case Enum_Layout.SkillsWithHelp:
					view.ShowPanelMain();
					view.ShowPanelHelp();
					break;
				
				case Enum_Layout.Skills:
					view.ShowPanelMain();
					view.HidePanelHelp();
					break;
				
				default:
					view.HidePanelMain();
					view.HidePanelHelp();
					break;
			}
		}
	}
}
