<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.w3svc.isp_w3svc_ssl_generate" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
