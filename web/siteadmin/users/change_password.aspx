<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.siteadmin.users.change_password" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
