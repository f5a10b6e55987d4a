<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.reseller.reseller_add_server" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
