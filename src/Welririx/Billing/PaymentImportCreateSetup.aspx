<%@ Page Language="C#" Inherits="Welririx.Billing.PaymentImportCreateSetup" %>
<ww:NavigationBar ID="NavigationBar1" runat="server" Text="Payment Import Setup" />
<ww:Button ID="btnSave" runat="server" Text="Save" Rule="OnSavePaymentImportSetup" />
<ww:Button ID="Button1" runat="server" />
<ww:Button ID="btnClose" runat="server" Text="Close" Rule="CloseView" />
<ww:GroupArea ID="gaPaymentImportSetup" runat="server" Text="Setup" />
<ww:DropDownBox ID="ddbTemplateID" runat="server" Bind="PaymentImportSetup.TemplateID" />
<ww:EditBox ID="ebImportPath" runat="server" Bind="PaymentImportSetup.ImportPath" Rule="OnClickPaymentImportPathPopup" />
<ww:CheckBox ID="chkDefault" runat="server" Bind="PaymentImportSetup.IsDefault" />
<ww:Label ID="lblArchivedProcessedFilePath" runat="server" />
<ww:Label ID="lblArchivedRejectedFilePath" runat="server" />
