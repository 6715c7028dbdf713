<%@ Control Language="C#" Inherits="Welririx.Billing.PaymentImportTaskManager" %>
<ww:GroupArea ID="gaBlank" runat="server" />
<ww:Label ID="lblMessage" runat="server" Text="The payment import task needs no configuration." />
