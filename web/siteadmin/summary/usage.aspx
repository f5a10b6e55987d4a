<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.siteadmin.summary.usage" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
