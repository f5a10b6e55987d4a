<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.msftpsvc.msftp_user_overview" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
