<%@ Control language="c#" AutoEventWireup="false" Inherits="Minonex.Services.FileManager.GlobalToolBar" %>
<div class="toolbar"><asp:LinkButton id="FolderOperations" runat="server" /> | <asp:LinkButton id="Permissions" runat="server" /></div>
