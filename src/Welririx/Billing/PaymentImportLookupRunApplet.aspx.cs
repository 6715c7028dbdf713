/*
 * Drives a lookup page for payment import runs: the filter controls are turned into criteria, a
 * paged single-table select returns the matching runs, and each run row gets a readable status, a
 * process type and child rows describing its payment batches. InitialLoad calls
 * RenderPageWithInitialSetup, which defines the grid's sub-grid columns over an empty child table
 * and fills the template dropdown with All selected. OnSearchPaymentImportRun runs the select and
 * hands the first page to PopulatePaymentImportRunGrid, which builds the child table and passes
 * master and child to LoadPaymentImportRunGrids. LoadPaymentImportRunGrids either lays out the
 * grid's columns or binds the data, depending on whether the grid control is found.
 * AfterDataSourcePage repeats the fill for every later page. The popup handlers copy a value
 * picked in a child search applet back into the control that opened it, and
 * OnClickPaymentImportRunClear resets the edit boxes and dropdowns.
 */
using System; //Basic System Interface
using System.Collections; //C# Collections Interface
using System.Data; //Database/Data Abstraction Interface
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Business;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;



namespace Welririx.Billing
{
    /// <summary>
    /// Page applet whose public On... methods are the page's event handlers; they return a Result,
    /// and failures are mostly reported by adding Terminal results rather than by throwing, with
    /// AfterDataSourcePage as the exception.
    /// </summary>
    public class PaymentImportLookupRunApplet : Welririx.UI.Web.VisualApplet
    {

        #region Static Values and Constants

        /// <summary>
        /// Appended to PagePath by PageUrl; the combined path is what InitView registers as the
        /// view page.
        /// </summary>
        private const string m_PAGEURL = "/PaymentImportLookupRun.aspx";
        /// <summary>
        /// Product family passed with every common-ID criterion and schema load in this class; all
        /// the dotted names below are resolved within it.
        /// </summary>
        private const string m_sProductFamily = "Billing";

                        
        // Child Applets
        private const string m_PAYMENTIMPORTRUNKEYSEARCHAPPLETMoniker = "Welririx.Billing.PaymentImportRunKeySearchApplet";
        /// <summary>
        /// Moniker of the child applet opened by OnClickPaymentImportRunFilePopup, which passes it
        /// the file name currently typed.
        /// </summary>
        private const string m_PAYMENTIMPORTFILESEARCHAPPLETMoniker = "Welririx.Billing.PaymentImportRunFileSearchApplet";
        /// <summary>
        /// Component created in PopulateImportTemplateDropDownBox to read the list of import
        /// templates.
        /// </summary>
        private const string m_PaymentImportRunMoniker = "Welririx.Billing.PaymentImportRun";
        /// <summary>
        /// Opened by OnPaymentBatchInfoViewerClick with a batch key and no close callback.
        /// </summary>
        private const string m_PAYMENTBATCHInfoViewerMoniker = "Welririx.Billing.PaymentBatchInfoViewerApplet";
        
        // Controls
        private const string m_PAYMENTIMPORTTEMPLATEDropdownBox = "ddbPaymentImportTemplate";
        /// <summary>
        /// The dropdown IDs are read when building search criteria and are skipped when their value
        /// is All in any letter case.
        /// </summary>
        private const string m_RUNTYPEDropdownBox = "ddbRunType";
        private const string m_STATUSDropdownBox = "ddbStatus";
		/// <summary>
		/// Read as an int both by the search and by the run key popup, which seeds the child applet
		/// with it.
		/// </summary>
		private const string m_PAYMENTIMPORTRUNEditBox = "ebPaymentImportRun";
        private const string m_INITIATEDBYEditBox = "ebInitiatedBy";
        private const string m_FILENAMEEditBox = "ebFileName";
        /// <summary>
        /// The From and To boxes bound InitiatedDateTime from both sides.
        /// </summary>
        private const string m_INITIATEDONEditBox = "ebInitiatedOn";
        private const string m_INITIATEDTOEditBox = "ebInitiatedTo";
		/// <summary>
		/// Looked up with FindControl and, by decorated name, as a GridState in
		/// LoadPaymentImportRunGrids.
		/// </summary>
		private const string m_PAYMENTIMPORTRUNGrid = "gdPaymentImportRun";
        private const string m_NOTICELOOKUPPAGETitle = "PageTitle";
        
        #endregion

        # region						      Page Results Codes

        /// <summary>
        /// Codes attached to the Terminal results this applet raises, so a caller can tell a
        /// missing component (0) from a failed search or load (1), a bad batch key (2) or a caught
        /// exception (4).
        /// </summary>
        public struct AppletResultCodes
        {
            public const long NULLComponent     = 0;
            public const long FAILEDOperation   = 1;
            public const long NULLControl       = 2;
            public const long NOTFOUNDControl   = 3;
            public const long SYSTEMException   = 4; 
        }

        #endregion

        #region Page Methods

        // Let the applet's architectures knows the URL of this page (Required) 
        protected override string PageUrl
        {
            get
            {
                // Combines the framework's PagePath with this page's file name.
                return PagePath + m_PAGEURL;
            }
        }

        // If the page is ending, remove any stored settings (Optional)
        protected override void CleanUpStateSettings()
        {
            // Nothing is kept beyond what the base class stores, so cleanup is left entirely to
            // it.
            base.CleanUpStateSettings();
        }

        public override Result InitView()
        {
           Result result = Result.Success;
           // The base result is added to a success value, so its severity and description carry
           // through to the caller.
           result += base.SetViewPage(PageUrl);
           return result;
        }

        // Initialize the page's Controls (Required) 
        // *** Note that a search button should be provided when InitialLoad is overridden
        // *** as this normally means the page will be initialized with some data using the search
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            result += base.InitialLoad();
            // Page setup runs only after the base load succeeds, so a failed base load leaves the
            // grid columns and template list unbuilt.
            if(result.IsSuccess)
            {
                result += RenderPageWithInitialSetup();
            }
            return result;
        }

        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            // No defaults of its own; the template dropdown's All default comes from
            // RenderPageWithInitialSetup instead.
            result += base.SetDefaultValues(); 
            return result;
        }

        /// <summary>
        /// Search handler: each filter control that holds a value adds one criterion to stdOp,
        /// selectOp fixes the returned columns, and the select runs over a schema joining the run
        /// to its initiator and schedule. On success the first pager table gets two extra display
        /// columns and is rendered at once; later pages go through AfterDataSourcePage.
        /// </summary>
        public Result OnSearchPaymentImportRun()
        {
            Result result = Result.Success;
            // stdOp collects the filter criteria; selectOp, next, collects the columns to return.
            DBOperativeCollection stdOp = new DBOperativeCollection();
            DBOperativeCollection selectOp = new DBOperativeCollection();
            // PopulatePaymentImportRunGrid reads Status, ScheduleKey and PaymentImportRunKey from
            // the returned rows, so those columns must stay in this list.
            selectOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.PaymentImportRunKey"));
            selectOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.FileName")); 
            selectOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.ArchivedFileName")); 
            // Schedule.ScheduleKey and InitiatedBy.EmployeeID are reachable only because the
            // Schedule and InitiatedBy parts are added to the schema below.
            selectOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.Schedule.ScheduleKey"));
            selectOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.Status"));
            selectOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.InitiatedBy.EmployeeID")); 
            selectOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.InitiatedDateTime"));
            selectOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.BatchExceptionCount"));
            selectOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.ExceptionMessage"));
            	
            int iPaymentImportRunKey = Converter.CastToInt(base.GetControlValueContaining
                (m_PAYMENTIMPORTRUNEditBox));
            // The criterion is added only when the converted key differs from
            // NullDefault.IntDefault.
            if(iPaymentImportRunKey != NullDefault.IntDefault)
            {
                stdOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.PaymentImportRunKey", ComparisonOperator.Equal, iPaymentImportRunKey));
            }
            
            string strFileName = Converter.CastToString(base.GetControlValueContaining
                        (m_FILENAMEEditBox));
            if(strFileName != NullDefault.StringDefault)
            {
                // Matches by prefix, so typing the start of a file name is enough.
                stdOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.FileName", 
                    ComparisonOperator.StartsWith, strFileName));
            }
            
            object objPaymentImportTemplate = base.GetControlValueContaining
                         (m_PAYMENTIMPORTTEMPLATEDropdownBox);
            String strTemplateID;
            // The template filter is dropped when the dropdown value is null or All; the ToUpper
            // comparison makes all, All and ALL equivalent.
            if ((objPaymentImportTemplate != null) && (!(Converter.CastToString(objPaymentImportTemplate).ToUpper().Equals("ALL"))))
            {
                strTemplateID = Converter.CastToString(objPaymentImportTemplate);
                stdOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.TemplateID",ComparisonOperator.Equal, strTemplateID));
            }
            
            String strInitiatedBy = Converter.CastToString(base.GetControlValueContaining
                        (m_INITIATEDBYEditBox));
            if(strInitiatedBy != NullDefault.StringDefault)
            {
                // Employee ID is also a prefix match.
                stdOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.InitiatedBy.EmployeeID", 
                	          ComparisonOperator.StartsWith, strInitiatedBy));
            }
            
            
            object objInitiatedOn = base.GetControlValueContaining
                                                           (m_INITIATEDONEditBox);
            if(objInitiatedOn != null)
            {
            	// Convert.ToDateTime throws FormatException on text that is not a date; a null
            	// value skips the lower bound entirely.
            	DateTime dtmInitiatedOn = Convert.ToDateTime(objInitiatedOn);
                if(dtmInitiatedOn != NullDefault.DateTimeDefault)
            	{	
            		// The lower bound is inclusive, so a run started exactly at this moment is
            		// included.
            		stdOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.InitiatedDateTime", ComparisonOperator.GreaterThanEqual, dtmInitiatedOn));
            	}
            }
            	
            object objInitiatedTo = base.GetControlValueContaining
                                                           (m_INITIATEDTOEditBox);
            if(objInitiatedTo != null)
            {
            	DateTime dtmInitiatedTo = Convert.ToDateTime(objInitiatedTo);
                if(dtmInitiatedTo != NullDefault.DateTimeDefault)
            	{	
            		// A plain date means the whole day, so the range ends at its last moment.
            		if (dtmInitiatedTo.TimeOfDay == TimeSpan.Zero)
            		{
            			// For a To value at midnight, adding one day and subtracting one tick
            			// gives 23:59:59.9999999 of that day, so LessThanEqual still keeps runs
            			// started late that evening; a value that carries a time is used as it is.
            			dtmInitiatedTo = dtmInitiatedTo.AddDays(1).AddTicks(-1);
            		}
            		// Together with the From criterion this forms a closed range on
            		// InitiatedDateTime.
            		stdOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.InitiatedDateTime", ComparisonOperator.LessThanEqual, dtmInitiatedTo));
            	}
            }
            
            
            
            object objRunType = base.GetControlValueContaining
                          (m_RUNTYPEDropdownBox);
            String strRunType;
            if ((objRunType != null) && (!(Converter.CastToString(objRunType).ToUpper().Equals("ALL"))))
            {
                strRunType = Converter.CastToString(objRunType);
                // Any value other than All that is not SCHEDULED, compared without case, is
                // treated as One-Off.
                if (strRunType.ToUpper().Equals("SCHEDULED"))
                {
                    // Scheduled means schedule key greater than 1; key 2 passes, key 1 does not.
                    stdOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.Schedule.Schedulekey", ComparisonOperator.GreaterThan, 1));	
                }
                else
                {
                    // One-Off is schedule key 1 or lower, the complement of the Scheduled test, so
                    // no key matches both choices.
                    stdOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.Schedule.Schedulekey", ComparisonOperator.LessThanEqual, 1));
                }
            }
            
            object objStatus = base.GetControlValueContaining(m_STATUSDropdownBox);
            if((objStatus != null) && (!(Converter.CastToString(objStatus).ToUpper().Equals("ALL"))))
            {
                // The dropdown text must be a PaymentImportStatus member name; Enum.Parse throws
                // ArgumentException otherwise, and this method does not catch it.
                PaymentImportStatus eStatus = (PaymentImportStatus) Enum.Parse(typeof(PaymentImportStatus), 
                	                       	                 Converter.CastToString(objStatus));
                // The enum's integer value is what the Status column is compared against.
                int iStatus = Converter.CastToInt(eStatus);

                if (iStatus != NullDefault.IntDefault)
                {
                    stdOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRun.Status", ComparisonOperator.Equal, iStatus));
                }
            
            }

            // schemaObject starts null and is built up by reference across the three loads below.
            CDBSchema schemaObject = null;
            DataSource dataSourceObject = new DataSource();
            // The provider comes from the current user, as does the one given to the DataSource
            // init.
            SchemaLoader loader = new SchemaLoader(CurrentUser.GetProvider());
            DataSetPager pagerObject = null;

            // Each step runs only while result is still successful, so the first failure skips the
            // rest and falls to the error branch.
            if (result.IsSuccess)
            {
                result += loader.AddToSchemaByCommonID(m_sProductFamily, "PaymentImportRun", ref schemaObject);
            }

            if (result.IsSuccess)
            {
                result += loader.AddToSchemaByCommonID(m_sProductFamily, "PaymentImportRun.InitiatedBy", ref schemaObject);
            }
            
            if (result.IsSuccess)
            {
                result += loader.AddToSchemaByCommonID(m_sProductFamily, "PaymentImportRun.Schedule", ref schemaObject);
            }

            if (result.IsSuccess)
            {
                result += dataSourceObject.Init(schemaObject, CurrentUser.GetProvider());
            }
            if (result.IsSuccess)
            {
                // Returns one flat table through pagerObject; the pager stays null if this step is
                // skipped.
                result += dataSourceObject.Select_AsSingleTable(selectOp, stdOp, ref pagerObject);
            }

            // If search was OK, load grid
            if (result.IsSuccess)
            {
                // The page-change handler is attached before the first render, so each later page
                // is filled the same way as this one.
                pagerObject.Tables[0].AfterPage += new EventHandler<PagerEventArgs>(AfterDataSourcePage);

                pagerObject.Tables[0].DisableAutoPage(); // In AfterDataSourcePage(), set up grid, again
                
                DataColumn coStatusEnum = new DataColumn("StatusEnumColumn", typeof(System.String));
                // Holds the status name written per row by PopulatePaymentImportRunGrid; its
                // caption copies the Status column's so the header matches.
                coStatusEnum.Caption = pagerObject.Tables[0].DataTable.Columns["status"].Caption;
                pagerObject.Tables[0].DataTable.Columns.Add(coStatusEnum);
                
                DataColumn coPayImpRunType = new DataColumn("gcProcessType", typeof(System.String));
                // Holds One-Off or Scheduled per row, derived from ScheduleKey in
                // PopulatePaymentImportRunGrid.
                coPayImpRunType.Caption = "ProcessType";
                pagerObject.Tables[0].DataTable.Columns.Add(coPayImpRunType);

                // Fills and binds the first page now; auto-paging is restored afterwards whether
                // or not this step succeeded.
                result += PopulatePaymentImportRunGrid(pagerObject.Tables[0]);
                // Restore grid's autopaging capability
                pagerObject.Tables[0].EnableAutoPage();
            }
            else
            {
                // Wraps the failure as FAILEDOperation, keeping the earlier description in the
                // message text.
                result += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Terminal, ("Error in PerformSearch()." + result.Description));
            } 
            return result;
        }

        /// <summary>
        /// Runs on each page change of the search table and refills the grid for the new page. The
        /// event signature returns nothing, so a failed Result is thrown as a ResultException
        /// instead of being dropped.
        /// </summary>
        private void AfterDataSourcePage(object sender, PagerEventArgs e)
        {
            Result result = PopulatePaymentImportRunGrid((DataTablePager)e.Pager);
            if (result.HasFailed)
            {
                throw new ResultException(result);
            }
            return;
        }

        public Result OnClickPaymentImportRunPopup()
        {
            Result result = Result.Success;
            int iPaymentImportRunKey = Converter.CastToInt(base.GetControlValueContaining
                (m_PAYMENTIMPORTRUNEditBox));
            // Opens the run key search seeded with the key currently typed and names
            // OnClosePaymentImportRunPopup as its callback; result is replaced, not added, so only
            // the child call's outcome is returned.
            result = CallChildApplet(m_PAYMENTIMPORTRUNKEYSEARCHAPPLETMoniker, new EventDelegate(OnClosePaymentImportRunPopup), iPaymentImportRunKey);
            return result;
        }
        
        public Result OnClosePaymentImportRunPopup(params object[] p_objPaymentImportRun)
        {
            Result result = Result.Success;
            // Close callback of the key search: the first argument must be a GridState; no
            // arguments or anything else leaves the page unchanged.
            if (p_objPaymentImportRun.Length > 0 && p_objPaymentImportRun[0] is GridState)
            {
                GridState grdPaymentImportRunKey = p_objPaymentImportRun[0] as GridState;
                if (grdPaymentImportRunKey != null)
                {
                    // Only the first selected row is used, and at least one row must be selected.
                    GridState.GridRow selectedPaymentImportRun = grdPaymentImportRunKey.SelectedRows[0];
                    int iPaymentImportRunKey = Converter.CastToInt(selectedPaymentImportRun.Cells["PaymentImportRun.PaymentImportRunKey"].Value);
        
                    // Writes to the control named by VContext.SourceID rather than to the run key
                    // box by name.
                    result += this.SetControlValue(VContext.SourceID, iPaymentImportRunKey);
                }
            }
            return result;
        }

        public Result OnClickPaymentImportRunFilePopup()
        {
            Result result = Result.Success;
            string strFilename = Converter.CastToString(base.GetControlValueContaining
                (m_FILENAMEEditBox));
            // Seeds the file search with the file name currently typed;
            // OnClosePaymentImportRunFilePopup receives the pick.
            result = CallChildApplet(m_PAYMENTIMPORTFILESEARCHAPPLETMoniker, new EventDelegate(OnClosePaymentImportRunFilePopup), strFilename);
            return result;
	    }
            
        public Result OnClosePaymentImportRunFilePopup(params object[] p_objPaymentImportRunFile)
        {
        Result result = Result.Success;
        // Same pattern as the run key callback: a GridState first argument is required and the
        // first selected row supplies the value.
        if (p_objPaymentImportRunFile.Length > 0 && p_objPaymentImportRunFile[0] is GridState)
            {
                GridState grdPaymentImportRunFile = p_objPaymentImportRunFile[0] as GridState;
                if (grdPaymentImportRunFile != null)
                {
                    GridState.GridRow selectedPaymentImportRunFile = grdPaymentImportRunFile.SelectedRows[0];
                    // Only the FileName cell is read; the run key cell of the chosen row is not
                    // used here.
                    string strPaymentImportRunFile = Converter.CastToString(selectedPaymentImportRunFile.Cells["PaymentImportRun.FileName"].Value);
            
                    result += this.SetControlValue(VContext.SourceID, strPaymentImportRunFile);
                }
            }
        return result;
        }


        /// <summary>
        /// Zoom handler for the batch number sub-column, which names gcBatchKey as its zoom column.
        /// The key must convert to more than 1 to open the batch viewer; a null key keeps
        /// NullDefault.IntDefault and goes through the same test.
        /// </summary>
        public Result OnPaymentBatchInfoViewerClick(object p_oBatchKey)
        {
            Result result = Result.Success;
            int iBatchKey = NullDefault.IntDefault;
            if (p_oBatchKey != null)
            {
                iBatchKey = Converter.CastToInt(p_oBatchKey);
            }

            if (iBatchKey > 1)
            {
                // Passes null as the callback, so nothing on this page reacts when the viewer
                // closes.
                result = CallChildApplet(m_PAYMENTBATCHInfoViewerMoniker, null, iBatchKey, true);
            }
            else
            {
                // A key of 1 or lower, such as 0 or 1, ends here as a Terminal NULLControl result.
                result += new Result(this, AppletResultCodes.NULLControl, ResultSeverity.Terminal, "Not found Billkey in OnPaymentBatchInfoViewerClick.");
            }
            return result;
        }

        /// <summary>
        /// Resets each control value whose ID contains eb or ddb: edit boxes to
        /// NullDefault.StringDefault and dropdowns to All, the value the search skips.
        /// </summary>
        public Result OnClickPaymentImportRunClear()
        {
            Result result = Result.Success;
    
            IDictionaryEnumerator idEnumerator = VContext.ControlValues.GetEnumerator();
            // IDs are collected first and set in a second pass, so control values are not changed
            // while the enumerator over them is live.
            ArrayList alControlIDs = new ArrayList();
            string strControlID = NullDefault.StringDefault;
            while (idEnumerator.MoveNext())
            {
                strControlID = Converter.CastToString(idEnumerator.Key);

                // IndexOf matches anywhere in the ID, not only as a prefix.
                if (strControlID.IndexOf("eb") != -1 || strControlID.IndexOf("ddb") != -1)
                {
                    alControlIDs.Add(strControlID);
                }
            }
            foreach (object p_objControlID in alControlIDs)
            {
                strControlID = Converter.CastToString(p_objControlID);
                // eb is tested first, so an ID containing both eb and ddb is cleared as an edit
                // box.
                if (strControlID.IndexOf("eb") != -1)
                {
                    result += base.SetControlValueContaining(Converter.CastToString(p_objControlID), NullDefault.StringDefault);
                }
                else if (strControlID.IndexOf("ddb") != -1)
                {
                    result += base.SetControlValueContaining(Converter.CastToString(p_objControlID), "All");
                }
            }
            return result;
        }

        /// <summary>
        /// ReDesign queries for master detail child structure.
        /// </summary>
        private Result PopulatePaymentImportRunGrid(DataTablePager p_dtPaymentImportRunInformation)
        {
            // Fills the StatusEnumColumn and gcProcessType cells of each master row on this page
            // and builds a fresh child table with each run's batch rows; those two columns must
            // already exist, which OnSearchPaymentImportRun ensures. Child load failures are added
            // to result without stopping the loop, while an exception ends it and is recorded as
            // SYSTEMException. The grid is bound only if everything succeeded.
            Result result = Result.Success;
            DataTable dtChild = null;

            // The child table is rebuilt on each call, so it holds only the runs of the page being
            // shown.
            result = InitilizeDatatable(out dtChild);
            if (result.IsSuccess)
            {
                // One details collection is reused for every row; each call below loads it with
                // the current run's key.
                IPaymentImportRunDetailsCollection objPayImportRunDetailsColl = this.NewComponent("Welririx.Billing.PaymentImportRunDetailsCollection", this.CurrentUser) as IPaymentImportRunDetailsCollection;
                if (objPayImportRunDetailsColl != null)
                {
                    try
                    {
                        // Only the rows of the current page are visited.
                        foreach (DataRow dr in p_dtPaymentImportRunInformation.DataTable.Rows)
                        {
                            //Converting the PaymentImportRunDetail Int value into corrresponding ENUM values.
                            dr["StatusEnumColumn"] = Enum.GetName(typeof(PaymentImportStatus), Converter.CastToInt(dr["Status"]));
                            // This is the same split the run type filter uses: schedule key 1
                            // or below means One-Off. Keep it in step with the search criteria, or the
                            // filter and the label will disagree.
                            if (Converter.CastToInt(dr["ScheduleKey"]) <= 1)
                            {
                                // One-Off for schedule key 1 or lower; key 1 gives One-Off, key 5
                                // gives Scheduled.
                                dr["gcProcessType"] = "One-Off";
                            }
                            else
                            {
                                dr["gcProcessType"] = "Scheduled";
                            }

                            //Populating the Child Information to the Child Data Table.
                            result += PopulatePaymentImportRunDetailsChildGrid(objPayImportRunDetailsColl, Converter.CastToInt(dr["PaymentImportRunKey"]), ref dtChild);
                        }
                        //To stop duplicate records
                        p_dtPaymentImportRunInformation.DataTable.AcceptChanges();
                    }
                    catch (Exception ex)
                    {
                        // The exception message is kept in the Terminal result; rows after the
                        // failing one are not processed.
                        result += new Result(this, AppletResultCodes.SYSTEMException, ResultSeverity.Terminal, "Exception occurred in PopulatePaymentImportRunGrid(). " + ex.Message);
                    }
                }
                else
                {
                    // Without the details component no child rows are built and binding is
                    // skipped.
                    result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Terminal, "IPaymentImportRunDetailsCollection component is null. ");
                }

                if (result.IsSuccess)
                {
                    // Master and child reach the grid only when every row was processed without
                    // failure.
                    result += LoadPaymentImportRunGrids(p_dtPaymentImportRunInformation, dtChild);
                }
            }
            return result;
        }
        /// <summary>
        /// Populate child gird information.
        /// </summary>
        private Result PopulatePaymentImportRunDetailsChildGrid(IPaymentImportRunDetailsCollection p_objPayImportRunDetailsColl,int p_PaymentImportRunKey,ref DataTable p_dtChild)
        {
            Result result = Result.Success;
            DBOperativeCollection stdOp = new DBOperativeCollection();
            // Loads the detail records of one run and appends one child row per record to
            // p_dtChild; the run key goes in the last column so the sub-grid can match the row to
            // its master.
            stdOp.Add(new IDOperativeByCommonID(m_sProductFamily, "PaymentImportRunDetails.PaymentImportRun.PaymentImportRunKey", ComparisonOperator.Equal, p_PaymentImportRunKey));
            result += p_objPayImportRunDetailsColl.Load(stdOp);
            // No data found is not an error: the run simply gets no child rows.
            if (result.IsSuccess && (!result.IsNoDataFound))
            {
                try
                {
                    foreach (IPaymentImportRunDetails payImp in p_objPayImportRunDetailsColl)
                    {
                        // Values are positional and must follow the exact order of the eleven
                        // columns created in InitilizeDatatable; an unset PostedDateTime is
                        // written as an empty string instead of the default date.
                        p_dtChild.Rows.Add(payImp.PaymentBatch.Number
                            , payImp.PaymentBatch.BatchKey
                            , payImp.PaymentBatch.Source.Code
                            , payImp.PaymentBatch.PostStatus.ToString()
                            , payImp.PaymentBatch.PostedDateTime.Equals(NullDefault.DateTimeDefault)?"": payImp.PaymentBatch.PostedDateTime.ToString()
                            , payImp.PaymentBatch.BatchCount
                            , payImp.PaymentBatch.BatchAmount
                            , payImp.PaymentBatch.BatchStatus
                            , payImp.PaymentExceptionCount
                            , payImp.ExceptionMessage
                            , payImp.PaymentImportRun.PaymentImportRunKey);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while reading a detail stops this run's rows and is returned
                    // as SYSTEMException.
                    result += new Result(this, AppletResultCodes.SYSTEMException, ResultSeverity.Terminal, "Exception occurred in PopulatePaymentImportRunDetailsChildGrid(). " + ex.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// Initilize the child dataTable.
        /// </summary>
        private Result InitilizeDatatable(out DataTable dtChild)
        {
            Result result = Result.Success;
            // Column names here are the bind names of the sub-grid columns in
            // LoadPaymentImportRunGrids; PaymentImportRunKey is the link back to the master row.
            dtChild = new DataTable();
            try
            {
                dtChild.Columns.Add("gcBatchNumber", typeof(System.String));
                dtChild.Columns.Add("gcBatchKey", typeof(System.Int32));
                dtChild.Columns.Add("gcPayBatchSource", typeof(System.String));
                dtChild.Columns.Add("gcPayBatchPostStatus", typeof(System.String));
                dtChild.Columns.Add("gcPostDateTime", typeof(System.String));
                dtChild.Columns.Add("gcPayBatchCount", typeof(System.Int32));
                dtChild.Columns.Add("gcPayBatchAmount", typeof(System.Decimal));
                dtChild.Columns.Add("gcPayBatchStatus", typeof(System.String));
                dtChild.Columns.Add("gcPaymentExceptionCount", typeof(System.Int32));
                dtChild.Columns.Add("gcPaymentExceptionMessage", typeof(System.String));
                dtChild.Columns.Add("PaymentImportRunKey", typeof(System.Int32));
            }
            catch (Exception ex)
            {
                // The message is the fixed prefix followed directly by the exception text.
                result += new Result(this, AppletResultCodes.SYSTEMException, ResultSeverity.Terminal, "Failed to create Data table" + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Default value for Master Child DataTable.
        /// </summary>
        private Welririx.Core.Result LoadPaymentImportRunGrids(DataTablePager dtMasterPager, DataTable dtChild)
        {
            // Takes one of two paths. When the grid control is found, it adds a sub-column set
            // keyed on PaymentImportRunKey with one column per child table column and binds no
            // data; otherwise it binds the master page and child table through the grid's stored
            // GridState.
            Result result = Result.Success;
            Grid grdPaymentImportRun = this.FindControl(m_PAYMENTIMPORTRUNGrid) as Grid;
            if (grdPaymentImportRun != null)
            {
                if (result.IsSuccess)
                {
                    GridSubColumnBind subGridColumn = new GridSubColumnBind();
                    grdPaymentImportRun.Columns.Add(subGridColumn);
                    // PrimaryColumn is the key shared by a master row and its child rows.
                    subGridColumn.PrimaryColumn = "PaymentImportRunKey";
                    subGridColumn.SortMethod = GridColumnSortMethod.None;
                    GridColumn gscgcBatchNumber = new GridColumn("gcBatchNumber", "Batch #", "gcBatchNumber");
                    gscgcBatchNumber.ToolTip = "Batch #";
                    gscgcBatchNumber.HideAlways = false;
                    gscgcBatchNumber.DataType = DataType.String;
                    gscgcBatchNumber.Format = EditBox.TextFormats.NoFormat;
                    gscgcBatchNumber.SortMethod = GridColumnSortMethod.None;
                    gscgcBatchNumber.UseHTMLEditor = false;
                    // ZoomRule names OnPaymentBatchInfoViewerClick and ZoomColumn names
                    // gcBatchKey, the key that handler checks before opening the viewer.
                    gscgcBatchNumber.ZoomRule = "OnPaymentBatchInfoViewerClick";
                    gscgcBatchNumber.ZoomColumn = "gcBatchKey";
                    gscgcBatchNumber.Width = 100;
                    subGridColumn.Columns.Add(gscgcBatchNumber);
                    GridColumn gscgcBatchKey = new GridColumn("gcBatchKey", "Batch #", "gcBatchKey");
                    // Always hidden; present so the batch number zoom can read the key.
                    gscgcBatchKey.HideAlways = true;
                    gscgcBatchKey.DataType = DataType.String;
                    gscgcBatchKey.Format = EditBox.TextFormats.NoFormat;
                    gscgcBatchKey.SortMethod = GridColumnSortMethod.None;
                    gscgcBatchKey.UseHTMLEditor = false;
                    subGridColumn.Columns.Add(gscgcBatchKey);
                    GridColumn gscgcPayBatchSource = new GridColumn("gcPayBatchSource", "Batch Source", "gcPayBatchSource");
                    gscgcPayBatchSource.ToolTip = "Batch soource";
                    gscgcPayBatchSource.HideAlways = false;
                    gscgcPayBatchSource.DataType = DataType.String;
                    gscgcPayBatchSource.Format = EditBox.TextFormats.NoFormat;
                    gscgcPayBatchSource.SortMethod = GridColumnSortMethod.None;
                    gscgcPayBatchSource.UseHTMLEditor = false;
                    subGridColumn.Columns.Add(gscgcPayBatchSource);
                    GridColumn gscgcPayBatchPostStatus = new GridColumn("gcPayBatchPostStatus", "Posted Status", "gcPayBatchPostStatus");
                    gscgcPayBatchPostStatus.ToolTip = "Posted Status";
                    gscgcPayBatchPostStatus.HideAlways = false;
                    gscgcPayBatchPostStatus.DataType = DataType.String;
                    gscgcPayBatchPostStatus.Format = EditBox.TextFormats.NoFormat;
                    gscgcPayBatchPostStatus.SortMethod = GridColumnSortMethod.None;
                    gscgcPayBatchPostStatus.UseHTMLEditor = false;
                    subGridColumn.Columns.Add(gscgcPayBatchPostStatus);
                    GridColumn gscgcPostDateTime = new GridColumn("gcPostDateTime", "Posted Date", "gcPostDateTime");
                    gscgcPostDateTime.ToolTip = "Posted Date";
                    gscgcPostDateTime.HideAlways = false;
                    gscgcPostDateTime.DataType = DataType.String;
                    gscgcPostDateTime.Format = EditBox.TextFormats.NoFormat;
                    gscgcPostDateTime.SortMethod = GridColumnSortMethod.None;
                    gscgcPostDateTime.UseHTMLEditor = false;
                    subGridColumn.Columns.Add(gscgcPostDateTime);
                    GridColumn gscgcPayBatchCount = new GridColumn("gcPayBatchCount", "Batch Count", "gcPayBatchCount");
                    gscgcPayBatchCount.ToolTip = "Batch Count";
                    gscgcPayBatchCount.HideAlways = false;
                    gscgcPayBatchCount.DataType = DataType.Number;
                    gscgcPayBatchCount.Format = EditBox.TextFormats.Integer;
                    gscgcPayBatchCount.SortMethod = GridColumnSortMethod.None;
                    gscgcPayBatchCount.UseHTMLEditor = false;
                    subGridColumn.Columns.Add(gscgcPayBatchCount);
                    GridColumn gscgcPayBatchAmount = new GridColumn("gcPayBatchAmount", "Batch Amount", "gcPayBatchAmount");
                    gscgcPayBatchAmount.ToolTip = "Batch Amount";
                    gscgcPayBatchAmount.HideAlways = false;
                    // Currency type and format match the Decimal amount column of the child table.
                    gscgcPayBatchAmount.DataType = DataType.Currency;
                    gscgcPayBatchAmount.Format = EditBox.TextFormats.Currency;
                    gscgcPayBatchAmount.SortMethod = GridColumnSortMethod.None;
                    gscgcPayBatchAmount.UseHTMLEditor = false;
                    subGridColumn.Columns.Add(gscgcPayBatchAmount);
                    GridColumn gscgcPayBatchStatus = new GridColumn("gcPayBatchStatus", "Batch Status", "gcPayBatchStatus");
                    gscgcPayBatchStatus.ToolTip = "Batch Status";
                    gscgcPayBatchStatus.HideAlways = false;
                    gscgcPayBatchStatus.DataType = DataType.String;
                    gscgcPayBatchStatus.Format = EditBox.TextFormats.NoFormat;
                    gscgcPayBatchStatus.SortMethod = GridColumnSortMethod.None;
                    gscgcPayBatchStatus.UseHTMLEditor = false;
                    subGridColumn.Columns.Add(gscgcPayBatchStatus);
                    GridColumn gscgcPaymentExceptionCount = new GridColumn("gcPaymentExceptionCount", "Number of Payment Import Exceptions", "gcPaymentExceptionCount");
                    gscgcPaymentExceptionCount.ToolTip = "Total number of payments in the batch which encountered exceptions";
                    gscgcPaymentExceptionCount.HideAlways = false;
                    gscgcPaymentExceptionCount.DataType = DataType.Number;
                    gscgcPaymentExceptionCount.Format = EditBox.TextFormats.Integer;
                    gscgcPaymentExceptionCount.SortMethod = GridColumnSortMethod.None;
                    gscgcPaymentExceptionCount.UseHTMLEditor = false;
                    subGridColumn.Columns.Add(gscgcPaymentExceptionCount);
                    GridColumn gscgcPaymentExceptionMessage = new GridColumn("gcPaymentExceptionMessage", "Exception Details", "gcPaymentExceptionMessage");
                    gscgcPaymentExceptionMessage.ToolTip = "Exception details of all exception Payments in the batch";
                    gscgcPaymentExceptionMessage.HideAlways = false;
                    gscgcPaymentExceptionMessage.DataType = DataType.String;
                    gscgcPaymentExceptionMessage.Format = EditBox.TextFormats.NoFormat;
                    gscgcPaymentExceptionMessage.SortMethod = GridColumnSortMethod.None;
                    // The only sub-column with UseHTMLEditor set.
                    gscgcPaymentExceptionMessage.UseHTMLEditor = true;
                    subGridColumn.Columns.Add(gscgcPaymentExceptionMessage);
                    // Shows the run key in each child row as well.
                    GridColumn gscPaymentImportRunKey = new GridColumn("PaymentImportRunKey", "Run #", "PaymentImportRunKey");
                    gscPaymentImportRunKey.ToolTip = "Payment Import Run #";
                    gscPaymentImportRunKey.HideAlways = false;
                    gscPaymentImportRunKey.DataType = DataType.Number;
                    gscPaymentImportRunKey.Format = EditBox.TextFormats.Integer;
                    gscPaymentImportRunKey.SortMethod = GridColumnSortMethod.None;
                    gscPaymentImportRunKey.UseHTMLEditor = false;
                    subGridColumn.Columns.Add(gscPaymentImportRunKey);
                }
            }
            else
            {
                // The stored grid state is looked up by the decorated grid name.
                GridState GdPaymentImportRunState = this.GetControlValContaining(GetDecoratedName(m_PAYMENTIMPORTRUNGrid)) as GridState;
                if (GdPaymentImportRunState != null)
                {
                    // AddData's result replaces result; the pager is marked clean and the child
                    // table set as sub data before the refresh.
                    result = GdPaymentImportRunState.AddData(dtMasterPager, false, false);
                    dtMasterPager.SetClean();
                    GdPaymentImportRunState.SubDataSource = dtChild;
                    GdPaymentImportRunState.Refresh(true);
                }
            }
            return result;
        }
        /// <summary>
        /// Generic method to create child grid columns
        /// </summary>
        private void CreateChildGridColumns(GridSubColumnBind p_gscbSubGrid, string p_sGridColumnID, string p_sDisplayName, 
            string p_sBind, string p_sToolTip, string p_ZoomRule, string p_ZoomColumn, int p_iWidth, 
            EditBox.TextFormats p_eTextFormat, DataType p_eDataType, bool p_bIsHideAlways, bool p_IsUseHTMLEditor)
        {
            // Builds one sub-grid column from the given settings, with the width taken in pixels,
            // and appends it to p_gscbSubGrid.
            GridColumn gscToBind = new GridColumn(p_sGridColumnID, p_sDisplayName, p_sBind);
            gscToBind.ToolTip = p_sToolTip;
            gscToBind.Width = System.Web.UI.WebControls.Unit.Pixel(p_iWidth);
            gscToBind.Format = p_eTextFormat;
            gscToBind.DataType = p_eDataType;
            gscToBind.HideAlways = p_bIsHideAlways;
            gscToBind.UseHTMLEditor = p_IsUseHTMLEditor;
            gscToBind.ZoomRule = p_ZoomRule;
            gscToBind.ZoomColumn = p_ZoomColumn;
            p_gscbSubGrid.Columns.Add(gscToBind);
        }
        /// <summary>
        /// Polupulate ImportTemplate to the dropDown box.
        /// </summary>
        private Result PopulateImportTemplateDropDownBox(string p_TemplateID)
        {
            // Fills the template dropdown with All followed by one item per template id, then
            // selects p_TemplateID by text; a missing dropdown returns success without changes.
            Result result = Result.Success;
            if (result.IsSuccess)
            {
                DropDownBox dbxPaymentImportTemplate = (DropDownBox)this.FindControl(m_PAYMENTIMPORTTEMPLATEDropdownBox);
                if (dbxPaymentImportTemplate != null)
                {
                    IPaymentImportRun payImp = this.NewComponent(m_PaymentImportRunMoniker, this.CurrentUser) as IPaymentImportRun;
                    if (payImp != null)
                    {
                        DataTable dtPaymentImportTemplate = new DataTable();
                        result += payImp.LoadPaymentImportTemplateList(ref dtPaymentImportTemplate);
                        if (result.IsSuccess)
                        {
                            // All is added first and only after a successful load, so it is the
                            // first choice; the search treats it as no template filter.
                            dbxPaymentImportTemplate.Items.Add(new DropDownItem("All", "All", String.Empty));
                            foreach (DataRow dr in dtPaymentImportTemplate.Rows)
                            {
                                // The id column supplies both the text and the value of each item.
                                dbxPaymentImportTemplate.Items.Add(new DropDownItem(Converter.CastToString(dr["id"]), Converter.CastToString(dr["id"]), String.Empty));
                            }
                            dbxPaymentImportTemplate.SelectedText = p_TemplateID;
                        }
                        else if (result.Code == PaymentImportConstants.ResultCodes.NOTFOUND)
                        {
                            // A not-found code from the template load shows the FILENOTFOUND
                            // message; result is replaced by the message box outcome, so the
                            // not-found code is not returned.
                            result = DisplayMessage("FILENOTFOUND", CmdShowMessageBox.MessageBoxType.Warning);
                        }
                        else
                        {
                            result += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Terminal, "General Error to Populate PaymentImportTemplate in PopulateImportTemplateDropDownBox().");
                        }
                    }
                    else
                    {
                        result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Terminal, "IPaymentImportRun component is null. ");
                    }
                }
            }
            return result;
        }

        private Result DisplayMessage(string p_sMsgID, CmdShowMessageBox.MessageBoxType p_msgType)
        {
            // Shows a message box of the given type, sized 500 by 200. The text starts as the
            // message ID and is swapped for the localized string when the string table exists; a
            // null or empty text shows nothing.
            Result result = Result.Success;
            string strMessageToDisplay = p_sMsgID;

            if (ServerApplication.Strings != null)
            {
                result += base.LoadLocalString(ref strMessageToDisplay, p_sMsgID);
            }

            if (result.IsSuccess && strMessageToDisplay != null && strMessageToDisplay.Length > 0)
            {
                result += base.OpenMessageBox(strMessageToDisplay, p_msgType, 500, 200, true, "", "");
            }
            return result;
        }

        private Result RenderPageWithInitialSetup()
        {
            // First-load setup: an empty child table is built so the grid's sub-columns are
            // defined before any search, then the template list is filled. The null master pager
            // is not used on the path where the grid control is found.
            Result result = Result.Success;
            DataTable dtChild = null;

            result += InitilizeDatatable(out dtChild);
            if (result.IsSuccess)
            {
                result += LoadPaymentImportRunGrids(null, dtChild);
            }

            if (result.IsSuccess)
            {
                // All matches the first dropdown item added in PopulateImportTemplateDropDownBox.
                result += PopulateImportTemplateDropDownBox("All");
            }

            return result;
        }

        #endregion
    }
}
