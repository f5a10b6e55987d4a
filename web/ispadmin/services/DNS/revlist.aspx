<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.DNS.msdns_revlist" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
