<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.siteadmin.users.add_svcs" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
