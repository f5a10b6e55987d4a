<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.DNS.msdns_add_zone" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
