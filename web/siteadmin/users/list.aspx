<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.siteadmin.users.users_list" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
