<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.reseller.reseller_revoke_capacity" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
