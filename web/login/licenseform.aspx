<%@ Page language="c#" Inherits="Minonex.CP.login.LicenseForm" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
