namespace Welririx.Billing
{
   using System;
   using Welririx.UI.Web.Controls;

   /// <summary>
   ///   Creates managed ASP.NET Page implementation to be associated with a 
   /// <c>PaymentImportTaskManagerApplet</c> applet class.
   /// </summary>
   public class PaymentImportTaskManager : global::System.Web.UI.UserControl
   {
      #region Control Definitions
      /// <summary>
      ///    Contains a GroupArea inside a UI.  You can have child controls
      ///    associated with this GroupArea control.  This GroupArea serves as a
      ///    coordinating area for child controls to be able to be arranged in a
      ///    visually appealing way on the ASP.NET Page.  Can be one or more type
      ///    GroupArea controls declared including as a child of the other GroupArea
      ///    controls.
      /// </summary>
      protected GroupArea gaBlank;

      /// <summary>
      ///   Used for displaying a message to the user.
      /// </summary>
      protected Label lblMessage;
      #endregion // Control Definitions

      #region Event Handlers

      /// <summary>
      ///    Called each time the page is loaded in the preparation of being output to the browser.
      /// </summary>
      protected void Page_Load(object sender, EventArgs e)
      {
      } // Page_Load
      #endregion Event Handlers
   } // PaymentImportTaskManager
} // Welririx.Billing
