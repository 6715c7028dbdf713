<%@ Page Language="C#" Inherits="Welririx.Billing.PaymentImportLookupRun" %>
<ww:Button ID="btnSearch" runat="server" Text="Search" Rule="OnSearchPaymentImportRun" />
<ww:Button ID="btnPrint" runat="server" Text="Print" />
<ww:Button ID="btnSpacer" runat="server" />
<ww:Button ID="btnClear" runat="server" Text="Clear" Rule="OnClickPaymentImportRunClear" />
<ww:Button ID="btnClose" runat="server" Text="Close" Rule="CloseView" />
<ww:GroupArea ID="gaLookup" runat="server" Text="Lookup" />
<ww:EditBox ID="ebPaymentImportRun" runat="server" Rule="OnClickPaymentImportRunPopup" />
<ww:EditBox ID="ebFileName" runat="server" Rule="OnClickPaymentImportRunFilePopup" />
<ww:DropDownBox ID="ddbPaymentImportTemplate" runat="server" />
<ww:EditBox ID="ebInitiatedBy" runat="server" />
<ww:EditBox ID="ebInitiatedOn" runat="server" />
<ww:EditBox ID="ebInitiatedTo" runat="server" />
<ww:DropDownBox ID="ddbRunType" runat="server">
   <ww:DropDownItem ID="DropDownItem3" runat="server" Text="All" Value="All" />
   <ww:DropDownItem ID="DropDownItem4" runat="server" Text="Scheduled" Value="Scheduled" />
   <ww:DropDownItem ID="DropDownItem5" runat="server" Text="One-Off" Value="One-Off" />
</ww:DropDownBox>
<ww:DropDownBox ID="ddbStatus" runat="server">
   <ww:DropDownItem ID="ddiAll" runat="server" Text="All" Value="All" />
   <ww:DropDownItem ID="ddiProcessed" runat="server" Text="Processed" Value="Processed" />
   <ww:DropDownItem ID="ddiRejected" runat="server" Text="Rejected" Value="Rejected" />
</ww:DropDownBox>
<ww:GroupArea ID="gaPenaltyRunResults" runat="server" Text="Payment Import Runs" />
<ww:Grid ID="gdPaymentImportRun" runat="server">
   <ww:GridColumn ID="PaymentImportRunKey" runat="server" Text="Run #" Bind="PaymentImportRunKey" />
   <ww:GridColumn ID="FileName" runat="server" Text="File Name" Bind="FileName" />
   <ww:GridColumn ID="ArchivedFileName" runat="server" Text="Archived File Name" Bind="ArchivedFileName" />
   <ww:GridColumn ID="gcProcessType" runat="server" Text="Process Type" Bind="gcProcessType" />
   <ww:GridColumn ID="StatusEnumColumn" runat="server" Text="Status" Bind="StatusEnumColumn" />
   <ww:GridColumn ID="INITIATEDBY" runat="server" Text="Initiated By" Bind="EmployeeID" />
   <ww:GridColumn ID="InitiateDttm" runat="server" Text="Initiated On" Bind="InitiatedDateTime" />
   <ww:GridColumn ID="BatchExceptionCount" runat="server" Text="Exceptions" Bind="BatchExceptionCount" />
   <ww:GridColumn ID="ExceptionMessage" runat="server" Text="Exception Details" Bind="ExceptionMessage" />
</ww:Grid>
