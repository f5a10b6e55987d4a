<%@ Control language="c#" AutoEventWireup="false" Inherits="Minonex.Services.FileManager.FoldersControl" %>
<div><asp:Label id="Foldername1" runat="server" /> <asp:TextBox id="FolderName" runat="server" /> <asp:Button id="NewFolder" runat="server" Text="Create" /></div>
