<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.w3svc.w3svc_viewlogs" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
