<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.admins.change_own_password" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
