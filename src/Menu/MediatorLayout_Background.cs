using UnityEngine;

namespace MiroLor.Blitz.Menu
{
	using strange.extensions.mediation.impl;

	/// <summary>
	/// Mediator for the background: plays the menu theme at the player's music volume.
	/// </summary>
	public class MediatorLayout_Background : Mediator_Layout
	{
		[Inject]
		public Model_Game modelGame { get; set; }

		[Inject]
		public ViewLayout_Background view { get; set; }

		public override void OnRegister()
		{
			base.OnRegister();

			view.Init();

			modelGame.currentPlayer.musicVolume.signal.Listener += OnChangeMainThemeVolume;

			// The stored volume is applied once here, because the signal fires only on later
			// changes.
			OnChangeMainThemeVolume(modelGame.currentPlayer.musicVolume.value);
			view.mainTheme.Play();
		}

		public override void OnRemove()
		{
			base.OnRemove();

			modelGame.currentPlayer.musicVolume.signal.Listener -= OnChangeMainThemeVolume;
		}

		private void OnChangeMainThemeVolume(float volume)
		{
			view.mainThemeVolume = volume;
		}
	}
}
