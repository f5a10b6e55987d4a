<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.msftpsvc.MsftpSvcISPConfigure" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
