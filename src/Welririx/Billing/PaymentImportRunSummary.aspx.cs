/*
 * Code-behind for the payment import run summary. It declares the labels for the run key, run
 * status and archived file name, a text template and a label for importing again, and a navigation
 * bar. Page_Load is empty, so it only exposes these controls by ID.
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
using Welririx.Core;

namespace Welririx.Billing
{
    public class PaymentImportRunSummary : Welririx.UI.Web.Controls.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Welririx.UI.Web.Controls.Label lblDelinquencyRun;
        protected Welririx.UI.Web.Controls.Label lblPaymentImportRunKey;
        protected Welririx.UI.Web.Controls.Label lbladded;
        protected Welririx.UI.Web.Controls.Label lblRunStatus;
        protected Welririx.UI.Web.Controls.Label lblArchivedFileName;
        protected Welririx.UI.Web.Controls.Label Label1;
        protected Welririx.UI.Web.Controls.TextTemplate ttImportNew;
        protected Welririx.UI.Web.Controls.Label lblImportNew;
        protected Welririx.UI.Web.Controls.NavigationBar nbCreatePaymentImportRunSummary;

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
