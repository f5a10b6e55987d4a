<%@ Control language="c#" AutoEventWireup="false" Inherits="Minonex.Services.FileManager.DeleteControl" %>
<div><asp:Label id="Heading" runat="server" /></div>
<div><asp:CheckBox id="ForceDelete" runat="server" /> <asp:Button id="Delete" runat="server" /></div>
