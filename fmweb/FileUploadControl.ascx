<%@ Control language="c#" AutoEventWireup="false" Inherits="Minonex.Services.FileManager.FileUploadControl" %>
<table>
<tr><th><asp:Label id="Filetobeuploadedtitle" runat="server" /></th><th><asp:Label id="saveastitle1" runat="server" /></th><th></th></tr>
<tr><td><input type="file" id="filename1" runat="server" /></td><td><input type="text" id="savename1" runat="server" /></td><td><asp:Label id="Status1" runat="server" /></td></tr>
<tr><td><input type="file" id="filename2" runat="server" /></td><td><input type="text" id="savename2" runat="server" /></td><td><asp:Label id="Status2" runat="server" /></td></tr>
<tr><td><input type="file" id="filename3" runat="server" /></td><td><input type="text" id="savename3" runat="server" /></td><td><asp:Label id="Status3" runat="server" /></td></tr>
<tr><td><input type="file" id="filename4" runat="server" /></td><td><input type="text" id="savename4" runat="server" /></td><td><asp:Label id="Status4" runat="server" /></td></tr>
<tr><td><input type="file" id="filename5" runat="server" /></td><td><input type="text" id="savename5" runat="server" /></td><td><asp:Label id="Status5" runat="server" /></td></tr>
</table>
<div><asp:Button id="Save" runat="server" /></div>
