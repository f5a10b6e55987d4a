<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.appliance.service_components" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
