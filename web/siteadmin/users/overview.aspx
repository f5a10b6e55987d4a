<%@ Page language="c#" Inherits="Minonex.CP.siteadmin.users.ViewUser" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
