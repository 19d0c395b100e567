/*
 * Example menu row with a product text field and a button that opens the Canvas payment dialog.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    internal class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        public Pay() {}

        protected override void GetGui()
        {
            this.LabelAndTextField("Product: ", ref this.payProduct);

            if (Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        /// <summary>
        /// Pays with action purchaseitem and quantity 1, passing null for the other optional
        /// arguments. The response goes to MenuBase's HandleResult.
        /// </summary>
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
