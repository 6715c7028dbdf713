<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<ww:Button ID="btnClose" runat="server" Text="Close" Rule="CloseView" />
<ww:Label ID="lblNumber" runat="server" Bind="PaymentBatch.Number" />
<ww:Label ID="lblSource" runat="server" Bind="PaymentBatch.Source.Code" />
<ww:Label ID="lblPostStatus" runat="server" Bind="PaymentBatch.PostStatus" />
<ww:Label ID="lblBatchCount" runat="server" Bind="PaymentBatch.BatchCount" />
<ww:Label ID="lblBatchAmount" runat="server" Bind="PaymentBatch.BatchAmount" />
<ww:Label ID="lblBatchStatus" runat="server" Bind="PaymentBatch.BatchStatus" />
