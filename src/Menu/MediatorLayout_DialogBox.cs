/*
 * Wires the dialog box's OK, YES and NO buttons when it registers and detaches them when it is
 * removed. All three handlers do the same thing: they hide the main panel, so which button was
 * pressed goes nowhere else.
 */
using UnityEngine;

namespace MiroLor.Blitz.Menu
{
	using strange.extensions.mediation.impl;

	/// <summary>
	/// Mediator for the dialog box: each of its buttons closes it.
	/// </summary>
	public class MediatorLayout_DialogBox : Mediator_Layout
	{
		[Inject]
		public ViewLayout_DialogBox view { get; set; }

		public override void OnRegister()
		{
			base.OnRegister();

			view.Init();

			// Each button is paired with the name of its handler method below.
			SetDelegate(view.buttonOK, "OnClickButtonOK");
			SetDelegate(view.buttonYES, "OnClickButtonYES");
			SetDelegate(view.buttonNO, "OnClickButtonNO");
		}

		public override void OnRemove()
		{
			base.OnRemove();

			DelDelegate(view.buttonOK);
			DelDelegate(view.buttonYES);
			DelDelegate(view.buttonNO);
		}

		private void OnClickButtonOK()
		{
			view.HidePanelMain();
		}

		private void OnClickButtonYES()
		{
			view.HidePanelMain();
		}

		private void OnClickButtonNO()
		{
			view.HidePanelMain();
		}
	}
}
