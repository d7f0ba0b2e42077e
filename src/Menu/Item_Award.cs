/*
 * Draws one award row from a Model_Award and keeps it current. Assigning info subscribes
 * OnChangeModel to the model's changeModel signal and redraws at once. Each later signal redraws
 * the icons, level marks, texts and progress bar.
 */
using UnityEngine;

using strange.extensions.signal.impl;

namespace MiroLor.Blitz.Menu {
	
	public class Item_Award : MonoBehaviour {
	
		public		UISprite		iconAward;
		public		UISprite		iconDifficulty;
		public		UISprite		iconLevel1;
		public		UISprite		iconLevel2;
		public		UISprite		iconLevel3;
		public		UISprite		iconLevel4;
		public		UISprite		iconLevel5;
		public		UILabel			labelHeader;
		public		UILabel			labelReward;
		public		UILabel			labelDescription;
		public		UISlider		sliderLevelProgress;
		
		private		Model_Award		_info;

		public Model_Award info {
			get { return _info; }
			set {
				// The previous model's listener is removed, so only the model shown updates the row.
				if (_info != null)	_info.changeModel.Listener -= OnChangeModel;
				_info	= value;
				
				// Listening before the first redraw keeps the row in step with any later change to
				// the model.
				_info.changeModel.Listener += OnChangeModel;
				
				OnChangeModel();
			}
		}
		
		private void OnDestroy() {
			// Unsubscribing here stops the model from calling into a destroyed row.
			if (_info != null)	_info.changeModel.Listener -= OnChangeModel;
		}
		
		public string iconAwardName				{ set { if (iconAward)				iconAward.spriteName		= value; } }
		public string iconDifficultyName		{ set { if (iconDifficulty)			iconDifficulty.spriteName	= value; } }
		public string header					{ set { if (labelHeader)			labelHeader.text			= value; } }
		public string reward					{ set { if (labelReward)			labelReward.text			= value; } }
		public string description				{ set { if (labelDescription)		labelDescription.text		= value; } }
		
		public float sliderLevelProgressValue	{ set { if (sliderLevelProgress)	sliderLevelProgress.value	= value; } }
		
		public void OnChangeModel() {

			iconAwardName				= _info.iconName;
			iconDifficultyName			= _info.iconDifficulty;
			
			// Level marks fill from the left: with currLevelNum at 3, marks 1 to 3 are white and
			// marks 4 and 5 are grey.
			iconLevel1.color			= _info.currLevelNum.value>=1 ? Color.white : Color.gray;
			iconLevel2.color			= _info.currLevelNum.value>=2 ? Color.white : Color.gray;
			iconLevel3.color			= _info.currLevelNum.value>=3 ? Color.white : Color.gray;
			iconLevel4.color			= _info.currLevelNum.value>=4 ? Color.white : Color.gray;
			iconLevel5.color			= _info.currLevelNum.value>=5 ? Color.white : Color.gray;

			header						= _info.stringHeader;
			reward						= _info.stringCurrentReward;
			description					= _info.stringDescription;
			
			// levelPercentComplete is treated as a percentage and scaled to the slider's 0 to 1
			// range, so 75 becomes 0.75.
			sliderLevelProgressValue	= _info.levelPercentComplete*0.01f;
		}
		
	}
	
}
