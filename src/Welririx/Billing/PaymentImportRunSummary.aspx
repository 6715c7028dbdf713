<%@ Page Language="C#" Inherits="Welririx.Billing.PaymentImportRunSummary" %>
<ww:NavigationBar ID="nbCreatePaymentImportRunSummary" runat="server" Text="Payment Import Run Summary" />
<ww:Label ID="lblDelinquencyRun" runat="server" Text="Payment import run #" />
<ww:Label ID="lblPaymentImportRunKey" runat="server" Bind="PaymentImportRun.PaymentImportRunKey" />
<ww:Label ID="lbladded" runat="server" Text="was added with status" />
<ww:Label ID="lblRunStatus" runat="server" Bind="PaymentImportRun.Status" />
<ww:Label ID="Label1" runat="server" Text="The file was archived as" />
<ww:Label ID="lblArchivedFileName" runat="server" Bind="PaymentImportRun.ArchivedFileName" />
<ww:TextTemplate ID="ttImportNew" runat="server" Text="Import New" Rule="OnClickImportNew" />
<ww:Label ID="lblImportNew" runat="server" Text="Import another payment file." />
