<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.DNS.msdns_list_reverse_zones" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
