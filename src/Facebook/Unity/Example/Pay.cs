/*
 * Shows a product text field and a button that calls Facebook canvas Pay for that product with
 * action "purchaseitem" and quantity 1, sending the result to HandleResult.
 */
using Facebook.Unity;
using UnityEngine;

namespace Facebook.Unity.Example
{
	class Pay : MenuBase
	{
		private string payProduct = string.Empty;

		protected override void GetGui()
		{

			this.LabelAndTextField("Product: ", ref this.payProduct);
			if (this.Button("Call Pay"))
			{
				this.CallFBPay();
			}

			GUILayout.Space(10);
		}

		private void CallFBPay()
		{
			FB.Canvas.Pay(
			  this.payProduct,
			  "purchaseitem",
				1,
			  null,
			  null,
			  null,
			  null,
			  null,
			  this.HandleResult);
		}
	}
}
