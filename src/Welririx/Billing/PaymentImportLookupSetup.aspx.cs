namespace Welririx.Billing
{
   using System;
   using Welririx.Core;
   using Welririx.Core.Business;
   using Welririx.UI.Web;
   using Welririx.UI.Web.Controls;
   using Welririx.UI.Web.Events;

   /// <summary>
   ///    Page for the <c>PaymentImportLookupSetupApplet</c> applet class that supports lookup of the
   ///    <c>PaymentImportSetup</c> component.
   /// </summary>
   public class PaymentImportLookupSetup : Page
   {
      #region Control Definitions

      /// <summary>
      ///    HtmlForm control used as parent for all ASP.NET controls. Do not
      ///    change name or Applet cannot function.
      /// </summary>
      protected global::System.Web.UI.HtmlControls.HtmlForm form1;

      /// <summary>
      ///    NavigationBar control for PaymentImportLookupSetup applet.
      /// </summary>
      protected NavigationBar NavigationBar1;

      /// <summary>
      ///    Button control for PaymentImportLookupSetup applet.  Used to call an applet command.
      /// </summary>
      protected Button Button1;

      /// <summary>
      ///    Button control for PaymentImportLookupSetup applet.  Used to close the import setup applet.
      /// </summary>
      protected Button btnClose;

      /// <summary>
      ///    GroupArea control for PaymentImportLookupSetup applet.  Displays the groups where a <c>PaymentImportSetup</c>
      ///    component can be selected or deleted.
      /// </summary>
      protected GroupArea gaLookupPaymentImportSetup;

      /// <summary>
      ///    Grid control for PaymentImportLookupSetup applet.  Displayed inside the GroupArea.
      /// </summary>
      protected Grid gdLookupPaymentImportSetup;

      /// <summary>
      ///    GridColumn control for gdLookupPaymentImportSetup control in PaymentImportLookupSetup applet.  A GridColumn
      ///    displayed inside the Grid control that displays the payment import setup key.
      /// </summary>
      protected GridColumn gcPaymentImportSetupKey;

      /// <summary>
      ///    GridColumn control for gdLookupPaymentImportSetup control in PaymentImportLookupSetup applet.  A GridColumn
      ///    displayed inside the Grid control that displays the payment import setup template ID.
      /// </summary>
      protected GridColumn gcTemplateID;

      /// <summary>
      ///    GridColumn control for gdLookupPaymentImportSetup control in PaymentImportLookupSetup applet.  A GridColumn
      ///    displayed inside the Grid control that displays the payment import setup file path.
      /// </summary>
      protected GridColumn gcImportPath;

      /// <summary>
      ///    GridColumn control for gdLookupPaymentImportSetup control in PaymentImportLookupSetup applet.  A GridColumn
      ///    displayed inside the Grid control that displays the payment import setup default information.
      /// </summary>
      protected GridColumn gcDefault;

      #endregion

      #region event handlers for UI

      /// <summary>
      ///    Called each time the page is loaded in the preparation of being output to the browser.
      /// </summary>
      protected void Page_Load(object sender, EventArgs e)
      {
      } // Page_Load

      #endregion // event handlers for UI
   } // public class PaymentImportLookupSetup


   /// <summary>
   ///    Applet class for the <c>PaymentImportLookupSetupApplet</c> which supports lookup of the
   ///    <c>PaymentImportSetup</c> component.
   /// </summary>
   public class PaymentImportLookupSetupApplet : VisualApplet
   {
      #region static variables

      /// <summary>
      ///    Identifier Name to retrieve the <c>IPaymentImportSetupCollection</c> Component 
      ///    from the <c>AppletBase.CompList</c> in this applet class.
      /// </summary>
      private const string m_PAYMENTIMPORTSETUPS = "PaymentImportSetups";

      /// <summary>
      ///    Used to retrieve the PaymentImportSetup component from the application server.
      /// </summary>
      private const string m_PAYMENTIMPORTSETUPMoniker =
         "Welririx.Billing.PaymentImportSetup";

      /// <summary>
      ///    Used to retrieve the PaymentImportSetupCollection component from the application server.
      /// </summary>
      private const string m_PAYMENTIMPORTSETUPSMoniker = 
         "Welririx.Billing.PaymentImportSetupCollection";

      /// <summary>
      ///    asp.net page for this applet
      /// </summary>
      private const string m_PAGE = "PaymentImportLookupSetup.aspx";

      /// <summary>
      ///    asp.net page grid ID
      /// </summary>
      private const string m_GridID = "gdLookupPaymentImportSetup";

      #endregion // static variables

      #region Code generated inheritance methods

      /// <summary>
      ///    This static String identifies the asp.net page that is associated with
      ///    this applet.  This applet expects a coresponding asp.net page named
      ///    PaymentImportLookupSetup.aspx.
      /// </summary>
      protected override string PageUrl
      {
         get
         {
            // PagePath carries no trailing separator here, so the slash is inserted between it and
            // the page name; the run applet instead keeps the slash inside its page constants.
            return PagePath + "/" + m_PAGE;
         }
      } // PageUrl

      /// <summary>
      ///    Releases any state settings going to view state.  The settings will still exist on
      ///    the server for the life of the asp.net page execution.
      /// </summary>
      protected override void CleanUpStateSettings()
      {
         base.CleanUpStateSettings();
      } // CleanUpStateSettings

      #endregion // Code generated inheritance methods

      #region Setup/Initialization Methods

      /// <summary>
      ///    Creates the PaymentImportSetups collection component and adds it to the component list.
      /// </summary>
      /// <returns>
      ///    A <c>Result</c> indicating success or failure.
      /// </returns>
      protected override Result SetDefaultValues()
      {
         Result result = Result.Success;

         // The base defaults run first, and the collection is only created when they succeed, so a
         // failed base setup leaves no collection in CompList.
         result += base.SetDefaultValues();
         if (result.IsSuccess)
         {
            IPaymentImportSetupCollection paymentImportSetups = 
               ServerApplication.NewComponent(m_PAYMENTIMPORTSETUPSMoniker, CurrentUser)
               as IPaymentImportSetupCollection;
            // If the server returns no collection the method still reports success; the missing
            // component only surfaces later as a NULLComponent error from
            // RenderPaymentImportSetups.
            if (paymentImportSetups != null)
            {
               // Registered under m_PAYMENTIMPORTSETUPS so RenderPaymentImportSetups can fetch the
               // same instance on every later grid refresh.
               CompList.Add(paymentImportSetups, m_PAYMENTIMPORTSETUPS);
            }
         }
         return result;
      } // SetDefaultValues

      /// <summary>
      ///    This method is called when the applet needs to set up the user interface for this applet.
      /// </summary>
      /// <returns>
      ///    A <c>Result</c> indicating success or failure.
      /// </returns>
      public override Result InitView()
      {
         Result result = Result.Success;

         result += SetViewPage(PageUrl);

         return result;
      } // InitView


      /// <returns>
      ///    A <c>Result</c> indicating success or failure.
      /// </returns>
      protected override Result InitialLoad()
      {
         Result result = Result.Success;

         result += base.InitialLoad();
         if (result.IsSuccess)
         {
            // The tab title is only set after the base load succeeds, and the grid is only
            // rendered after the title succeeds, so one failure stops every later step.
            result += SetViewTabTitle("Payment Import Setup");
         }
         if (result.IsSuccess)
         {
            result += RenderPaymentImportSetups();
         }

         return result;
      } // InitialLoad


      /// <summary>
      ///    Method called by the parent when the Add PaymentImportSetup hyperlink is clicked.  Will 
      ///    call a child applet that allows the user to add a new PaymentImportSetup.
      /// </summary>
      /// <returns>
      ///    A succeeded or failed result.  It is possible that a non Success result would
      ///    will be returned, but no message seen by the user, because a failure may occur
      ///    because the user canceled the operation.
      /// </returns>
      public Result OnClickPaymentImportSetupAdd()
      {
         Result result = Result.Success;

         // NullDefault.IntDefault is passed as the key so the child applet opens without an
         // existing setup, which is the add case; the update handler passes a real key instead.
         result += CallChildApplet("Welririx.Billing.PaymentImportCreateSetupApplet",
            new EventDelegate(OnClosePaymentImportSetupAdd), NullDefault.IntDefault);

         return result;
      } // OnClickPaymentImportSetupAdd


      /// <summary>
      ///    Used as a close delegate when the <c>PaymentImportCreateSetupApplet</c> is closed.
      ///    After the applet is closed, the results grid is refreshed.
      /// </summary>
      /// <param name="p_objPaymentImportSetups">Parameters passed back by the closed child applet.</param>
      /// <returns>
      ///    A succeeded or failed result.
      /// </returns>
      public Result OnClosePaymentImportSetupAdd(params object[] p_objPaymentImportSetups)
      {
         Result result = Result.Success;

         // The closed child applet may have saved a new setup, so the collection is reloaded and
         // the grid redrawn whatever the child returns.
         result += RenderPaymentImportSetups();

         return result;
      } // OnClosePaymentImportSetupAdd


      /// <summary>
      ///    Called by the parent when the Delete PaymentImportSetup hyperlink is clicked.  Deletes
      ///    the selected PaymentImportSetup unless it is the default one.
      /// </summary>
      /// <returns>
      ///    A succeeded or failed result.  It is possible that a non Success result would
      ///    will be returned, but no message seen by the user, because a failure may occur
      ///    because the user canceled the operation.
      /// </returns>
      public Result OnClickPaymentImportSetupDelete()
      {
         Result result = Result.Success;
         // The grid state is read under the decorated grid name, so the lookup still finds the
         // grid when the applet's control names carry a prefix.
         GridState gsi = GetControlValContaining(GetDecoratedName(m_GridID))
            as GridState;

         // When no grid state is found nothing is deleted, but the grid is still re-rendered at
         // the end of the method.
         if (gsi != null)
         {
            // Get the ID of the record to delete (PaymentImportSetupKey)
            int PaymentImportSetupKey = Converter.CastToInt(gsi.DeletedKeys[0]);

            IPaymentImportSetup ipaymentImportSetup =
               ServerApplication.NewComponent(m_PAYMENTIMPORTSETUPMoniker, CurrentUser) as IPaymentImportSetup;
            if (ipaymentImportSetup != null)
            {
               // The key is set on a fresh component before LoadByKey so the record is reloaded
               // from the server and its IsDefault flag is current.
               ipaymentImportSetup.PaymentImportSetupKey = PaymentImportSetupKey;
               result += ipaymentImportSetup.LoadByKey();
               if (result.IsSuccess)
               {
                  // A successful load can still carry a no-data result, so this check separates a
                  // missing record from a loaded one.
                  if (!result.IsNoDataFound)
                  {
                     // The default setup is never deleted here; the user gets the
                     // DEFAULTPAYMENTIMPORTSETUP message in a message box instead, because an
                     // empty control ID is passed.
                     if (!ipaymentImportSetup.IsDefault)
                     {
                        result += ipaymentImportSetup.Delete();
                     }
                     else
                     {
                        result += DisplayMessage("DEFAULTPAYMENTIMPORTSETUP", NullDefault.StringDefault);
                     }
                  }
                  else
                  {
                     result += new Result(this, ResultCodesApplet.NOTFOUNDData,
                        ResultSeverity.ERROR, "Could not retrieve PaymentImportSetup record in OnClickPaymentImportSetupDelete().");
                  }
               }
               else
               {
                  result += new Result(this, ResultCodesApplet.FAILEDLoad,
                     ResultSeverity.ERROR, "Error loading PaymentImportSetup component in OnClickPaymentImportSetupDelete().");
               }
            }
            else
            {
               result += new Result(this, ResultCodesApplet.NULLComponent,
                  ResultSeverity.ERROR, "Could not retrieve PaymentImportSetup component from CompList in OnClickPaymentImportSetupDelete().");
            }
         }
         // Get the results back from the record set.
         result += RenderPaymentImportSetups();

         return result;
      } // OnClickPaymentImportSetupDelete


      /// <summary>
      ///    Called by the parent when the Update PaymentImportSetup hyperlink is clicked.  Calls
      ///    a child applet that allows the user to update a PaymentImportSetup component.
      /// </summary>
      /// <param name="p_objPaymentImportSetupKey">Required parameter of the type <c>Object</c> used to retrieve the 
      /// specific PaymentImportSetup component associated with the update selection link.</param>
      /// <returns>
      ///    A succeeded or failed result.  It is possible that a non Success result would
      ///    will be returned, but no message seen by the user, because a failure may occur
      ///    because the user canceled the operation.
      /// </returns>
      public Result OnClickPaymentImportSetupUpdate(object p_objPaymentImportSetupKey)
      {
         Result result = Result.Success;

         // Null and non-int keys fall through and return Success without opening the child applet.
         if (!(p_objPaymentImportSetupKey == null))
         {
            if (p_objPaymentImportSetupKey is int)
            {
               // Only keys greater than 1 open the editor, so keys 0 and 1 are silently ignored;
               // the run searches apply the same rule with their "key > 1" filter.
               if (Converter.CastToInt(p_objPaymentImportSetupKey) > 1)
               {
                  result += CallChildApplet("Welririx.Billing.PaymentImportCreateSetupApplet", 
                     new EventDelegate(OnClosePaymentImportSetupUpdate),
                     Converter.CastToInt(p_objPaymentImportSetupKey));
               }
            }
         }
         return result;
      } // OnClickPaymentImportSetupUpdate


      /// <summary>
      ///    Used as a close delegate when the <c>PaymentImportCreateSetupApplet</c> is closed after an update.
      ///    After the applet is closed, the results grid is refreshed.
      /// </summary>
      /// <param name="p_objPaymentImportSetups">Parameters passed back by the closed child applet.</param>
      /// <returns>
      ///    A succeeded or failed result.
      /// </returns>
      public Result OnClosePaymentImportSetupUpdate(params object[] p_objPaymentImportSetups)
      {
         Result result = Result.Success;

         // The update child may have changed the setup, so the grid is reloaded from the server
         // after it closes.
         result += RenderPaymentImportSetups();

         return result;
      } // OnClosePaymentImportSetupUpdate


      #endregion // Setup/Initialization Methods

      #region Helper Methods

      /// <summary>
      ///    Retrieves a locally defined miscellaneous message from the resource file, checks type
      ///    of validation message, and then adds the miscellaneous message to the page output.
      /// </summary>
      /// <param name="p_strMessageID">
      ///   A required string parameter containing the message ID of the local string to retrieve.
      /// </param>
      /// <param name="p_strControlID">
      ///   A required string parameter containing the control ID of the control where to put the message.  If
      ///   empty, the message is presented in a message box to the user.
      /// </param>
      /// <returns>
      ///    A succeeded or failed result.
      /// </returns>
      private Result DisplayMessage(string p_strMessageID, string p_strControlID)
      {
         Result result = Result.Success;
         string localString = NullDefault.StringDefault;

         // Load misc. local string.
         result += ServerApplication.Strings.LoadLocalString(ref localString, this, p_strMessageID);
         if (result.IsSuccess)
         { // If applet specific local string is found, display it.
            // An empty control ID means the message is shown in an error message box; any other ID
            // attaches it as a validation message to that control.
            if (p_strControlID.Equals(NullDefault.StringDefault))
            {
               result += OpenMessageBox(localString, CmdShowMessageBox.MessageBoxType.ERROR);
            }
            else
            {
               result += Page.AddCommand(new CmdSetValidationMsg(p_strControlID, localString));
            }
            // Handle error finding validation control.
            if (!result.IsSuccess)
            {
               result += new Result(this, ResultCodesApplet.FAILEDOperation,
                  ResultSeverity.ERROR, "Display Message failed in DisplayMessage().");
            }
         }
         else
         { // Handle error reading resource for local applet message.
            result += new Result(this, ResultCodesApplet.FAILEDOperation,
               ResultSeverity.ERROR, "Unable to read resource file in DisplayMessage().");
         }

         return result;
      } // DisplayMessage


      /// <summary>
      ///    Loads the PaymentImportSetups collection and renders the Grid with the correct data.
      /// </summary>
      /// <returns>
      ///    A <c>Result</c> indicating success or failure.
      /// </returns>
      private Result RenderPaymentImportSetups()
      {
         Result result = Result.Success;
         IPaymentImportSetupCollection icpaymentImportSetups =
            CompList.GetByID(m_PAYMENTIMPORTSETUPS) as IPaymentImportSetupCollection;
         // The collection is only in CompList when SetDefaultValues managed to create it.
         if (icpaymentImportSetups != null)
         {
            // Load the PaymentImportSetups collection.
            result += icpaymentImportSetups.Load();
            if (result.IsSuccess)
            {
               // Retrieve grid state object from the page controls.
               GridState gsi = GetControlValContaining(GetDecoratedName(m_GridID))
                  as GridState;
               if (gsi != null)
               {
                  // Refresh the grid to reflect the current collection.
                  gsi.Refresh(true);
               }
            }
         }
         else
         {
            result += new Result(this, ResultCodesApplet.NULLComponent,
               ResultSeverity.ERROR, "Could not retrieve PaymentImportSetup Collection component from CompList in RenderPaymentImportSetups().");
         }

         return result;
      } // RenderPaymentImportSetups

      #endregion Helper Methods

      #region Resource Codes
      /// <summary>
      ///    Applet specific results codes.
      /// </summary>
      public struct ResultCodesApplet
      {
         /// <summary>
         ///    operation failed because a component could not be created.
         /// </summary>
         public const long NULLComponent = 0;

         /// <summary>
         ///    UI Control is Null in Form.
         /// </summary>
         public const long NOTFOUNDControl = 1;

         /// <summary>
         ///    Component not loaded.
         /// </summary>
         public const long FAILEDLoad = 2;

         /// <summary>
         ///    Record not found.
         /// </summary>
         public const long NOTFOUNDData = 3;

         /// <summary>
         ///    Operation Failed.
         /// </summary>
         public const long FAILEDOperation = 4;
      } // ResultCodesApplet
      #endregion // Resource Codes
   } // public class PaymentImportLookupSetupApplet
} // namespace Welririx.Billing
