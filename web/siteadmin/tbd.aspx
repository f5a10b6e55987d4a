<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.siteadmin.tbd" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
