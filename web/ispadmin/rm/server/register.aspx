<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.rm.server.register" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
