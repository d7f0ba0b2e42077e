/*
 * Shows one artefact row in the menu: a header, four piece icons, a skill-bonus grid or a
 * description, and buy buttons priced in stars and coins. Assigning Info sets up the skill items
 * and rewires the buttons to this row. It also subscribes OnChangeLevel to the model's level, so
 * the row redraws when the level changes. Button clicks are sent on through clickButtonCostStars
 * and clickButtonCostCoins with the model. OnChangeCashCoins and OnChangeCashStars enable each
 * button only when the given cash covers the current cost.
 */
using UnityEngine;

using strange.extensions.signal.impl;

namespace MiroLor.Blitz.Menu {
	
	public class Item_Artefact : MonoBehaviour {
	
		public		UILabel				labelHeader;
		public		UILabel				labelDescription;
		public		UIGrid				gridSkills;
		public		UISprite			iconArtefactPiece1;
		public		UISprite			iconArtefactPiece2;
		public		UISprite			iconArtefactPiece3;
		public		UISprite			iconArtefactPiece4;
		public		UIButton			buttonCostStars;
		public		UIButton			buttonCostCoins;

		/// <summary>
		/// The child at each index is treated as the item for the skill with that enum value, so
		/// the grid needs at least Skills.Count Item_Skill children.
		/// </summary>
		private		Item_Skill[]		_skills;
		private		Model_Artefact		info;

		public		Signal<Model_Artefact>	clickButtonCostStars	= new Signal<Model_Artefact>();
		public		Signal<Model_Artefact>	clickButtonCostCoins	= new Signal<Model_Artefact>();

		public Model_Artefact Info {
			get { return info; }
			set {
				if (gridSkills) {
					// The skill items are looked up again on every assignment, and each one is
					// initialised, which finds its widgets and sets its icon from its own skill
					// field.
					_skills	= gridSkills.GetComponentsInChildren<Item_Skill>();
					for (Model_Player.Skills skill = Model_Player.Skills.ArmyArmor; skill < Model_Player.Skills.Count; skill++) _skills[(int)skill].Init();
				}
				
				// info must be assigned before the icons and listeners below, since they read it. The
				// previous model's listener is removed first, so only the model shown updates the item.
				if (info != null)	info.currLevelNum.signal.Listener -= OnChangeLevel;
				info	= value;
				
				header					= value.stringHeader;
			
				// Piece sprites are named by adding a suffix to the model's sprite name; for
				// example, a spriteName of Crown gives Crown_1 to Crown_4.
				iconArtefactPiece1Name	= info.spriteName + "_1";
				iconArtefactPiece2Name	= info.spriteName + "_2";
				iconArtefactPiece3Name	= info.spriteName + "_3";
				iconArtefactPiece4Name	= info.spriteName + "_4";
				
				if (buttonCostStars) {
					// Clearing first keeps a single handler when Info is assigned many times. The
					// handler is found by method name, so renaming OnClickButtonCostStars breaks
					// the click.
					buttonCostStars.onClick.Clear();
					buttonCostStars.onClick.Add(new EventDelegate(this, "OnClickButtonCostStars"));
				}
				
				if (buttonCostCoins) {
					buttonCostCoins.onClick.Clear();
					buttonCostCoins.onClick.Add(new EventDelegate(this, "OnClickButtonCostCoins"));
				}
				
				// Subscribing and then calling OnChangeLevel directly draws the current level at
				// once instead of waiting for the next change.
				info.currLevelNum.signal.Listener += OnChangeLevel;
				OnChangeLevel(info.currLevelNum.value);
			}
		}
		
		/// <summary>
		/// Unsubscribing here stops the model from calling into a destroyed row.
		/// </summary>
		private void OnDestroy() {
			if (info != null)	info.currLevelNum.signal.Listener -= OnChangeLevel;
		}
		
		public string header				{ set { if (labelHeader)			labelHeader.text				= value; } }
		public string description			{ set { if (labelDescription)		labelDescription.text			= value; } }
		public string iconArtefactPiece1Name{ set { if (iconArtefactPiece1)		iconArtefactPiece1.spriteName	= value; } }
		public string iconArtefactPiece2Name{ set { if (iconArtefactPiece2)		iconArtefactPiece2.spriteName	= value; } }
		public string iconArtefactPiece3Name{ set { if (iconArtefactPiece3)		iconArtefactPiece3.spriteName	= value; } }
		public string iconArtefactPiece4Name{ set { if (iconArtefactPiece4)		iconArtefactPiece4.spriteName	= value; } }
		/// <summary>
		/// The price text goes to the first UILabel under the button.
		/// </summary>
		public string labelCostCoins		{ set { if (buttonCostCoins && buttonCostCoins.GetComponentInChildren<UILabel>())	buttonCostCoins.GetComponentInChildren<UILabel>().text	= value; } }
		public string labelCostStars		{ set { if (buttonCostStars && buttonCostStars.GetComponentInChildren<UILabel>())	buttonCostStars.GetComponentInChildren<UILabel>().text	= value; } }
		
		private void SetSkill(UILabel label, int point) {
			if (label) {
				label.transform.parent.gameObject.SetActive(point > 0);
				label.text = "+" + point.ToString();
			}
		}
		
		public void OnClickButtonCostStars() {	clickButtonCostStars.Dispatch(info);	}
		public void OnClickButtonCostCoins() {	clickButtonCostCoins.Dispatch(info);	}

		/// <summary>
		/// Example: with currCostCoins at 500, cash of 499 disables the button and 500 enables it.
		/// </summary>
		public void OnChangeCashCoins(int cash) {
			if (buttonCostCoins)	buttonCostCoins.isEnabled	= cash >= info.currCostCoins;
		}
		
		public void OnChangeCashStars(int cash) {
			if (buttonCostStars)	buttonCostStars.isEnabled	= cash >= info.currCostStars;
		}
		
		/// <summary>
		/// A skill item is shown only when the artefact gives that skill more than zero points. If
		/// no skill has points, the description is shown in place of the grid. The grid is then
		/// repositioned so it lays out its children again after the toggles.
		/// </summary>
		public void OnChangeLevel(int level) {
			bool show = true;
			for (Model_Player.Skills skill = Model_Player.Skills.ArmyArmor; skill < Model_Player.Skills.Count; skill++) {
				int val = info.GetSkillPoints(skill);
				if (val > 0) {
					_skills[(int)skill].pointsPlus 	= val;
					show = false;
				}
				NGUITools.SetActive(_skills[(int)skill].gameObject, val > 0);
			}
			
			NGUITools.SetActive(labelDescription.gameObject, show);
			NGUITools.SetActive(gridSkills.gameObject, !show);
			gridSkills.Reposition();
			
			// Both buy buttons are hidden once isMaxLevel is true.
			if (buttonCostCoins) {
				labelCostCoins	= info.currCostCoinsString;
				NGUITools.SetActive(buttonCostCoins.gameObject, !info.isMaxLevel);
			}
			
			if (buttonCostStars) {
				labelCostStars	= info.currCostStarsString;
				NGUITools.SetActive(buttonCostStars.gameObject, !info.isMaxLevel);
			}
			
			Color colorGrey				= Color.gray;
			
			// Pieces up to the current level are white and unlocked, and the rest are grey with
			// their Lock sprite on. Example: level 2 lights pieces 1 and 2 and locks 3 and 4;
			// level 0 locks all four.
			iconArtefactPiece1.color	= level<1 ? colorGrey : Color.white;
			iconArtefactPiece2.color	= level<2 ? colorGrey : Color.white;
			iconArtefactPiece3.color	= level<3 ? colorGrey : Color.white;
			iconArtefactPiece4.color	= level<4 ? colorGrey : Color.white;
			
			// Each piece icon needs a child UISprite named Lock for these lines.
			ShadowTools.Find<UISprite>(iconArtefactPiece1.gameObject, "Lock").enabled = level<1;
			ShadowTools.Find<UISprite>(iconArtefactPiece2.gameObject, "Lock").enabled = level<2;
			ShadowTools.Find<UISprite>(iconArtefactPiece3.gameObject, "Lock").enabled = level<3;
			ShadowTools.Find<UISprite>(iconArtefactPiece4.gameObject, "Lock").enabled = level<4;
			
		}
	}
	
}
