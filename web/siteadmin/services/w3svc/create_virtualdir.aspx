<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.w3svc.create_virtualdir" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
