<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.sites.access_control" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
