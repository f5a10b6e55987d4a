<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.WebHosting.listUserDiskUsage" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
