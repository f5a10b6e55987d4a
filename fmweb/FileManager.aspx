<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.FileManager.FMWeb" %>
<%@ Register TagPrefix="fm" TagName="GlobalToolBar" Src="GlobalToolBar.ascx" %>
<%@ Register TagPrefix="fm" TagName="GlobalStatusBar" Src="GlobalStatusBarControl.ascx" %>
<%@ Register TagPrefix="fm" TagName="FolderOperations" Src="FolderOperationsControl.ascx" %>
<%@ Register TagPrefix="fm" TagName="PermissionTable" Src="PermissionTableControl.ascx" %>
<html><head><title>File Manager</title><link rel="stylesheet" type="text/css" href="<%= CssLink %>"></head>
<body>
<form runat="server" enctype="multipart/form-data">
<h2><asp:Label id="componenttitle" runat="server" /> <asp:HyperLink id="FMHelp" runat="server" /></h2>
<fm:GlobalToolBar id="GlobalToolBar1" runat="server" />
<fm:GlobalStatusBar id="GlobalStatusBar1" runat="server" />
<table width="100%"><tr>
<td valign="top" width="40%">
<div>
<asp:LinkButton id="RootFolder" runat="server" /> |
<asp:LinkButton id="WebFolder" runat="server" /> |
<asp:LinkButton id="WebLogFolder" runat="server" /> |
<asp:LinkButton id="FTPFolder" runat="server" /> |
<asp:LinkButton id="FTPLogFolder" runat="server" />
</div>
<div id="dirCaption" runat="server"><asp:DropDownList id="DirNavList" runat="server" AutoPostBack="true" /></div>
<div><asp:Label id="CurrentFileFolder" runat="server" /></div>
<div><asp:Label id="lblFiles" runat="server" /></div>
</td>
<td valign="top">
<fm:FolderOperations id="FolderOperationsCtl" runat="server" />
<fm:PermissionTable id="PermissionTable" runat="server" />
</td>
</tr></table>
</form>
</body></html>
