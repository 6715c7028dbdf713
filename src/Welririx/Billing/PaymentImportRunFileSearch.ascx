<%@ Control Language="C#" Inherits="PaymentImportRunApplet.PaymentImportRunFileSearch" %>
<ww:SearchGridLayout ID="sglDirectDebitRun" runat="server" Text="Search" Rule="PerformSearch" />
<ww:EditBox ID="ebPaymentImportRunFile" runat="server" Bind="PaymentImportRun.FileName" />
<ww:Grid ID="gdDirectDebitRun" runat="server">
   <ww:GridColumn ID="gcPaymentImportRunKey" runat="server" Text="Run #" Bind="PaymentImportRun.PaymentImportRunKey" />
   <ww:GridColumn ID="gcFileName" runat="server" Text="File Name" Bind="PaymentImportRun.FileName" />
</ww:Grid>
