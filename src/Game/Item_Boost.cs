using UnityEngine;

using strange.extensions.signal.impl;

namespace MiroLor.Blitz.Game {
	
	/// <summary>
	/// One boost cell of the battle controls; its use button sends the cell's skill value.
	/// </summary>
	public class Item_Boost : MonoBehaviour {

		public	UISprite					spriteIcon;
		public	UIButton					buttonUse;

		public	Model_Player.Skills			skill;
		
		public	Signal<Model_Player.Skills>	clickButtonUse		= new Signal<Model_Player.Skills>();

		/// <summary>
		/// Looks up children by fixed names, so the prefab must use Icon and Button_Use. The icon
		/// sprite name is built from the enum name, as in the menu's skill cells.
		/// </summary>
		public void Init() {
			spriteIcon		= ShadowTools.Find<UISprite>(gameObject, "Icon");
			buttonUse		= ShadowTools.Find<UIButton>(gameObject, "Button_Use");
			
			iconName		= "FBBZUI_Icon_" + skill.ToString();
			
			SetDelegate(buttonUse,	"OnClickButtonUse");
		}
		public string	iconName	{ set { if (spriteIcon)		spriteIcon.spriteName = value;	} }
		
		/// <summary>
		/// Clearing first keeps repeated Init calls from adding more handlers.
		/// </summary>
		private void SetDelegate(UIButton button, string name) {
			if (button) {
				button.onClick.Clear();
				button.onClick.Add(new EventDelegate(this, name));
			}
		}

		private void OnClickButtonUse() {	clickButtonUse.Dispatch(skill);		}

	}
	
}
