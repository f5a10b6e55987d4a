<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.reseller_plans.add_user_template" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
