<%@ Control Language="C#" Inherits="PaymentImportRunApplet.PaymentImportRunKeySearch" %>
<ww:SearchGridLayout ID="sglDirectDebitRun" runat="server" Text="Search" Rule="PerformSearch" />
<ww:EditBox ID="ebPaymentImportRunKey" runat="server" Bind="PaymentImportRun.PaymentImportRunKey" />
<ww:Grid ID="gdDirectDebitRun" runat="server">
   <ww:GridColumn ID="gcPaymentImportRunKey" runat="server" Text="Run #" Bind="PaymentImportRun.PaymentImportRunKey" />
   <ww:GridColumn ID="gcFileName" runat="server" Text="File Name" Bind="PaymentImportRun.FileName" />
</ww:Grid>
