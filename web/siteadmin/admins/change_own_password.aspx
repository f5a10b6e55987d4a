<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.siteadmin.admins.change_own_password" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
