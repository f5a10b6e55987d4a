<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.reseller.force_delete" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
