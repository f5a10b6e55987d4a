<%@ Control language="c#" AutoEventWireup="false" Inherits="Minonex.Services.FileManager.RenameControl" %>
<div><asp:Label id="Heading" runat="server" /></div>
<div><asp:Label id="Label1" runat="server" /> <asp:TextBox id="RenameTo" runat="server" /> <asp:Button id="Rename" runat="server" /></div>
<div><asp:Label id="Label2" runat="server" /></div>
