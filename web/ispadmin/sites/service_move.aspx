<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.sites.services.service_move" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
