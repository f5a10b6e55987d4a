<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.DNS.msdns_add_ptr" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
