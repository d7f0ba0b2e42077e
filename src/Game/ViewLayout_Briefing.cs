/*
 * Holds the briefing screen's widgets. Two write-only setters put reward text and the hero sprite
 * name into their widgets, and do nothing if the widget is unassigned.
 */
using UnityEngine;

namespace MiroLor.Blitz.Game
{
	public class ViewLayout_Briefing : View_Layout 
	{
		public UISprite iconHero;
		public UILabel labelTarget;
		public UILabel labelReward;
		public UIButton buttonBack;
		public UIButton buttonPlay;
		public GameObject blocker;
		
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
	}
}
