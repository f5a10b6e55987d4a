<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.w3svc.w3svc_config_edit" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
