<%@ Control language="c#" AutoEventWireup="false" Inherits="Minonex.Services.FileManager.FileContentTextControl" %>
<div><asp:TextBox id="FileContent" runat="server" TextMode="MultiLine" Rows="20" Columns="70" /></div>
<div><asp:Button id="SaveButton" runat="server" Text="Save" /></div>
