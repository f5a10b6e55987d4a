<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.Urchin.ViewUrchinReport" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
