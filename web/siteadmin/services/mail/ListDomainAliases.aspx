<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.mail.ListDomainAliases" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
