/*
 * Holds a dialog box's OK, YES and NO buttons; Init only calls the base.
 */
using UnityEngine;

namespace MiroLor.Blitz.Menu
{
	public class ViewLayout_DialogBox : View_Layout
	{
		public UIButton buttonOK;
		public UIButton buttonYES;
		public UIButton buttonNO;

		public override void Init()
		{
			base.Init();
		}
	}
}
