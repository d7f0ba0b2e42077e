/*
 * Shows a hero's head icon and name from a Model_Hero; assigning Info updates both, while the
 * description label changes only through Description.
 */
using UnityEngine;

namespace MiroLor.Blitz.Menu {
	
	public class Item_Hero : MonoBehaviour {
		
		public		UILabel		labelHeader;
		public		UILabel		labelDescription;
		public		UISprite	spriteIcon;
		
		private		Model_Hero	info;
		
		public Model_Hero Info {
			get { return info; }
			set {
				info		= value;
				IconName	= value.spriteHeadName;
				Header		= value.stringHeader;
			}
		}
		/// <summary>
		/// MakePixelPerfect resizes the sprite to the new sprite's own size.
		/// </summary>
		public string IconName		{ set { if (spriteIcon) {	spriteIcon.spriteName = value;	spriteIcon.MakePixelPerfect();	}	} }
		public string Header		{ set { if (labelHeader) labelHeader.text = value;	} }
		public string Description	{ set { if (labelDescription) labelDescription.text = value;	} }
		
	}
	
}
