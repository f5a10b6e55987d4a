<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.siteadmin.usertemplates.list_user_templates" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
