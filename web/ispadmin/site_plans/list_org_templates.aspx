<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.site_plans.list_org_templates" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
