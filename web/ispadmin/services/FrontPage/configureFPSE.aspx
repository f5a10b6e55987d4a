<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.FrontPage.FrontPageISPConfigure" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
