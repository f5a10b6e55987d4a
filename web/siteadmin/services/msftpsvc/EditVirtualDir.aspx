<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.msftpsvc.EditVirtualDir" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
