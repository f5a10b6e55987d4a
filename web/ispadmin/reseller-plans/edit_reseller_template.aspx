<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.reseller_plans.edit_reseller_template" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
