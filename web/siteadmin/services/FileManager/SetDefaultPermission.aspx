<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.FileManager.SetDefaultPermission" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
