<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.FileManager.Timeout" %>
<html><head><title>File Manager</title></head>
<body><form runat="server"><asp:Label id="Message" runat="server" /></form></body></html>
