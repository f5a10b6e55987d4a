<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.siteadmin.frame" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
