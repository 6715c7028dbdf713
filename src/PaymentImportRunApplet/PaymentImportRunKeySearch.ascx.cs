namespace PaymentImportRunApplet
{
   using System;
   using Welririx.UI.Web.Controls;

   /// <summary>
   ///   Creates managed ASP.NET Page implementation to be associated with a <c>PaymentImportRunKeySearchApplet</c> applet class.
   /// </summary>
   public class PaymentImportRunKeySearch : global::System.Web.UI.UserControl
   {
      #region Control Definitions

      /// <summary>
      ///    Contains a SearchGridLayout inside a UI.  You can add to this search Layout control
      ///    any edit box for a search input screen.
      /// </summary>
      protected SearchGridLayout sglDirectDebitRun;

      /// <summary>
      ///    EditBox for the payment import run key search input.
      /// </summary>
      protected EditBox ebPaymentImportRunKey;

      /// <summary>
      ///    Grid control for PaymentImportRunKeySearchApplet applet.  Applications that
      ///    instantiate the PaymentImportRunKeySearch control class implement a generic grid to display the search
      ///    results in the applet implementing this control class.
      /// </summary>
      protected Grid gdDirectDebitRun;

      /// <summary>
      ///    GridColumn control for PaymentImportRun within a Grid control which is
      ///    displayed on this search page.
      /// </summary>
      protected GridColumn gcPaymentImportRunKey;

      #endregion // Control Definitions

      #region Event Handlers

      /// <summary>
      ///    Called each time the page is loaded in the preparation of being output to the browser.
      /// </summary>
      protected void Page_Load(object sender, EventArgs e)
      {
      } // Page_Load
      #endregion // Event Handlers
   } // public class PaymentImportRunKeySearch : global::System.Web.UI.UserControl
} // namespace PaymentImportRunApplet
