<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.email_templates.edit_template" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
