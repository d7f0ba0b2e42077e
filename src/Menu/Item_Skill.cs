/*
 * Represents one skill cell. Init finds the icon, boost marker, points label and up and down
 * buttons among the children by name. It sets the icon from the skill and routes both buttons to
 * signals that carry this cell's skill.
 */
using UnityEngine;

using strange.extensions.signal.impl;

namespace MiroLor.Blitz.Menu {
	
	public class Item_Skill : MonoBehaviour {

		public	UISprite					spriteIcon;
		public	UISprite					spriteBoost;
		public	UILabel						labelPoints;
		public	UIButton					buttonUp;
		public	UIButton					buttonDown;

		public	Model_Player.Skills			skill;
		
		public	Signal<Model_Player.Skills>	clickButtonUp		= new Signal<Model_Player.Skills>();
		public	Signal<Model_Player.Skills>	clickButtonDown		= new Signal<Model_Player.Skills>();

		/// <summary>
		/// Init overwrites the widget fields, so it decides which children the setters write to. It
		/// can run again, as Item_Artefact does on each Info assignment, without adding extra click
		/// handlers.
		/// </summary>
		public void Init() {
			spriteIcon		= ShadowTools.Find<UISprite>(gameObject, "Icon");
			spriteBoost		= ShadowTools.Find<UISprite>(gameObject, "Boost");
			labelPoints		= ShadowTools.Find<UILabel>	(gameObject, "Points");
			buttonUp		= ShadowTools.Find<UIButton>(gameObject, "Button_Up");
			buttonDown		= ShadowTools.Find<UIButton>(gameObject, "Button_Down");
			
			// The icon name comes from the enum value; for example, ArmyArmor gives
			// FBBZUI_Icon_ArmyArmor.
			iconName		= "FBBZUI_Icon_" + skill.ToString();
			
			SetDelegate(buttonUp,	"OnClickButtonUp");
			SetDelegate(buttonDown,	"OnClickButtonDown");
		}
		public string	iconName	{ set { if (spriteIcon)		spriteIcon.spriteName = value;	} }
		public bool		boostEnabled{ set { if (spriteBoost)	spriteBoost.enabled = value;	} }
		/// <summary>
		/// points shows the plain number and pointsPlus shows a bonus such as +3; both write to the
		/// same label.
		/// </summary>
		public int		points		{ set { if (labelPoints)	labelPoints.text = value.ToString();	} }
		public int		pointsPlus	{ set { if (labelPoints)	labelPoints.text = "+" + value.ToString();	} }
		
		private void SetDelegate(UIButton button, string name) {
			if (button) {
				button.onClick.Clear();
				button.onClick.Add(new EventDelegate(this, name));
			}
		}

		private void OnClickButtonUp() {	clickButtonUp.Dispatch(skill);		}
		private void OnClickButtonDown() {	clickButtonDown.Dispatch(skill);	}

	}
	
}
