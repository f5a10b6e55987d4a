<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.reseller.edit_contact" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
