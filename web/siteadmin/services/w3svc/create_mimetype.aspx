<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.w3svc.create_mimetype" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
