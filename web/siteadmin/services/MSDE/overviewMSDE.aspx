<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.MSDE.MSDEOverview" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
