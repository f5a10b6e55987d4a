<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.reseller_plans.OverviewResellerPlan" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
