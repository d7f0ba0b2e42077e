/*
 * Holds the victory screen's widgets. Write-only setters push time, kill, capture and reward text
 * and the hero sprite name into them, and each setter skips an unassigned widget.
 */
using UnityEngine;

namespace MiroLor.Blitz.Game
{
	public class ViewLayout_Victory : View_Layout 
	{
		public UISprite iconHero;
		public UILabel labelTime;
		public UILabel labelKills;
		public UILabel labelGrabs;
		public UILabel labelReward;
		public ParticleSystem fxVictory;
		public AudioSource sfxShow;
		public UIButton buttonReplay;
		public UIButton buttonNext;
		
		public string time
		{
			set
			{
				if (labelTime)
				{
					labelTime.text = value;
				}
			}
		}
		
		public string kills
		{
			set
			{
				if (labelKills)
				{
					labelKills.text = value;
				}
			}
		}
		
		public string grabs
		{
			set
			{
				if (labelGrabs)
				{
					labelGrabs.text = value;
				}
			}
		}
		
		public string reward
		{
			set
			{
				if (labelReward)
				{
					labelReward.text = value;
				}
			}
		}
		
		public string iconHeroName
		{
			set
			{
				if (iconHero)
				{
					iconHero.spriteName = value;
				}
			}
		}
		
		/// <summary>
		/// The assigned value is ignored: both true and false play the show sound.
		/// </summary>
		public bool sfxShowPlay
		{
			set
			{
				if (sfxShow)
				{
					sfxShow.Play();
				}
			}
		}
		
		/// <summary>
		/// True plays the victory particles and false stops them. The mediator sets this from the
		/// panel's tween states.
		/// </summary>
		public bool fxVictoryPlay
		{
			set
			{
				if (fxVictory)
				{
					if (value)
					{
						fxVictory.Play();
					}
					else
					{
						fxVictory.Stop();
					}
				}
			}
		}
	}
}
