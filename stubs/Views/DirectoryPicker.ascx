<%-- Stand-in view of the framework's server folder and file picker: the folders or files of a folder. --%>
<%@ Control Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<ww:Grid ID="gdEntries" runat="server">
   <ww:GridColumn ID="gcName" runat="server" Text="Name" Bind="Name" />
</ww:Grid>
