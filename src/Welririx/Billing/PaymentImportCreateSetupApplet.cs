/*
 * Drives the window that creates or edits one payment import setup. SetDefaultValues puts two
 * components into CompList: the setup being edited and the collection of all setups. InitView
 * opens the page and, for an existing record, sets its key. InitialLoad then loads the record,
 * fills the collection, decides whether the default checkbox is locked and fills the template
 * drop-down. On save, the import path is checked against the other setups. Then the Processed and
 * Rejected archive folders are created. Only after that is the record updated or inserted, and the
 * window closed.
 */
using System;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.DataStorage;
using Welririx.Core.GlobalConstants;
using Welririx.Core.LogControl;
using Welririx.Core.Services;
using Welririx.Core.SqlServices.o3TierSvcApplication;
using Welririx.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Constants;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System.IO;



namespace Welririx.Billing
{
	public class PaymentImportCreateSetupApplet : ChildVisualApplet
	{
		#region Private Constants

        /// <summary>
        /// CompList IDs for the setup being edited and for the collection of all setups; every
        /// method here fetches the components back by these IDs, so they must match what
        /// SetDefaultValues registers.
        /// </summary>
        private const string m_PAYMENTIMPORTSETUP = "PaymentImportSetup";
        private const string m_PAYMENTIMPORTSETUPS = "PaymentImportSetups";
        /// <summary>
        /// Monikers handed to NewComponent to create the setup, the setup collection and, in
        /// LoadPaymentImportTemplates, the run component that supplies the template list.
        /// </summary>
        private const string m_PAYMENTIMPORTSETUPMoniker = "Welririx.Billing.PaymentImportSetup";
        private const string m_PAYMENTIMPORTSETUPSMoniker = "Welririx.Billing.PaymentImportSetupCollection";
        private const string m_PaymentImportRunMoniker = "Welririx.Billing.PaymentImportRun";
        private const string m_PAGE = "PaymentImportCreateSetup.aspx";
        private const string m_DEFAULTDIRECTORY = "C:\\";
		#endregion
		
	    /// <summary>
	    /// Result codes this applet attaches to its own errors.
	    /// </summary>
	    public struct ResultCodesApplet
	    {
		    /// <summary>
		    /// Codes placed on the Result objects this applet builds, so a caller can tell a
		    /// missing component from a missing control or a failed operation.
		    /// </summary>
		    public const long NULLComponent = 0;
		    public const long NOTFOUNDControl = 1;
		    public const long FAILEDLoad = 2;
		    public const long NOTFOUNDData = 3;
		    public const long FAILEDOperation = 4;
	    }
		#region "Properties"

        protected override string PageUrl
        {
            get 
            { 
                // Builds the page address from the base path, a slash and the page file name, e.g.
                // PagePath "/Billing" gives "/Billing/PaymentImportCreateSetup.aspx".
                return base.PagePath + '/' + m_PAGE;
            }
        }

        #endregion

        #region "overrides: CleanUpStateSettings, SetDefaultValues, OnSubmitVerifyLookupPropertyValues"

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

        }// function CleanUpStateSettings ends here

        /// <summary>
        /// The implementation for this method should be localized to the derived applet.
        /// This method is designed to set any necessary default applet data within the private comp list.
        /// Returns: Result
        /// </summary>	
        protected override Result SetDefaultValues()
        {
            Result l_Result = Result.Success;

            // The two components are created only when the base defaults succeed; a NewComponent
            // result of the wrong type is skipped without an error, and later lookups by ID then
            // report NULLComponent instead.
            l_Result += base.SetDefaultValues();
            if (l_Result.IsSuccess)
            {
                IPaymentImportSetup l_objPaymentImportSetup = ServerApplication.NewComponent(m_PAYMENTIMPORTSETUPMoniker,CurrentUser) as IPaymentImportSetup;
                if (l_objPaymentImportSetup != null)
                {
                    CompList.Add(l_objPaymentImportSetup, m_PAYMENTIMPORTSETUP);
                }
                IPaymentImportSetupCollection l_objPaymentImportSetupCollection = ServerApplication.NewComponent(m_PAYMENTIMPORTSETUPSMoniker,CurrentUser) as IPaymentImportSetupCollection;
                if (l_objPaymentImportSetupCollection != null)
                {
                    CompList.Add(l_objPaymentImportSetupCollection, m_PAYMENTIMPORTSETUPS);
                }
            }

            return l_Result;
        }//function SetDefaultValues ends

        #endregion

        #region "Methods: Init Render"
        /// <summary>
		/// Initializes the PaymentImportCreateSetup Applet.
		/// </summary>
		public PaymentImportCreateSetupApplet()
		{
			
		}//PaymentImportCreateSetupApplet

		/// <summary>
        /// Opens the setup window for the given PaymentImportSetup key.
		/// </summary>
        /// <param name="p_iPaymentImportSetupKey"></param>
		/// <returns>Result</returns>
        public Result InitView(int p_iPaymentImportSetupKey)
        {
            Result l_objResult = Result.Success;

            // The window is opened first, and the key is applied only when opening succeeded, so a
            // failed open leaves the component untouched.
            l_objResult += OpenWindow(this.PageUrl, 950, 325);

            if (l_objResult.IsSuccess)
            {
                // Keys above 1 mean an existing record to edit; any other key leaves the component
                // as freshly created, which RenderPaymentImportSetup and OnSavePaymentImportSetup
                // treat as a new setup.
                if (p_iPaymentImportSetupKey > 1)
                {
                    IPaymentImportSetup l_objPaymentImportSetup = CompList.GetByID(m_PAYMENTIMPORTSETUP) as IPaymentImportSetup;
                    if (l_objPaymentImportSetup != null)
                    {
                        l_objPaymentImportSetup.PaymentImportSetupKey = p_iPaymentImportSetupKey;
                    }
                    else
                    {
                        l_objResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Could not retrieve PaymentImportSetup component from complist in InitView().");
                    }
                }
            }

            return l_objResult;
        }//InitView
		
        /// <summary>
		/// Handles the InitialLoad event.
		/// </summary>
		/// <returns>Result</returns>
		protected override Result InitialLoad()
		{
			Result l_objResult = Result.Success;

            l_objResult += base.InitialLoad();
						
            if (l_objResult.IsSuccess)
            {
                // Rendering runs only when the base initial load succeeded, because it reads the
                // record and fills controls that must already exist.
                l_objResult += RenderPaymentImportSetup();
            }

			return l_objResult;
		}//InitialLoad
			
		/// <summary>
        /// This function calls the lookup applet to populate the import path.
		/// </summary>
		/// <returns>Result</returns>
        public Result OnClickPaymentImportPathPopup()
        {	
            Result l_objResult = Result.Success;

            IPaymentImportSetup l_objPaymentImportSetup = CompList.GetByID(m_PAYMENTIMPORTSETUP) as IPaymentImportSetup;
            if (l_objPaymentImportSetup != null)
            {
                String l_strImportPath = l_objPaymentImportSetup.ImportPath;
				
                // Open a popup to select the import folder
                l_objResult += this.CallChildApplet("Welririx.Core.DataOutput.DirectoryFolderPathSearchApplet", new EventDelegate(OnClosePaymentImportPathPopup), l_strImportPath);
            }
            else
            {
                l_objResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Could not retrieve PaymentImportSetup component from complist in OnClickPaymentImportPathPopup().");
            }
            
            return l_objResult;
        }//OnClickPaymentImportPathPopup

        /// <summary>
        /// This function sets the import path chosen in the lookup applet.
		/// </summary>
		/// <returns>Result</returns>
        public Result OnClosePaymentImportPathPopup(params object[] p_objFolderInfo)
        {
            Result l_objResult = Result.Success;

            // Nothing happens, and success is returned, when the popup hands back no arguments;
            // otherwise only the first argument is used as the chosen folder.
            if (p_objFolderInfo != null && p_objFolderInfo.Length > NullDefault.IntDefault)
            {
                String l_strImportPath = Converter.CastToString(p_objFolderInfo[0]);
                // The last character decides whether a separator is added, e.g. "D:\Pay" becomes
                // "D:\Pay\" while "D:\Pay\" and "D:/Pay/" stay as they are.
                string l_strTemp = l_strImportPath.Substring(l_strImportPath.Length - 1);
                if (l_strTemp != @"\" && l_strTemp != @"/")
                {
                    l_strImportPath += @"\";
                }

                IPaymentImportSetup l_objPaymentImportSetup = CompList.GetByID(m_PAYMENTIMPORTSETUP) as IPaymentImportSetup;
                if (l_objPaymentImportSetup != null)
                {
                    l_objPaymentImportSetup.ImportPath = l_strImportPath;
                }
                else
                {
                    l_objResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Could not retrieve PaymentImportSetup component from complist in OnClosePaymentImportPathPopup().");
                }

                // The archive labels are rewritten only after the path was stored on the
                // component, so they always show the folders under the path that will be saved,
                // e.g. "D:\Pay\Processed" and "D:\Pay\Rejected".
                if (l_objResult.IsSuccess)
                {
                    l_objResult += base.SetControlValue("lblArchivedProcessedFilePath", "The sucessfully processed files would be archived at location<BR> <b>" + l_strImportPath + "Processed</b>");
                    l_objResult += base.SetControlValue("lblArchivedRejectedFilePath", "The rejected files would be archived at location<BR> <b>" + l_strImportPath + "Rejected</b>");
                }
               
            }

            return l_objResult;
        }//OnClosePaymentImportPathPopup

        /// <summary>
        /// This function saves the PaymentImportSetup to the database.
		/// </summary>
		/// <returns>Result</returns>
        public Result OnSavePaymentImportSetup()
        {
            Result l_objResult = Result.Success;

            IPaymentImportSetup l_objPaymentImportSetup = CompList.GetByID(m_PAYMENTIMPORTSETUP) as IPaymentImportSetup;
            if (l_objPaymentImportSetup != null)
            {
                bool l_bDuplicateImportPath = NullDefault.BoolDefault;
                // Validation replaces the running result instead of adding to it; a duplicate path
                // is reported through the out flag and a validation message, and in that case
                // nothing below runs.
                l_objResult = ValidatePaymentImportSetup(l_objPaymentImportSetup, out l_bDuplicateImportPath);
                if (l_objResult.IsSuccess && !l_bDuplicateImportPath)
                {
                    // Both archive folders are created before the database record is written. If
                    // either folder cannot be created, nothing is saved, the window stays open and
                    // an error is returned.
                    bool l_bSuccessfulEnsurePath = EnsureFilePathExists(l_objPaymentImportSetup.ImportPath, @"\Processed");
                    bool l_bSuccessfulEnsurePath2 = EnsureFilePathExists(l_objPaymentImportSetup.ImportPath, @"\Rejected");

                    if(l_bSuccessfulEnsurePath)
                    {
                        if (l_bSuccessfulEnsurePath2)
                        {
                            // Same key rule as InitView: keys above 1 are updated, anything else
                            // is inserted as a new setup.
                            if (l_objPaymentImportSetup.PaymentImportSetupKey > 1)
                            {
                                l_objResult += l_objPaymentImportSetup.UpdatePaymentImportSetup();
                            }
                            else
                            {
                                l_objResult += l_objPaymentImportSetup.CreatePaymentImportSetup();
                            }

                            // The window closes only after a successful update or insert, so a
                            // database error keeps the user's input on screen.
                            if (l_objResult.IsSuccess)
                            {
                                l_objResult += this.CloseView();
                            }
                        }
                    }
                    // Either failed folder adds the error, and then neither the update nor the
                    // insert above has run.
                    if (!l_bSuccessfulEnsurePath || !l_bSuccessfulEnsurePath2)
                    {
                        l_objResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Could not create the Processed or Rejected folder under the import path in OnSavePaymentImportSetup().");
                    }


                }
            }
            else
            {
                l_objResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Could not retrieve PaymentImportSetup component from complist in OnSavePaymentImportSetup().");
            }

            return l_objResult;
        }//OnSavePaymentImportSetup

        /// <summary>
        /// Displays an error message in a messagebox or sets a validation control.
        /// </summary>
        /// <param name="p_strMessageID">The message ID</param>
        /// <param name="p_strControlID">The ID of the control to display the validation message box</param>
        /// <returns>Result</returns>
        private Result DisplayMessage(string p_strMessageID, string p_strControlID)
        {
            Result l_objResult = Result.Success;

            String l_strMsg = NullDefault.StringDefault;
            // The text is looked up by message ID for this applet; if that lookup fails, nothing
            // is shown and a resource error is returned.
            l_objResult += ServerApplication.Strings.LoadLocalString(ref l_strMsg, this, p_strMessageID);

            if (l_objResult.IsSuccess)
            {
                // A control ID equal to NullDefault.StringDefault means no target control, so the
                // text goes to an OK message box; any other ID shows it as the validation message
                // of that control.
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    l_objResult += OpenMessageBox(l_strMsg, CmdShowMessageBox.MessageBoxType.OK);
                }
                else
                {
                    l_objResult += Page.AddCommand(new CmdSetValidationMsg(p_strControlID, l_strMsg));
                }

                // The display error is added on top of whatever failure OpenMessageBox or
                // AddCommand returned, so both appear in the result.
                if (!l_objResult.IsSuccess)
                {
                    l_objResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Display Message failed in DisplayMessage().");
                }
            }
            else
            {
                l_objResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Unable to read resource file in DisplayMessage().");
            }
            
            return l_objResult;
        }//DisplayMessage

        private Result LoadPaymentImportTemplates(IPaymentImportSetup p_objPaymentImportSetup)
        {
            Result l_objResult = Result.Success;

            DropDownBox l_ddbTemplateID = (DropDownBox)this.FindControl("ddbTemplateID");
            if (l_ddbTemplateID != null)
            {
                // For a saved setup the template cannot change: the drop-down gets only the stored
                // TemplateID and is disabled.
                if (p_objPaymentImportSetup.PaymentImportSetupKey > NullDefault.IntDefault)
                {
                    l_ddbTemplateID.Items.Add(new DropDownItem(p_objPaymentImportSetup.TemplateID, p_objPaymentImportSetup.TemplateID, string.Empty));
                    l_ddbTemplateID.Enabled = false;
                }
                else
                {
                    // For a new setup, the full template list is fetched from a run component and
                    // filtered against the templates already used by existing setups.
                    IPaymentImportRun l_objPaymentImportRun = this.NewComponent(m_PaymentImportRunMoniker, CurrentUser) as IPaymentImportRun;
                    if (l_objPaymentImportRun != null)
                    {
                        DataTable l_dtbPaymentImportTemplateList = new DataTable();

                        l_objResult += l_objPaymentImportRun.LoadPaymentImportTemplateList(ref l_dtbPaymentImportTemplateList);

                        if (l_objResult.IsSuccess)
                        {
                            IPaymentImportSetupCollection l_objPaymentImportSetupCollection =
                                CompList.GetByID(m_PAYMENTIMPORTSETUPS) as IPaymentImportSetupCollection;
                            if (l_objPaymentImportSetupCollection != null)
                            {
                                // Each template row is offered only if no setup in the collection
                                // uses it yet. Row ids are upper-cased and trimmed, and the
                                // setup's TemplateID is only upper-cased, so row " abc " matches
                                // TemplateID "ABC". The collection is the one
                                // ValidateDefaultPaymentImportSetup loaded just before this runs.
                                foreach (DataRow l_drRow in l_dtbPaymentImportTemplateList.Rows)
                                {
                                    bool l_boolExists = NullDefault.BoolDefault;
                                    foreach (IPaymentImportSetup l_objPaymentImportSetupItem in l_objPaymentImportSetupCollection)
                                    {
                                        if (Converter.CastToString(l_drRow["id"]).ToUpper().Trim().Equals(l_objPaymentImportSetupItem.TemplateID.ToUpper()))
                                        {
                                            l_boolExists = true;
                                            break;
                                        }
                                    }

                                    if (!l_boolExists)
                                    {
                                        l_ddbTemplateID.Items.Add(new DropDownItem(Converter.CastToString(l_drRow["id"]), Converter.CastToString(l_drRow["id"]), string.Empty));
                                    }
                                }
                            }
                            else
                            {
                                l_objResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "IPaymentImportSetupCollection component is null. ");
                            }
                        }
                        else if (l_objResult.Code == PaymentImportConstants.ResultCodes.NOTFOUND)
                        {
                            l_objResult = DisplayMessage("FILENOTFOUND", NullDefault.StringDefault);
                        }
                        else
                        {
                            l_objResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "General Error to Populate PaymentImportTemplate in PopulateImportTemplateDropDownBox().");
                        }
                    }
                    else
                    {
                        l_objResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "IPaymentImportRun component is null. ");
                    }
                }
                
            }
            else
            {
                l_objResult += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "Could not find the DropDownBox control in LoadPaymentImportTemplates().");
            }


            return l_objResult;
        }//LoadPaymentImportTemplates

        private Result RenderPaymentImportSetup()
        {
            Result l_objResult = Result.Success;

            IPaymentImportSetup l_objPaymentImportSetup = CompList.GetByID(m_PAYMENTIMPORTSETUP) as IPaymentImportSetup;
            if (l_objPaymentImportSetup != null)
            {
                // Only existing records are read from the database; a new setup keeps the values
                // set when it was created.
                if (l_objPaymentImportSetup.PaymentImportSetupKey > 1)
                {
                    l_objResult += l_objPaymentImportSetup.LoadByKey();
                }
            }
            else
            {
                l_objResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Could not retrieve PaymentImportSetup component from complist in RenderPaymentImportSetup().");
            }

            // Order matters: the default check loads the setup collection, and the template filter
            // that follows iterates that loaded collection.
            if (l_objResult.IsSuccess)
            {
                l_objResult += ValidateDefaultPaymentImportSetup(l_objPaymentImportSetup);
            }

            if (l_objResult.IsSuccess)
            {
                l_objResult += LoadPaymentImportTemplates(l_objPaymentImportSetup);
            }

            return l_objResult;
        }//RenderPaymentImportSetup

        private Result ValidateDefaultPaymentImportSetup( IPaymentImportSetup p_objPaymentImportSetup)
        {
            Result l_objResult = Result.Success;

            IPaymentImportSetupCollection l_objPaymentImportSetupCollection =
                CompList.GetByID(m_PAYMENTIMPORTSETUPS) as IPaymentImportSetupCollection;
            if (l_objPaymentImportSetupCollection != null)
            {
                // The collection is reloaded here on each initial load; ValidatePaymentImportSetup
                // later checks duplicates against whatever this load put into it.
                l_objResult += l_objPaymentImportSetupCollection.Load();
                if (l_objResult.IsSuccess )
                {
                    // The setup is forced to be default, and the checkbox is locked, when no
                    // setups exist yet, when an existing setup is edited while exactly one setup
                    // exists, or when it is already the default. For example, with an empty
                    // collection a new setup is always saved as default.
                    if (l_objPaymentImportSetupCollection.Count == 0 || 
                        (l_objPaymentImportSetupCollection.Count == 1 && 
                        p_objPaymentImportSetup.PaymentImportSetupKey > 1) || p_objPaymentImportSetup.IsDefault)
                    {
                        p_objPaymentImportSetup.IsDefault = true;
                        l_objResult += base.SetControlAttribute("chkDefault", "Enabled", false);
                    }               
                }


            }
            else
            {
                l_objResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Could not retrieve PaymentImportSetup Collection component from complist in ValidateDefaultPaymentImportSetup().");
            }

            return l_objResult;
        }//ValidateDefaultPaymentImportSetup

        private Result ValidatePaymentImportSetup(IPaymentImportSetup p_objPaymentImportSetup, out bool p_bDuplicateImportPath)
        {
            Result l_objResult = Result.Success;
            bool l_bDuplicateImportPath = NullDefault.BoolDefault;

            IPaymentImportSetupCollection l_objPaymentImportSetupCollection =
                CompList.GetByID(m_PAYMENTIMPORTSETUPS) as IPaymentImportSetupCollection;
            if (l_objPaymentImportSetupCollection != null)
            {
                // Checks every other setup in the collection, which
                // ValidateDefaultPaymentImportSetup loaded during the initial load.
                foreach (IPaymentImportSetup l_objPaymentImportSetupItem in l_objPaymentImportSetupCollection)
                {
                    // Comparing keys excludes the setup being edited from the check. Paths are
                    // compared ignoring case, as Windows does, so "D:\Pay\" and "d:\pay\" are
                    // the same path.
                    if ((p_objPaymentImportSetup.PaymentImportSetupKey != l_objPaymentImportSetupItem.PaymentImportSetupKey) &&
                        String.Equals(p_objPaymentImportSetup.ImportPath, l_objPaymentImportSetupItem.ImportPath, StringComparison.OrdinalIgnoreCase))
                    {
                        // The first clash sets the flag, puts the DUPLICATEIMPORTPATH message on
                        // the import path edit box and stops, so at most one message is shown.
                        l_bDuplicateImportPath = true;
                        l_objResult += this.DisplayMessage("DUPLICATEIMPORTPATH", "ebImportPath");
                        break;
                    }
                }
            }
            else
            {
                l_objResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Could not retrieve PaymentImportSetup Collection component from complist in ValidateDefaultPaymentImportSetup().");
            }

            // The out flag is set on every path, including when the collection is missing, where
            // it stays at NullDefault.BoolDefault.
            p_bDuplicateImportPath = l_bDuplicateImportPath;
            return l_objResult;
        }

        private bool EnsureFilePathExists(string p_sFilePathInDB, string p_sToAppendFilePath)
        {
            bool l_bSuccessfulEnsurePath = true;
            string l_sFilePath = NullDefault.StringDefault;
            string l_sFilePathInDB = NullDefault.StringDefault;

            //ensure there is a backslash/forwardslash at end of filepath in database
            if (p_sFilePathInDB.EndsWith("\\") || p_sFilePathInDB.EndsWith("/"))
            {
                l_sFilePathInDB = p_sFilePathInDB;
            }
            else
            {
                l_sFilePathInDB = p_sFilePathInDB + "\\";
            }

            string l_sToAppendFilePath = NullDefault.StringDefault;
            //ensure that the file Path does not start with a backslash/forwardslash
            if (p_sToAppendFilePath.StartsWith("\\") || p_sToAppendFilePath.StartsWith("/"))
            {
                l_sToAppendFilePath = p_sToAppendFilePath.Substring(1);
            }
            else
            {
                l_sToAppendFilePath = p_sToAppendFilePath;
            }

            //ensure that file path ends with a backslash/forwardslash
            if (!l_sToAppendFilePath.EndsWith("\\") && !l_sToAppendFilePath.EndsWith("/"))
            {
                //assume file paths are represented by back slashes 
                l_sToAppendFilePath = l_sToAppendFilePath + "\\";
            }

            // Traced for ImportPath "D:\Pay" and @"\Rejected": "D:\Pay\" + "Rejected\" gives
            // "D:\Pay\Rejected\".
            l_sFilePath = l_sFilePathInDB + l_sToAppendFilePath;


            // Any failure Result from EnsurePathExists is reduced to false; its message is not
            // passed on, and OnSavePaymentImportSetup reports its own general folder error
            // instead.
            Result l_result = ServerApplication.EnsurePathExists(l_sFilePath);
            if (!(l_result.IsSuccess))
                l_bSuccessfulEnsurePath = false;

            return l_bSuccessfulEnsurePath;
        }
        #endregion
    }
}
