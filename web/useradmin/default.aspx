<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.useradmin.HomePage" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
