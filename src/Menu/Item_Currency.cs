/*
 * Shows one currency balance and plays an effect and a sound when the balance rises or falls.
 */
using UnityEngine;

namespace MiroLor.Blitz.Menu {
	
	public class Item_Currency : MonoBehaviour {
		
		public			UISprite			spriteIcon;
		public			UILabel				labelCash;
		
		public			ParticleSystem		fxCashUp;
		public			ParticleSystem		fxCashDown;
		
		public			AudioClip			acCashUp;
		public			AudioClip			acCashDown;
		
		/// <summary>
		/// -1 marks that no balance has been shown yet, so the first assignment only sets the label
		/// and plays no effect.
		/// </summary>
		private			int					_cash		= -1;
		
		public int cash {
			set {
				// The format groups thousands and always shows at least one digit, so 12500 shows
				// as 12,500 and 0 shows as 0.
				if (labelCash) labelCash.text = value.ToString("##,0");
				
				// The effect plays only when both the particle system and the clip are set.
				if (_cash != -1 && _cash < value && fxCashUp && acCashUp)
					{	fxCashUp.Play();	AudioSource.PlayClipAtPoint(acCashUp,	Vector3.zero);	} 
					
				if (_cash != -1 && _cash > value && fxCashDown && acCashDown)
					{	fxCashDown.Play();	AudioSource.PlayClipAtPoint(acCashDown,	Vector3.zero);	}
					
				_cash = value;
			}
		}
		
		public string iconName {	set {	if (spriteIcon) spriteIcon.spriteName = value;	}	}
		
		protected void Awake() {
			_cash			= -1;
			// Awake replaces any icon and label set in the inspector with the children named Icon
			// and Cash.
			spriteIcon		= ShadowTools.Find<UISprite>(gameObject, "Icon");
			labelCash		= ShadowTools.Find<UILabel>	(gameObject, "Cash");
		}
	}
	
}
