namespace Welririx.Billing
{
   using System;
   using Welririx.Billing;
   using Welririx.Core;
   using Welririx.Core.AccessControl;
   using Welririx.Core.Business;
   using Welririx.Core.Data;
   using Welririx.Resources;
   using Welririx.UI.Web;
   using Welririx.UI.Web.Controls;
   using Welririx.UI.Web.Events;

   /// <summary>
   ///    Page for the <c>PaymentImportRunApplet</c> applet.
   /// </summary>
   public class PaymentImportRunPage : Page
   {
      /// <summary>
      ///    HtmlForm control used as parent for all ASP.NET controls. Do not
      ///    change name or Applet cannot function.
      /// </summary>
      protected global::System.Web.UI.HtmlControls.HtmlForm form1;

      /// <summary>
      ///    A NavigationBar Control used to add navigation bars to the top
      ///    of the output of this applet.
      /// </summary>
      protected NavigationBar nbPaymentImportRun;

      /// <summary>
      ///    A Button Control for the widget layout manager.  Displayed to the user as
      ///    a push button and can have associated behavior such as prompting or confirming
      ///    the user on the click of the button.
      /// </summary>
      protected Button btnRUN;

      /// <summary>
      ///    A Button Control for the widget layout manager.  Displayed to the user as
      ///    a push button and can have associated behavior such as prompting or confirming
      ///    the user on the click of the button.
      /// </summary>
      protected Button btnSpacer;

      /// <summary>
      ///    A Button Control for the widget layout manager.  Displayed to the user as
      ///    a push button and can have associated behavior such as prompting or confirming
      ///    the user on the click of the button.
      /// </summary>
      protected Button btnClose;

      /// <summary>
      ///    A GroupArea Control used to define a rectangular area of the user interface.
      ///    Provides a grouping of screen widgets.
      /// </summary>
      protected GroupArea gaCollectionExportSetup;

      /// <summary>
      ///    The EditBox control that contains the import file name
      /// </summary>
      protected EditBox ebImportFileName;

      /// <summary>
      ///    The EditBox control that contains the import directory path
      /// </summary>
      protected EditBox ebImpotDirectoryPath;

      /// <summary>
      ///    The drop down control that contains the name of the configuration
      ///    for the selected import files
      /// </summary>
      protected DropDownBox ddImportFileTemplate;

      /// <summary>
      ///    Called each time the page is loaded in the preparation of being output to the browser.
      /// </summary>
      protected void Page_Load(object sender, EventArgs e)
      {
      } // Page_Load
   } // public class PaymentImportRunPage 

   /// <summary>
   ///    This applet is used to run a payment import.
   ///    This applet expects a coresponding asp.net page named
   ///    <c>PaymentImportRunPage.aspx</c>.
   /// </summary>
   public class PaymentImportRunApplet : VisualApplet
   {
      #region Static Variables

      /// <summary>
      ///   asp.net page
      /// </summary>
      private const string m_PAYMENTIMPORTRUNPAGE = "/PaymentImportRunPage.aspx";


      /// <summary>
      ///   asp.net page
      /// </summary>
      private const string m_SUMMARYPAGE = "/PaymentImportRunSummary.aspx";

      /// <summary>
      ///    Used as key in the applet's current state store to store the name of current ASP.NET page.
      /// </summary>
      private const string m_CURRENTPAGE_State = "CurrentPage";

      /// <summary>
      ///  Used to retrieve the <c>IPaymentImportRun</c> component from the component list
      /// </summary>
      private const string m_PaymentImportRun = "PaymentImportRun";

      /// <summary>
      ///  Used to retrieve the <c>IPaymentImportSetup</c> component from the component list.
      /// </summary>
      public const string m_PaymentImportSetups = "PaymentImportSetups";

      /// <summary>
      /// FIle applet contain to retrieve the selected directory
      /// </summary>
      private const string m_FIleDirectoryApplet = 
         "Welririx.Core.DataInput.DirectoryFileSearchApplet";

      /// <summary>
      ///   Used to retrieve the <c>IPaymentImportRun</c> from the application server.
      /// </summary>
      private const string m_PaymentImportRunMoniker = 
         "Welririx.Billing.PaymentImportRun";

      /// <summary>
      ///   Used toretrieve the <c>IPaymentImportRunCollection</c> from the application server.
      /// </summary>
      private const string m_PaymentImportRunsMoniker = 
         "Welririx.Billing.PaymentImportRunCollection";

      /// <summary>
      ///  Used to retrieve the <c>IPaymentImportSetupCollection</c> from the application server.
      /// </summary>
      private const string m_PaymentImportSetupsMoniker =
         "Welririx.Billing.PaymentImportSetupCollection";

      /// <summary>
      /// The DropDown control that contains the collection of tempates to choose from
      /// </summary>
      private const string m_DDImportFileTemplate = "ddImportFileTemplate";

      /// <summary>
      /// The Edit control that contains the import directory path
      /// </summary>
      private const string m_EBImpotDirectoryPath = "ebImpotDirectoryPath";

      /// <summary>
      /// The Edit box control that displays the import file path
      /// </summary>
      private const string m_EBFileName = "ebImportFileName";

      /// <summary>
      /// Directory type to return from file search
      /// </summary>
      private const string m_DIRECTROYPATH = "RELATIVEPATH";

      /// <summary>
      /// this is the add mode
      /// </summary>
      private const string m_ADDMode = "ADD";

      /// <summary>
      /// This is the update mode
      /// </summary>
      private const string m_UPDATEMode = "UPDATE";
      #endregion // Static Variables

      #region Code generated inheritance methods

      /// <summary>
      ///    Creates the payment import run component and adds it to the component list.
      /// </summary>
      /// <returns>
      ///    A succeeded or failed result.
      /// </returns>
      protected override Result SetDefaultValues()
      {
         Result result = Result.Success;
         result += base.SetDefaultValues();

         IPaymentImportRun paymentImportRun = 
           NewComponent(m_PaymentImportRunMoniker, CurrentUser) as IPaymentImportRun;
         
         if (paymentImportRun != null) 
         {
            CompList.Add(paymentImportRun, m_PaymentImportRun);
         }
         return result;
         
      } // SetDefaultValues

      /// <summary>
      ///    Releases any state settings going to view state.  The settings will still exist on
      ///    the server for the life of the asp.net page execution.
      /// </summary>
      protected override void CleanUpStateSettings()
      {
         base.CleanUpStateSettings();

         // The current-page marker is cleared with the rest of the state so it does not travel to
         // the browser in view state.
         ClearStateValue(m_CURRENTPAGE_State);
      } // CleanUpStateSettings

      /// <summary>
      ///    Gets the URL of the asp.net page from the applet
      ///    developer for this base applet class.
      /// </summary>
      protected override string PageUrl
      {
         get
         {
            // The page constants begin with "/", so PagePath is joined without an extra separator.
            return PagePath + m_PAYMENTIMPORTRUNPAGE;
         }
      } // PageUrl

      /// <returns>
      ///    A succeeded or failed result.  It is possible that a non Success result will have been
      ///    generated due to lack of permissions so that the user is not permitted to actually display
      ///    the applet.
      /// </returns>
      public override Result InitView()
      {
         Result result = Result.Success;
         result += SetViewPage(PageUrl);
         if (result.IsSuccess)
         {
            // InitialLoad uses this marker to tell the entry page from the summary page; it is
            // only saved when the view page was set.
            SaveStateValue(m_CURRENTPAGE_State, m_PAYMENTIMPORTRUNPAGE);
         }
         return result;  
      } // InitView
      #endregion // Code generated inheritance methods

      #region Applet startup / shutdown

      /// <returns>
      ///    Special <c>Result</c> that is open during data loading phase.
      /// </returns>
      protected override Result InitialLoad()
      {
         Result result = Result.Success;
         result += base.InitialLoad();
         
         // If the state value is null, CastToString is relied on to return a non-null string,
         // otherwise Equals below would throw.
         string currentPage = 
            Converter.CastToString(GetStateValue(m_CURRENTPAGE_State));

         // Template information is only loaded on the entry page, so returning to the summary page
         // does not refill the entry controls.
         if (currentPage.Equals(m_PAYMENTIMPORTRUNPAGE))
         {
            // "DefaultTemplate" makes LoadImportTemplateInformation pick the setup flagged
            // IsDefault rather than match a template ID.
            result += LoadImportTemplateInformation("DefaultTemplate");
         }

         return result;
      } // InitialLoad

      #endregion // Applet startup / shutdown

      #region Applet command event handlers

      /// <summary>
      ///    Runs the payment import for the selected directory and shows the summary page.
      /// </summary>
      /// <returns>
      ///    A succeeded or failed result.  It is possible that a non Success result would
      ///    will be returned, but no message seen by the user, because a failure may occur
      ///    because the user canceled the operation.
      /// </returns>
      public Result OnPaymentImportRunClick()
      {
         Result result = Result.Success;

         // When validation fails, nothing runs and the method returns Success; the validation
         // messages on the controls are the feedback.
         if (ValidatePageControls())
         {
            IPaymentImportRun importRun = 
               CompList.GetByID(m_PaymentImportRun) as IPaymentImportRun;
            if (importRun != null)
            { 
               string importFilesPath = 
                  Converter.CastToString(GetControlValContaining(m_EBImpotDirectoryPath));

               // The employee who started the run is recorded on the run before processing.
               importRun.InitiatedBy.EmployeeID = CurrentUser.Employee.EmployeeID;
               result += importRun.ProcessPaymentImport(importFilesPath);

               // The summary page is shown even when the import failed, and the page marker is
               // switched so a later InitialLoad does not reload the templates.
               result += SetViewPage(PagePath + m_SUMMARYPAGE);
               SaveStateValue(m_CURRENTPAGE_State, m_SUMMARYPAGE);

               if (result.HasFailed)
               {
                  // A failure is replaced by the result of opening the message box, so the caller
                  // sees that result and the error is shown to the user instead.
                  result = OpenMessageBox(result.Description,
                     CmdShowMessageBox.MessageBoxType.ERROR);
               }
            }
            else
            {
               result += new Result(this, ResultCodesApplet.NULLComponent,
                  ResultSeverity.ERROR, "Null PaymentImportRun Object in complist." + result.Description);
            }
         }
         
         return result;
      } // OnPaymentImportRunClick


      /// <summary>
      ///    Allow the user to perform new payment import run
      /// </summary>
      /// <returns>
      ///    A succeeded or failed result.  It is possible that a non Success result would
      ///    will be returned, but no message seen by the user, because the user canceled the
      ///    update operation.
      /// </returns>
      public Result OnClickImportNew()
      {
         Result result = Result.Success;

         // The marker is reset before the page switch so the next InitialLoad loads the default
         // template again.
         SaveStateValue(m_CURRENTPAGE_State, m_PAYMENTIMPORTRUNPAGE);
         result += SetViewPage(PagePath + m_PAYMENTIMPORTRUNPAGE);

         IPaymentImportRun importRun =
            CompList.GetByID(m_PaymentImportRun) as IPaymentImportRun;
         if (importRun != null)
         {
            // The run is cleared so the next import starts without the previous run's data.
            result += importRun.Clear();
         }
         return result;
      } // OnClickImportNew


      /// <summary>
      ///    allows the user to load a file directory pop-up applet
      /// </summary>
      /// <returns>
      ///    A succeeded or failed result.  It is possible that a non Success result would
      ///    will be returned, but no message seen by the user, because the user canceled the
      ///    update operation.
      /// </returns>
      public Result OnImportDirectoryPathPop()
      {
         Result result = Result.Success;
         string dirPath = 
            Converter.CastToString(GetControlValContaining(m_EBImpotDirectoryPath));

         // The current directory text is passed so the directory picker can open at that location.
         result += CallChildApplet(m_FIleDirectoryApplet,
            new EventDelegate(OnCloseImportDirectoryPath), dirPath);
         return result;
      } // OnImportDirectoryPathPop


      /// <summary>
      ///    retrieves the close results from the search and displays 
      ///    the path in the appropriate field.
      /// </summary>
      /// <param name="p_objFileInfo">
      ///    Required object parameter that contains the file path
      /// </param>
      /// <returns>
      ///    A succeeded or failed result.  It is possible that a non Success result would
      ///    will be returned, but no message seen by the user, because the user canceled the
      ///    update operation.
      /// </returns>
      public Result OnCloseImportDirectoryPath(params object[] p_objFileInfo)
      {
         Result result = Result.Success;

         // p_objFileInfo[0] is assumed to be the chosen path. An empty path would make Substring
         // throw, since Length - 1 is then -1.
         if (p_objFileInfo != null && p_objFileInfo.Length > NullDefault.IntDefault)
         {
            string sPath = Converter.CastToString(p_objFileInfo[0]);
            string sEnd = sPath.Substring(sPath.Length - 1);
            // A trailing separator is added only when there is none, so "C:\in" becomes "C:\in\"
            // and "C:\in\" stays as it is.
            if (sEnd != "\\" && sEnd != "/")
            {
               sPath += "\\";
            }

            result += SetControlValueContaining(m_EBImpotDirectoryPath, sPath);
         }

         return result;
      } // OnCloseImportDirectoryPath
      
      
      /// <summary>
      /// Go to file search
      /// </summary>
      /// <returns>
      ///    A succeeded or failed result.  It is possible that a non Success result would
      ///    will be returned, but no message seen by the user, because the user canceled the
      ///    update operation.
      /// </returns>
      public Result onbtnImportFileClick()
      {
         Result result = Result.Success;
         string dirPath = 
            Converter.CastToString(GetControlValContaining(m_EBImpotDirectoryPath));

         // The extra arguments ask the picker for a single file and for the path type named by
         // m_DIRECTROYPATH, which is "RELATIVEPATH".
         result += CallChildApplet(m_FIleDirectoryApplet,
            new EventDelegate(OnCloseImportFile), dirPath, true, m_DIRECTROYPATH);
         return result;
      } // onbtnImportFileClick


      /// <summary>
      ///    retrieves the close results from the search and displays 
      ///    the path in the appropriate field.
      /// </summary>
      /// <param name="p_objFileInfo">
      ///    Required object parameter that contains the file path
      /// </param>
      /// <returns>
      ///    A succeeded or failed result.  It is possible that a non Success result would
      ///    will be returned, but no message seen by the user, because the user canceled the
      ///    update operation.
      /// </returns>
      public Result OnCloseImportFile(params object[] p_objFileInfo)
      {
         Result result = Result.Success;
         if (p_objFileInfo != null && p_objFileInfo.Length > NullDefault.IntDefault )
         {
            // Index 1 is read although the guard only proves at least one element, so a
            // one-element array throws here.
            string sFilePath = Converter.CastToString(p_objFileInfo[1]);
            if (sFilePath.Length > 0)
            {
               // Everything from the last backslash or slash onward is cut off, leaving the folder:
               // "C:\in\pay.csv" becomes "C:\in". A path with neither, such as a relative
               // "pay.csv", is in the folder the picker showed, so the folder box keeps its value.
               int iLastSeparator = sFilePath.LastIndexOfAny(new char[] { '\\', '/' });
               sFilePath = iLastSeparator < 0 ? Converter.CastToString(GetControlValContaining(m_EBImpotDirectoryPath))
                  : sFilePath.Substring(0, iLastSeparator).Trim();
            }

            string sFileName = Converter.CastToString(p_objFileInfo[0]);

            // These names are decorated while OnCloseImportDirectoryPath uses the bare name, so
            // both forms must find the same edit box.
            result += SetControlValueContaining(GetDecoratedName(m_EBImpotDirectoryPath), sFilePath);
            result += SetControlValueContaining(GetDecoratedName(m_EBFileName), sFileName);
         }
         return result;
      } // OnCloseImportFile


      /// <summary>
      ///    reloads the import path based on the selected import template
      /// </summary>
      /// <returns>
      ///    Succeeded or failed result.
      /// </returns>
      public Result OnChangeImporteTemplate()
      {
         Result result = Result.Success;

         IPaymentImportRun run = 
            CompList.GetByID(m_PaymentImportRun) as IPaymentImportRun;
         if (run != null)
         {
            // The run's TemplateID is the value used here, so the drop-down selection must already
            // be bound to the run when this handler fires.
            result += LoadImportTemplateInformation(run.TemplateID);
         }
         else
         {
            result += new Result(this, ResultCodesApplet.NULLComponent,
               ResultSeverity.ERROR, "IPaymentImportRun component is null. " + result.Description);
         }
         return result;
      } // OnChangeImporteTemplate

      #endregion // Applet command event handlers

      #region helper routines

      /// <summary>
      /// This routine to load and display a message
      /// </summary>
      /// <param name="p_sMsgID">message code</param>
      /// <param name="p_msgType">message display type for dialog</param>
      /// <returns>A succeeded or failed result.</returns>
      private Result DisplayMessage(string p_sMsgID,
         CmdShowMessageBox.MessageBoxType p_msgType)
      {
         Result result = Result.Success;
         // The message ID is used as the fallback text, so without a string table the raw ID is
         // still displayed.
         string localString = p_sMsgID;
         if (ServerApplication.Strings != null)
         {
            result += LoadLocalString(ref localString, p_sMsgID);
         }
         if (result.IsSuccess && localString != null && localString.Length > 0)
         {
            // 500 and 200 are the width and height passed for the message box.
            result += OpenMessageBox(localString, p_msgType, 500, 200, true, String.Empty, String.Empty);
         }
         return result;
      } // DisplayMessage

      /// <summary>
      ///    Method to load the import template configuration information.
      /// </summary>
      /// <param name="p_sTemplateID">
      ///    Required template ID, or "DefaultTemplate" for the default setup
      /// </param>
      /// <returns>
      ///    A succeeded or failed result.
      /// </returns>
      private Result LoadImportTemplateInformation(string p_sTemplateID)
      {
         Result result = Result.Success;
         
         // A fresh collection is created on each call instead of using CompList, so the setups are
         // always read from the server.
         IPaymentImportSetupCollection paymentImportSetups = 
            NewComponent(m_PaymentImportSetupsMoniker, CurrentUser) as
               IPaymentImportSetupCollection;

         if (paymentImportSetups != null)
         {  // Load the PaymentImportSetups collection
            result += paymentImportSetups.Load();
            if (result.IsSuccess)
            {
               // An empty setup list produces the NOTFOUNDPAYMENTIMPORTSETUP warning, and the
               // result of showing it replaces the accumulated result.
               if(!result.IsNoDataFound)
               {
                  foreach(IPaymentImportSetup paymentImportSetup in paymentImportSetups)
                  {
                     // The loop stops at the first match. If several setups are flagged default,
                     // the first in collection order wins. If nothing matches, no control is
                     // changed and the method still succeeds.
                     if (p_sTemplateID.Equals("DefaultTemplate") && paymentImportSetup.IsDefault)
                     {       
                        result += SetImportFileAndPath(paymentImportSetup);
                        result += PopulateImportTemplateDropDownBox(paymentImportSetups,
                           paymentImportSetup.TemplateID);
                        break;
                     }
                     else if (paymentImportSetup.TemplateID.ToUpper().
                                 Equals(p_sTemplateID.ToUpper().Trim()))
                     {
                        result += SetImportFileAndPath(paymentImportSetup);
                        result += PopulateImportTemplateDropDownBox(paymentImportSetups,
                           paymentImportSetup.TemplateID);
                        break;
                     }
                  }
               }
               else
               {
                  result = DisplayMessage("NOTFOUNDPAYMENTIMPORTSETUP", 
                     CmdShowMessageBox.MessageBoxType.WARNING);
               }
            }
            else
            {
               result += new Result(this, ResultCodesApplet.FAILEDLoad,
                  ResultSeverity.ERROR, "Failed to load PaymentImportSetupCollection object in LoadDefaultImportTemplateInformation.");
            }
         }
         return result;
      } // LoadImportTemplateInformation


      /// <summary>
      ///    Shows the import path of the given setup in the import directory field.
      /// </summary>
      /// <param name="p_objPaymentImportSetup">The payment import setup to display.</param>
      /// <returns>A succeeded or failed result.</returns>
      private Result SetImportFileAndPath(IPaymentImportSetup p_objPaymentImportSetup)
      {
         Result result = Result.Success;

         result += SetControlValueContaining(GetDecoratedName(m_EBImpotDirectoryPath), 
            p_objPaymentImportSetup.ImportPath);

         return result;
      } // SetImportFileAndPath


      /// <summary>
      ///    Fills the import template drop down with the template IDs and selects the given one.
      /// </summary>
      /// <param name="p_objPaymentImportSetups">The payment import setups to list.</param>
      /// <param name="p_TemplateID">The template ID to select.</param>
      /// <returns>A succeeded or failed result.</returns>
      private Result PopulateImportTemplateDropDownBox(
         IPaymentImportSetupCollection p_objPaymentImportSetups, string p_TemplateID)
      {
         Result result = Result.Success;

         DropDownBox ddTemplate = (DropDownBox)FindControl(m_DDImportFileTemplate);
         if (ddTemplate != null)
         {
            // The list is cleared first, so a page loaded again or a template changed does not
            // add every template a second time.
            ddTemplate.Items.Clear();
            foreach (IPaymentImportSetup paymentImportSetup in p_objPaymentImportSetups)
            {
               ddTemplate.Items.Add(new DropDownItem(paymentImportSetup.TemplateID,
                  paymentImportSetup.TemplateID, String.Empty));
            }
            // The item is selected by its text, which is the template ID because the text and
            // value are the same.
            ddTemplate.SelectedText = p_TemplateID;
         }
         return result;
      } // PopulateImportTemplateDropDownBox

      #endregion // helper routines

      #region ResultCodes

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
         ///    Save state value is invalid.
         /// </summary>
         public const long NULLCODE = 2;

         /// <summary>
         ///    Component not loaded.
         /// </summary>
         public const long FAILEDLoad = 3;

         /// <summary>
         ///    Save state object null.
         /// </summary>
         public const long NULLSAVESTATE = 4;
 
         /// <summary>
         ///    Operation Failed.
         /// </summary>
         public const long FAILEDOperation = 5;
      } // ResultCodesApplet

      #endregion ResultCodes
   } // PaymentImportRunApplet
} // namespace Welririx.Billing
