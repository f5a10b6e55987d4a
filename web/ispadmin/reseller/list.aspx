<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.reseller.ListReseller" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
