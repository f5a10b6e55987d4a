<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.FrontPage.FrontPageOverview" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
