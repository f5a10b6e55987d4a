<%@ Control language="c#" AutoEventWireup="false" Inherits="Minonex.Services.FileManager.FolderOperationsControl" %>
<%@ Register TagPrefix="fm" TagName="Folders" Src="FoldersControl.ascx" %>
<%@ Register TagPrefix="fm" TagName="NewFile" Src="NewFileControl.ascx" %>
<%@ Register TagPrefix="fm" TagName="Delete" Src="DeleteControl.ascx" %>
<%@ Register TagPrefix="fm" TagName="Rename" Src="RenameControl.ascx" %>
<%@ Register TagPrefix="fm" TagName="FileUpload" Src="FileUploadControl.ascx" %>
<%@ Register TagPrefix="fm" TagName="FileContentText" Src="FileContentTextControl.ascx" %>
<div><b><asp:Label id="Folderoperation" runat="server" /></b>:
<asp:LinkButton id="Upload" runat="server" /> |
<asp:LinkButton id="NewFile" runat="server" /> |
<asp:LinkButton id="NewFolder" runat="server" /> |
<asp:LinkButton id="Delete" runat="server" /> |
<asp:LinkButton id="Rename" runat="server" /> |
<asp:LinkButton id="Edit" runat="server" /></div>
<fm:FileUpload id="UploadControl" runat="server" />
<fm:NewFile id="NewFileContent" runat="server" />
<fm:Folders id="NewFolderControl" runat="server" />
<fm:Delete id="DeleteFileFolderControl" runat="server" />
<fm:Rename id="RenameFileFolderControl" runat="server" />
<fm:FileContentText id="FileContents" runat="server" />
