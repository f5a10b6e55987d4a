<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.siteadmin.email_templates.mass_email_notifn" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
