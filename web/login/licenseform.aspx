<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.login.LicenseForm" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
