/*
 * Code-behind for the payment import run lookup window. It declares the search controls: edit
 * boxes for the run, initiator and the InitiatedOn and InitiatedTo values, plus drop-downs for
 * template, run type and status, with the status entries ddiAll, ddiProcessed and ddiRejected. It
 * also declares the result grid and its columns, from run key, file name and archived file name
 * through to status, initiator, start time, exception count and exception message. Page_Load is
 * empty, so the class only makes these controls reachable from server code by their IDs.
 */
using System;
using Welririx.UI.Web.SessionState;
using Welririx.UI.Web.Constants;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using Welririx.Core.Business;
using Welririx.Core.DataStorage;

namespace Welririx.Billing
{
	public class PaymentImportLookupRun : Welririx.UI.Web.Controls.Page
	{
		#region Control Declarations

		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected Welririx.UI.Web.Controls.Button btnSearch;
		protected Welririx.UI.Web.Controls.Button btnPrint;
		protected Welririx.UI.Web.Controls.Button btnSpacer;
		protected Welririx.UI.Web.Controls.Button btnClear;
		protected Welririx.UI.Web.Controls.Button btnClose;
		protected Welririx.UI.Web.Controls.GroupArea gaLookup;
		protected Welririx.UI.Web.Controls.EditBox ebPaymentImportRun;
		protected Welririx.UI.Web.Controls.EditBox ebInitiatedBy;
		protected Welririx.UI.Web.Controls.EditBox ebInitiatedOn;
		protected Welririx.UI.Web.Controls.EditBox ebInitiatedTo;
		protected Welririx.UI.Web.Controls.DropDownBox ddbPaymentImportTemplate;
		protected Welririx.UI.Web.Controls.DropDownBox ddbRunType;
		protected Welririx.UI.Web.Controls.DropDownItem DropDownItem3;
		protected Welririx.UI.Web.Controls.DropDownItem DropDownItem4;
		protected Welririx.UI.Web.Controls.DropDownItem DropDownItem5;
		protected Welririx.UI.Web.Controls.DropDownBox ddbStatus;
		protected Welririx.UI.Web.Controls.DropDownItem ddiAll;
		protected Welririx.UI.Web.Controls.DropDownItem ddiProcessed;
		protected Welririx.UI.Web.Controls.DropDownItem ddiRejected;
		protected Welririx.UI.Web.Controls.GroupArea gaPenaltyRunResults;
		protected Welririx.UI.Web.Controls.Grid gdPaymentImportRun;
		/// <summary>
		/// Each GridColumn field is bound by ASP.NET to the grid column in the markup with the same
		/// ID, so renaming one here without renaming it in the markup leaves the field null.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn PaymentImportRunKey;
		protected Welririx.UI.Web.Controls.GridColumn FileName;
		protected Welririx.UI.Web.Controls.GridColumn ArchivedFileName;
		protected Welririx.UI.Web.Controls.GridColumn gcProcessType;
		protected Welririx.UI.Web.Controls.GridColumn StatusEnumColumn;
		protected Welririx.UI.Web.Controls.GridColumn INITIATEDBY;
		protected Welririx.UI.Web.Controls.GridColumn InitiateDttm;
		protected Welririx.UI.Web.Controls.GridColumn BatchExceptionCount;
		protected Welririx.UI.Web.Controls.GridColumn ExceptionMessage;

		#endregion
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
