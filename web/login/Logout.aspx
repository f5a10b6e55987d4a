<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.login.Logout" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
