<%@ Control language="c#" AutoEventWireup="false" Inherits="Minonex.Services.FileManager.GlobalStatusBarControl" %>
<div class="statusbar"><asp:Label id="Notification" runat="server" />
<div id="StatusError"><asp:Image id="StatusImage1" runat="server" /> <asp:Label id="StatusLabel1" runat="server" /></div>
<div id="StatusWarning"><asp:Image id="StatusImage2" runat="server" /> <asp:Label id="StatusLabel2" runat="server" /></div>
<div id="StatusSuccess"><asp:Image id="StatusImage3" runat="server" /> <asp:Label id="StatusLabel3" runat="server" /></div>
</div>
