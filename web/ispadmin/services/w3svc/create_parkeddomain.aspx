<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.w3svc.create_parkeddomains" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
