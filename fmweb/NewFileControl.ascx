<%@ Control language="c#" AutoEventWireup="false" Inherits="Minonex.Services.FileManager.NewFileControl" %>
<div><asp:Label id="FileName1" runat="server" /> <asp:TextBox id="FileNameT" runat="server" /></div>
<div><asp:TextBox id="FileContent" runat="server" TextMode="MultiLine" Rows="15" Columns="70" /></div>
<div><asp:Button id="Save" runat="server" /></div>
