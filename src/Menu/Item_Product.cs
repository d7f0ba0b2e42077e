/*
 * Shows a product's header and description from a Model_Product, and each setter skips its widget
 * when that widget is not assigned.
 */
using UnityEngine;

namespace MiroLor.Blitz.Menu {
	
	public class Item_Product : MonoBehaviour {
		
		public		UILabel		labelHeader;
		public		UILabel		labelDescription;
		public		UISprite	spriteIcon;
		
		private		Model_Product	info;
		
		public Model_Product Info {
			get { return info; }
			set {
				info		= value;
				
				header		= value.stringHeader;
				description	= value.stringDescription;
			}
		}
		public string iconName		{ set { if (spriteIcon) spriteIcon.spriteName = value;	} }
		public string header		{ set { if (labelHeader) labelHeader.text = value;	} }
		public string description	{ set { if (labelDescription) labelDescription.text = value;	} }
		
	}
	
}
