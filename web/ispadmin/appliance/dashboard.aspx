<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.appliance.DashboardPage" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
