<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.usage.WebHosting.BWreseller" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
