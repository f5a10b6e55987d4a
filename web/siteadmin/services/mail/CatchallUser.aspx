<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.mail.CatchallUser" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
