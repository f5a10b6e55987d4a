<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.w3svc.w3svc_ssl_save" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
