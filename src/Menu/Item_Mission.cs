/*
 * Shows one mission row and reports presses of its play button. Assigning Info names the
 * GameObject after the mission and fills in the difficulty icon, header and reward. It also
 * rewires the button, so a click dispatches clickButtonPlay with the model.
 */
using UnityEngine;

using strange.extensions.signal.impl;

namespace MiroLor.Blitz.Menu {
	
	public class Item_Mission : MonoBehaviour {
	
		public		UILabel					labelHeader;
		public		UILabel					labelReward;
		public		UISprite				spriteDifficultyIcon;
		public		UISprite				spriteArtefactIcon;
		public		UIButton				buttonPlay;
		
		private		Model_Mission			info;
		
		public		Signal<Model_Mission>	clickButtonPlay = new Signal<Model_Mission>();
		
		public Model_Mission Info {
			get { return info; }
			set {
				info			= value;
			
				// Renaming the GameObject lets the row be found by the mission's name.
				name			= value.name;
				
				DifficultyIconName			= value.difficultyIconName;
				Header						= value.stringHeader;
				Reward						= value.stringReward;
				
				if (buttonPlay) {
					// Clearing first keeps a single handler across reassignments; the handler is
					// found by the name OnClickButtonPlay.
					buttonPlay.onClick.Clear();
					buttonPlay.onClick.Add(new EventDelegate(this, "OnClickButtonPlay"));
				}
				
			}
		}
		
		public string DifficultyIconName	{ set { if (spriteDifficultyIcon)	spriteDifficultyIcon.spriteName	= value; } }
		public string ArtefactIconName		{ set { if (spriteArtefactIcon)		spriteArtefactIcon.spriteName	= value; } }
		public string Header				{ set { if (labelHeader)			labelHeader.text				= value; } }
		public string Reward				{ set { if (labelReward)			labelReward.text				= value; } }
		
		private void OnClickButtonPlay() {	clickButtonPlay.Dispatch(info);	}
		
	}
	
}
