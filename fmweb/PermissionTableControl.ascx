<%@ Control language="c#" AutoEventWireup="false" Inherits="Minonex.Services.FileManager.PermissionTableControl" %>
<h3><asp:Label id="Permissionstitle" runat="server" /></h3>
<div><asp:Label id="lable" runat="server" /></div>
<table width="100%"><tr>
<th><asp:Label id="OrganizationUsers1" runat="server" /></th><th><asp:Label id="Read1" runat="server" /></th>
<th><asp:Label id="Write1" runat="server" /></th><th><asp:Label id="Execute1" runat="server" /></th>
<th><asp:Label id="FullControl1" runat="server" /></th></tr></table>
<asp:Panel id="ACLPanel" runat="server" />
<div><asp:Button id="Apply" runat="server" Text="Apply" /></div>
