<%@ Page Language="C#" Inherits="Welririx.Billing.PaymentImportRunPage" %>
<ww:NavigationBar ID="nbPaymentImportRun" runat="server" Text="Payment Import Run" />
<ww:Button ID="btnRUN" runat="server" Text="Run" Rule="OnPaymentImportRunClick" />
<ww:Button ID="btnSpacer" runat="server" />
<ww:Button ID="btnClose" runat="server" Text="Close" Rule="CloseView" />
<ww:GroupArea ID="gaCollectionExportSetup" runat="server" Text="Import File" />
<ww:DropDownBox ID="ddImportFileTemplate" runat="server" Bind="PaymentImportRun.TemplateID" Rule="OnChangeImporteTemplate" Required="true" />
<ww:EditBox ID="ebImpotDirectoryPath" runat="server" Rule="OnImportDirectoryPathPop" Required="true" />
<ww:EditBox ID="ebImportFileName" runat="server" Bind="PaymentImportRun.FileName" Rule="onbtnImportFileClick" Required="true" />
