/*
 * Code-behind for the payment import setup window: it declares the server controls on the page and
 * leaves Page_Load empty. The applet that drives this window finds its edit box, template
 * drop-down, default checkbox and two archive labels by the same IDs declared here, so renaming a
 * field breaks those lookups.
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
	public class PaymentImportCreateSetup : Welririx.UI.Web.Controls.Page
	{
		#region "Controls Declarations"

		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button btnSave;
		protected Welririx.UI.Web.Controls.Button Button1;
		protected Welririx.UI.Web.Controls.Button btnClose;
		protected Welririx.UI.Web.Controls.GroupArea gaPaymentImportSetup;
		protected Welririx.UI.Web.Controls.EditBox ebImportPath;
		protected Welririx.UI.Web.Controls.DropDownBox ddbTemplateID;
		protected Welririx.UI.Web.Controls.CheckBox chkDefault;
		protected Welririx.UI.Web.Controls.Label lblArchivedProcessedFilePath;
		protected Welririx.UI.Web.Controls.Label lblArchivedRejectedFilePath;
		#endregion

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
    }
}
