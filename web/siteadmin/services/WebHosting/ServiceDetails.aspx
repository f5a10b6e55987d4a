<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.WebHosting.WebHostingDetails" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
