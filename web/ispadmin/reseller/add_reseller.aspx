<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.reseller.AddResellerPage" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
