/*
 * Holds the options screen's buttons, volume sliders and credits scroll view; Init hides the
 * clear-prefs button.
 */
using UnityEngine;

namespace MiroLor.Blitz.Menu
{
	public class ViewLayout_Options : View_Layout
	{
		public UIButton buttonClearPrefs;
		public UIButton buttonCredits;
		public UIButton buttonFB;
		public UIButton buttonGC;
		public UIButton buttonTW;
		public UIButton buttonVK;
		public UISlider sliderSound;
		public UISlider sliderMusic;
		public UIScrollView svCredits;
		public AudioClip acSlider;

		/// <summary>
		/// Seconds for the credits to fade in, scroll and fade out, read by the options mediator's
		/// Update; one full cycle lasts their sum, 24 seconds by default.
		/// </summary>
		public float creditsShowTime = 2f;
		public float creditsPlayTime = 20f;
		public float creditsHideTime = 2f;

		public float sliderSoundValue
		{
			set
			{
				if (sliderSound && sliderSound.value != value)
				{
					sliderSound.value = value; 
				}
			}
		}

		public float sliderMusicValue
		{
			set
			{
				if (sliderMusic && sliderMusic.value != value)
				{
					sliderMusic.value = value; 
				}
			}
		}

		public override void Init()
		{
			base.Init();
			NGUITools.SetActive(buttonClearPrefs.gameObject, false);
		}
	}
}
