<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.reseller.force_delete_page" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
