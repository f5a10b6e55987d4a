<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.sites.service_list" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
