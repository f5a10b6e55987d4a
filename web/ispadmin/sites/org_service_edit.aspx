<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.sites.service_edit" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
