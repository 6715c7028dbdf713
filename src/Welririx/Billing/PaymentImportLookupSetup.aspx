<%@ Page Language="C#" Inherits="Welririx.Billing.PaymentImportLookupSetup" %>
<ww:NavigationBar ID="NavigationBar1" runat="server" Text="Payment Import Setup" />
<ww:Button ID="Button1" runat="server" Text="Add" Rule="OnClickPaymentImportSetupAdd" />
<ww:Button ID="btnClose" runat="server" Text="Close" Rule="CloseView" />
<ww:GroupArea ID="gaLookupPaymentImportSetup" runat="server" Text="Payment Import Setups" />
<ww:Grid ID="gdLookupPaymentImportSetup" runat="server" Bind="PaymentImportSetups" Rule="OnClickPaymentImportSetupDelete">
   <ww:GridColumn ID="gcPaymentImportSetupKey" runat="server" Text="Setup #" Bind="PaymentImportSetupKey"
      ZoomRule="OnClickPaymentImportSetupUpdate" ZoomColumn="PaymentImportSetupKey" />
   <ww:GridColumn ID="gcTemplateID" runat="server" Text="Template" Bind="TemplateID" />
   <ww:GridColumn ID="gcImportPath" runat="server" Text="Import Path" Bind="ImportPath" />
   <ww:GridColumn ID="gcDefault" runat="server" Text="Default" Bind="IsDefault" />
</ww:Grid>
