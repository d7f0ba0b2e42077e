/*
 * Drives the tutorial overlay. Each frame it sizes a square clip region on the fill panel from the
 * cursor's alpha. OnTap and OnMove play their effects. Showing or hiding the main panel also plays
 * the fill panel's tweener forward or in reverse.
 */
using UnityEngine;

namespace MiroLor.Blitz.Game
{
	public class ViewLayout_Tutorial : View_Layout 
	{
		public UIPanel panelFill;
		public UISprite cursor;
		public UISprite head;
		public UILabel text;
		public Animator animator;
		public GameObject blocker;
		public ParticleSystem fxTap;
		public ParticleSystem fxMove;
		public AudioClip acTap;

		public override void Init()
		{
			base.Init();
			
			animator = GetComponent<Animator>();
		}

		protected void Update()
		{
			if (panelFill && cursor)
			{
				// The clip is a square of side 300 × cursor alpha centred at (-12, 30): alpha 0.5
				// gives 150 by 150, and alpha 0 collapses it.
				panelFill.baseClipRegion = new Vector4(-12.0f, 30.0f, 300.0f * cursor.alpha, 300.0f * cursor.alpha);
			}
		}
		
		public void OnTap()
		{
			if (fxTap)
			{
				fxTap.Emit(1);
			}
			
			if (acTap)
			{
				AudioSource.PlayClipAtPoint(acTap, Vector3.zero);
			}
		}
		
		public void OnMove()
		{
			if (fxMove)
			{
				fxMove.Play();
			}
		}

		public override void ShowPanelMain()
		{
			base.ShowPanelMain();
			
			if (panelFill == null)
			{
				return;
			}
			
			// Only showing activates the fill panel. Hiding plays its tween in reverse and leaves
			// it active.
			NGUITools.SetActiveSelf(panelFill.gameObject, true);

			if (panelFill.GetComponent<UITweener>())
			{
				panelFill.GetComponent<UITweener>().PlayForward();
			}
		}

		public override void HidePanelMain()
		{
			base.HidePanelMain();
			
			if (panelFill == null)
			{
				return;
			}
			
			if (panelFill.GetComponent<UITweener>())
			{
				panelFill.GetComponent<UITweener>().PlayReverse();
			}
		}
	}
}
