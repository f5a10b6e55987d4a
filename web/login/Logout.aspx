<%@ Page language="c#" Inherits="Minonex.CP.login.Logout" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
