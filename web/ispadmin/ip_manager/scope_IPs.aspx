<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.ip_manager.scope_IPs" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
