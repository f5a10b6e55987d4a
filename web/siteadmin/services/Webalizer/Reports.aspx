<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.Webalizer.ViewWebalizerReport" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
