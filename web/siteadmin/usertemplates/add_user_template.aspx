<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.siteadmin.usertemplates.add_user_template" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
