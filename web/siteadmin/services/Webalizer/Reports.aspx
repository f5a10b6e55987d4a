<%@ Page language="c#" Inherits="Minonex.Services.Webalizer.ViewWebalizerReport" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
