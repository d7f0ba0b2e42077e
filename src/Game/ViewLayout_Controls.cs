/*
 * Holds references to the in-level controls: two grids, five buttons, four coloured line sprites,
 * timer and star labels, and a blocker tweener. Init adds nothing beyond the base setup.
 */
using UnityEngine;

namespace MiroLor.Blitz.Game
{
	public class ViewLayout_Controls : View_Layout 
	{
		public UIGrid gridBoosts;
		public UIGrid gridOptions;
		public UIButton buttonBoosts;
		public UIButton buttonExit;
		public UIButton buttonHelp;
		public UIButton buttonOptions;
		public UIButton buttonReplay;
		public UISprite lineRed;
		public UISprite lineBlue;
		public UISprite lineGreen;
		public UISprite lineYellow;
		public UILabel labelTimer;
		public UILabel labelStars;
		public UITweener tweenBlocker;

		public override void Init()
		{
			base.Init();
		}
	}
}
