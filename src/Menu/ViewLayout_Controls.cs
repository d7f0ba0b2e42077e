/*
 * Shows the main menu's currency counters, hero stats and hero models, and turns button clicks
 * into signals. Choosing another hero dispatches changeHero at once and plays the hero group's
 * position tween in reverse. When that finishes, the old model is hidden, the new one shown and
 * the tween played forward. Update spins the current model with the remaining drag spin, then
 * eases it back to facing forward.
 */
using UnityEngine;

namespace MiroLor.Blitz.Menu
{
	using strange.extensions.signal.impl;

	public class ViewLayout_Controls : View_Layout
	{
		public int cashCoins
		{
			set
			{
				itemCashCoins.cash = value;
			}
		}

		public int cashStars
		{
			set
			{
				itemCashStars.cash = value;
			}
		}

		public int cashCrystals
		{
			set
			{
				itemCashCrystals.cash = value;
			}
		}

		public Item_Currency itemCashCoins;
		public Item_Currency itemCashStars;
		public Item_Currency itemCashCrystals;
		public UIButton buttonArtefacts;
		public UIButton buttonAwards;
		public UIButton buttonHelp;
		public UIButton buttonMissions;
		public UIButton buttonOptions;
		public UIButton buttonSkills;
		public UIButton buttonArcher;
		public UIButton buttonDruid;
		public UIButton buttonWarrior;
		public UIButton buttonWizard;
		public Item_Hero heroArcher;
		public Item_Hero heroDruid;
		public Item_Hero heroWarrior;
		public Item_Hero heroWizard;
		public GameObject goGroupUp;
		public GameObject goGroupDown;
		public GameObject goGroupHeroes;
		public GameObject inputField;
		public UIGrid gridPlayerSkillPoints;
		public UILabel labelHeroLevel;
		public UILabel labelHeroXP;
		public UILabel labelHeroEnergy;
		public UISlider sliderXP;
		public UISlider sliderEnergy;

		#region SkillBar
		public string heroLevel
		{
			set
			{
				if (labelHeroLevel)
				{
					labelHeroLevel.text = value;
				}
			}
		}

		public string heroXP
		{
			set
			{
				if (labelHeroXP)
				{
					labelHeroXP.text = value;
				}
			}
		}

		public float heroXPValue
		{
			set
			{
				if (sliderXP)
				{
					sliderXP.value = value;
				}
			}
		}

		public string heroEnergy
		{
			set
			{
				if (labelHeroEnergy)
				{
					labelHeroEnergy.text = value;
				}
			}
		}

		public float heroEnergyValue
		{
			set
			{
				if (sliderEnergy)
				{
					sliderEnergy.value = value;
				}
			}
		}
		#endregion
		
		public Signal clickButtonHelp = new Signal();
		public Signal clickButtonArtefacts = new Signal();
		public Signal clickButtonAwards = new Signal();
		public Signal clickButtonMissions = new Signal();
		public Signal clickButtonOptions = new Signal();
		public Signal clickButtonSkills = new Signal();
		public Signal<Model_Hero> changeHero = new Signal<Model_Hero>();

		private Item_Hero _currHero;
		private Item_Hero _nextHero;
		/// <summary>
		/// Remaining drag spin; each frame Update turns the hero by half of it and shrinks it
		/// toward zero.
		/// </summary>
		private float _rotateHero = 0f;

		private TweenPosition _tweenHero;

		/// <summary>
		/// Turns the model at once by half of delta and stores that half as the spin for Update to
		/// continue.
		/// </summary>
		public void RotateCurrHero(float delta)
		{
			if (_currHero)
			{
				_currHero.transform.Rotate(new Vector3(0f, delta * 0.5f, 0f));
				_rotateHero = delta * 0.5f;
			}
		}

		/// <summary>
		/// Sets both the current and next hero, so no swap is pending, and activates only the
		/// matching model.
		/// </summary>
		public void UpdateItemHero(Item_Hero item)
		{
			_currHero = item;
			_nextHero = item;

			NGUITools.SetActiveSelf(heroWarrior.gameObject, (heroWarrior == item));
			NGUITools.SetActiveSelf(heroWizard.gameObject, (heroWizard == item));
			NGUITools.SetActiveSelf(heroArcher.gameObject, (heroArcher == item));
			NGUITools.SetActiveSelf(heroDruid.gameObject, (heroDruid == item));
		}

		public override void Init()
		{
			base.Init();

			NGUITools.SetActive(sliderEnergy.gameObject, false);
			
			_tweenHero = goGroupHeroes.GetComponent<TweenPosition>();
			if (_tweenHero)
			{
				// The finish callback is named by string and must match OnFinishedHeroShowHide.
				_tweenHero.SetOnFinished(new EventDelegate(this, "OnFinishedHeroShowHide"));
			}

			SetDelegate(buttonArtefacts, "OnClickButtonArtefacts");
			SetDelegate(buttonAwards, "OnClickButtonAwards");
			SetDelegate(buttonHelp, "OnClickButtonHelp");
			SetDelegate(buttonMissions, "OnClickButtonMissions");
			SetDelegate(buttonOptions, "OnClickButtonOptions");
			SetDelegate(buttonSkills, "OnClickButtonSkills");
			SetDelegate(buttonArcher, "OnClickButtonArcher");
			SetDelegate(buttonDruid, "OnClickButtonDruid");
			SetDelegate(buttonWarrior, "OnClickButtonWarrior");
			SetDelegate(buttonWizard, "OnClickButtonWizard");
		}

		/// <summary>
		/// Update reads _currHero without a check, so UpdateItemHero must have set it before the
		/// first frame. Example: a drag delta of 10 turns the model 5 degrees and leaves a spin of
		/// 5. At 0.02 s per frame the spin drops by 0.02 each frame, turning 2.49 degrees on the
		/// next frame, and reaches 0.01 after about 250 frames.
		/// </summary>
		protected void Update()
		{
			if(Mathf.Abs(_rotateHero) > 0.01f)
			{
				_rotateHero -= Mathf.Sign(_rotateHero) * Time.deltaTime;
				_currHero.transform.Rotate(new Vector3(0f, _rotateHero * 0.5f, 0f));
			}
			else
			{
				// Once the spin is spent, each frame moves the y angle a deltaTime fraction of the
				// way back to 0.
				float y = Mathf.LerpAngle(_currHero.transform.localRotation.eulerAngles.y, 0f, Time.deltaTime);
				_rotateHero = 0f;
				_currHero.transform.eulerAngles = new Vector3(0f, y, 0f);
			}
		}
		
		private void OnClickButtonArtefacts()
		{
			clickButtonArtefacts.Dispatch();
		}

		private void OnClickButtonAwards()
		{
			clickButtonAwards.Dispatch();
		}

		private void OnClickButtonHelp()
		{
			clickButtonHelp.Dispatch();
		}

		private void OnClickButtonMissions()
		{
			clickButtonMissions.Dispatch();
		}

		private void OnClickButtonOptions()
		{
			clickButtonOptions.Dispatch();
		}

		private void OnClickButtonSkills()
		{
			clickButtonSkills.Dispatch();
		}
		
		private void OnClickButtonArcher()
		{
			// Clicking the hero already shown, or having no tween, does nothing. A second choice
			// before the hide ends only replaces _nextHero, so the last chosen hero is the one
			// shown.
			if (_currHero == heroArcher || !_tweenHero)
				return;

			_nextHero = heroArcher;
			_tweenHero.PlayReverse();
			changeHero.Dispatch(_nextHero.Info);
		}
		
		private void OnClickButtonDruid()
		{
			if (_currHero == heroDruid || !_tweenHero)
				return;
			
			_nextHero = heroDruid;
			_tweenHero.PlayReverse();
			changeHero.Dispatch(_nextHero.Info);
		}
		
		private void OnClickButtonWarrior()
		{
			if (_currHero == heroWarrior || !_tweenHero)
				return;
			
			_nextHero = heroWarrior;
			_tweenHero.PlayReverse();
			changeHero.Dispatch(_nextHero.Info);
		}
		
		private void OnClickButtonWizard()
		{
			if (_currHero == heroWizard || !_tweenHero)
				return;
			
			_nextHero = heroWizard;
			_tweenHero.PlayReverse();
			changeHero.Dispatch(_nextHero.Info);
		}

		private void OnFinishedHeroShowHide()
		{
			// Forward means the group finished showing and only logs; Reverse means it finished
			// hiding, so the models are swapped and the show tween started.
			if (UITweener.current.direction == AnimationOrTween.Direction.Forward)
			{
				if (_currHero)
				{
					Debug.Log(_currHero.name);
				}
			}
			else if (UITweener.current.direction == AnimationOrTween.Direction.Reverse)
			{
				NGUITools.SetActiveSelf(_currHero.gameObject, false);
				NGUITools.SetActiveSelf(_nextHero.gameObject, true);
				UITweener.current.PlayForward();
				_currHero = _nextHero;
			}
		}
	}
}
