/*
 * A reusable message box with three modes: an OK notice, a yes/no question and a buy offer priced
 * in coins and stars. Each Show call stores a handler object and the method names to call, sets
 * the text and button visibility, then clears any pending callback. A button handler picks one
 * stored name as pending and hides the panel; HidePanelMain then sends that name to the handler
 * object via SendMessage, with the panel's own GameObject as argument, and clears it.
 */
using UnityEngine;
using MiroLor.Blitz;

namespace MiroLor.Blitz
{
	public class View_PanelMessageBox : View_Layout
	{
		public GameObject buttonClose;
		public GameObject buttonAccept;
		public GameObject buttonBuyForStars;
		public GameObject buttonBuyForCoins;

		private GameObject handlerObject;
		private string functionNameOk;
		private string functionNameYes;
		private string functionNameNo;
		/// <summary>
		/// The one name to send on the next hide; empty means nothing is sent, as after any Show
		/// call, a cancel, or a hide not started by a button.
		/// </summary>
		private string functionToActuallyCallOnExit;
		private string functionNameBoughtStandard;
		private string functionNameBoughtStars;


		private void StartAppear()
		{
			functionToActuallyCallOnExit = string.Empty;
		}
		

		public override void HidePanelMain()
		{
			base.HidePanelMain();

			// The callback is sent after base.HidePanelMain, so the handler runs once the panel
			// has started hiding, and then cleared, so closing again sends nothing.
			// DontRequireReceiver means a misspelled or missing method fails silently.
			if (functionToActuallyCallOnExit != null && functionToActuallyCallOnExit.Length > 0)
			{
				handlerObject.SendMessage(functionToActuallyCallOnExit, gameObject, SendMessageOptions.DontRequireReceiver);
				functionToActuallyCallOnExit = string.Empty;
			}
		}


		/// <summary>
		/// The text is a localization key resolved by Localization.Get; the panel needs a direct
		/// child named "Text" with a UILabel, or Find returns null and the call throws.
		/// </summary>
		private void SetText(string text)
		{
			GameObject textObject = gameObject.transform.Find("Text").gameObject;
			string localizeText = Localization.Get(text);
			textObject.GetComponent<UILabel>().text = localizeText;
		}
		
		
		/// <summary>
		/// The name set here is used only by OnButtonOk; names stored by earlier Show calls stay in
		/// their fields but are sent only if their own button is pressed.
		/// </summary>
		public void ShowOk(GameObject handlerObject, string functionNameOk, string text)
		{
			this.handlerObject = handlerObject;
			this.functionNameOk = functionNameOk;

			SetText(text);

			NGUITools.SetActive(buttonClose, true);
			NGUITools.SetActive(buttonAccept, false);

			NGUITools.SetActive(buttonBuyForCoins, false);
			NGUITools.SetActive(buttonBuyForStars, false);
			
			StartAppear();
		}


		public void ShowYesNo(GameObject handlerObject, string functionNameYes, string functionNameNo, string text)
		{
			this.handlerObject = handlerObject;
			this.functionNameYes = functionNameYes;
			this.functionNameNo = functionNameNo;

			SetText(text);

			NGUITools.SetActive(buttonClose, true);
			NGUITools.SetActive(buttonAccept, true);

			NGUITools.SetActive(buttonBuyForCoins, false);
			NGUITools.SetActive(buttonBuyForStars, false);
			
			StartAppear();
		}


		/// <summary>
		/// Hides every child of "Buttons" first, then shows only the two buy buttons and the cancel
		/// button, with each price written as a plain integer, so a price of 120 shows as "120".
		/// </summary>
		public void ShowBuyDialog(
			int price, 
			int priceStars, 
			string caption, 
			GameObject handlerObject, 
			string functionNameBoughtStandard, 
			string functionNameBoughtStars
		)
		{
			this.handlerObject = handlerObject;

			this.functionNameBoughtStandard = functionNameBoughtStandard;
			this.functionNameBoughtStars = functionNameBoughtStars;

			SetText(string.Empty);

			GameObject objectButtons = gameObject.transform.Find("Buttons").gameObject;
			NGUITools.SetActiveChildren(objectButtons, false);

			GameObject objectButton;
			UILabel labelPrice;

			objectButton = ShadowTools.GetChildByName(gameObject, "Button Buy With Coins");
			NGUITools.SetActive(objectButton, true);

			labelPrice = ShadowTools.GetChildByName(objectButton, "Label - Price").GetComponent<UILabel>();
			labelPrice.text = string.Format("{0}", price);

			objectButton = ShadowTools.GetChildByName(gameObject, "Button Buy With Stars");
			NGUITools.SetActive(objectButton, true);

			labelPrice = ShadowTools.GetChildByName(objectButton, "Label - Price").GetComponent<UILabel>();
			labelPrice.text = string.Format("{0}", priceStars);
			
			objectButton = gameObject.transform.Find("Buttons").Find("Button Buy Cancel").gameObject;
			NGUITools.SetActive(objectButton, true);

			StartAppear();
		}


		private void OnButtonOk()
		{
			functionToActuallyCallOnExit = functionNameOk;
			HidePanelMain();			
		}


		private void OnButtonYes()
		{
			functionToActuallyCallOnExit = functionNameYes;
			HidePanelMain();
		}


		private void OnButtonNo()
		{
			functionToActuallyCallOnExit = functionNameNo;
			HidePanelMain();
		}


		private void OnButtonBuyWithCoins()
		{
			functionToActuallyCallOnExit = functionNameBoughtStandard;
			HidePanelMain();
		}


		private void OnButtonBuyWithStars()
		{
			functionToActuallyCallOnExit = functionNameBoughtStars;
			HidePanelMain();
		}


		/// <summary>
		/// Sets no pending name, so the clear done by the Show call stands and the hide sends
		/// nothing.
		/// </summary>
		private void OnButtonBuyCancel()
		{
			HidePanelMain();
		}


		private void OnBlockingWindowHidden()
		{

		}
	}
}
