<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.reseller.resources" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
