<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.site_plans.add_org_template" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
