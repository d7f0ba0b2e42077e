/*
 * Runs the options screen. It wires the view's buttons and sound and music sliders to handlers,
 * copies the player's volumes into the sliders, and writes slider changes back to the current
 * player. The credits button toggles the help panel. Once that panel finishes showing, Update
 * plays the credits as a looping fade-in, scroll and fade-out until the panel hides.
 */
using UnityEngine;

namespace MiroLor.Blitz.Menu
{
	using strange.extensions.mediation.impl;
	using strange.extensions.injector.api;

	public class MediatorLayout_Options : Mediator_Layout
	{
		[Inject]
		public Model_Game modelGame { get; set; }

		[Inject]
		public Model_Social modelSocial { get; set; }

		[Inject]
		public Signal_SwitchLayout switchLayout { get; set; }

		[Inject]
		public Signal_SwitchHelp switchHelp { get; set; }

		[Inject]
		public ViewLayout_Options view { get; set; }
		
		/// <summary>
		/// Time of the last slider click sound, used to limit that sound to one every 0.1 seconds.
		/// </summary>
		private float tClip = 0f;
		/// <summary>
		/// True between the help panel finishing its show tween and finishing its hide tween;
		/// Update does nothing while it is false.
		/// </summary>
		private bool credits = false;
		private float creditsTimer = 0f;

		public override void OnRegister()
		{
			base.OnRegister();

			view.Init();

			// The strings name handler methods of this class, so renaming a handler needs the
			// matching string changed too.
			SetDelegate(view.buttonClearPrefs, "OnClickClearPrefs");
			SetDelegate(view.buttonCredits, "OnClickCredits");
			SetDelegate(view.buttonFB, "OnClickFB");
			SetDelegate(view.buttonGC, "OnClickGC");
			SetDelegate(view.buttonTW, "OnClickTW");
			SetDelegate(view.buttonVK, "OnClickVK");
			SetDelegate(view.sliderSound, "OnChangeSliderSound");
			SetDelegate(view.sliderMusic, "OnChangeSliderMusic");

			switchLayout.Listener += SwitchLayout;
			switchHelp.Listener += SwitchHelp;
			view.tweenedPanelHelp.Listener += TweenPanelHelp;

			view.sliderSoundValue = modelGame.currentPlayer.soundVolume.value;
			view.sliderMusicValue = modelGame.currentPlayer.musicVolume.value;
		}

		public override void OnRemove()
		{
			base.OnRemove();

			switchLayout.Listener -= SwitchLayout;
			switchHelp.Listener -= SwitchHelp;
			DelDelegate(view.buttonClearPrefs);
			DelDelegate(view.buttonCredits);
			DelDelegate(view.buttonFB);
			DelDelegate(view.buttonGC);
			DelDelegate(view.buttonTW);
			DelDelegate(view.buttonVK);
			DelDelegate(view.sliderSound);
			DelDelegate(view.sliderMusic);

			view.tweenedPanelHelp.Listener -= TweenPanelHelp;
		}

		private void OnClickCredits()
		{
			SwitchHelp();
		}

		private void OnClickClearPrefs()
		{
			// Deletes every stored preference, saves that, then resets social progress; the view's
			// Init deactivates this button.
			Util_PlayerPrefs.DeleteAll();
			Util_PlayerPrefs.Save();
			modelSocial.ResetProgress();
		}

		private void OnClickFB()
		{
		}

		private void OnClickGC()
		{
			modelSocial.ShowAchievementsUI();
		}

		private void OnClickTW()
		{
		}

		private void OnClickVK()
		{
		}

		private void OnChangeSliderSound()
		{
			modelGame.currentPlayer.soundVolume.value = UIProgressBar.current.value;
			// Example: changes at 1.00, 1.05 and 1.12 seconds play the clip at 1.00 and 1.12,
			// since 0.05 is not over 0.1.
			if (view.acSlider && Time.time - tClip > 0.1f)
			{
				tClip = Time.time;
				ShadowTools.PlayAudioClip(view.acSlider, 1f, 0f);
			}
		}
		
		private void OnChangeSliderMusic()
		{
			modelGame.currentPlayer.musicVolume.value = UIProgressBar.current.value;
		}

		private void TweenPanelHelp(View_Layout.TweenState state)
		{
			switch (state)
			{
				case View_Layout.TweenState.AfterShow:
					credits = true;
					creditsTimer = 0f;
					view.svCredits.panel.alpha = 0f;
					break;

				// Hiding stops the animation and scrolls the credits back to the start, so the
				// next show begins from the top.
				case View_Layout.TweenState.AfterHide:
					credits = false;
					creditsTimer = 0f;
					view.svCredits.panel.alpha = 0f;
					view.svCredits.SetDragAmount(0f, 0f, false);
					break;
			}
		}

		protected void Update()
		{
			if (!credits)
				return;

			// With the default 2, 20 and 2 seconds: at 1 s alpha is 0.5; at 12 s alpha is 1 and
			// the drag amount is (12 - 2) / 20 = 0.5; at 23 s alpha is (24 - 23) / 2 = 0.5; at 24
			// s or later everything resets to 0 and the cycle starts again.
			creditsTimer += Time.deltaTime;

			if (creditsTimer < view.creditsShowTime)
			{
				float alpha = Mathf.Clamp(creditsTimer / view.creditsShowTime, 0f, 1f);
				view.svCredits.panel.alpha = alpha;
			}
			else if (creditsTimer < (view.creditsShowTime + view.creditsPlayTime))
			{
				float amount = Mathf.Clamp((creditsTimer - view.creditsShowTime) / view.creditsPlayTime, 0f, 1f);
				view.svCredits.panel.alpha = 1f;
				view.svCredits.SetDragAmount(0f, amount, false);
			}
			else if (creditsTimer < (view.creditsShowTime + view.creditsPlayTime + view.creditsHideTime))
			{
				float alpha = Mathf.Clamp((view.creditsShowTime + view.creditsPlayTime + view.creditsHideTime - creditsTimer) / view.creditsHideTime, 0f, 1f);
				view.svCredits.panel.alpha = alpha;
			}
			else
			{
				view.svCredits.panel.alpha = 0f;
				creditsTimer = 0f;
				view.svCredits.SetDragAmount(0f, 0f, false);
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
				case Enum_Layout.OptionsWithHelp:
					view.ShowPanelMain();
					view.ShowPanelHelp();
					break;
				
				case Enum_Layout.Options:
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
