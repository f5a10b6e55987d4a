<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.DNS.msdns_edit_soa" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
