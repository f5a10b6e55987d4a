<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.PowerTools.Frontend.OrgAdmin.ListInstallations" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
