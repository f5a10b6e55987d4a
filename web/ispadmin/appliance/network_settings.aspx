<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.appliance.network_settings" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
