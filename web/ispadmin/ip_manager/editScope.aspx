<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.ip_manager.editScope" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
