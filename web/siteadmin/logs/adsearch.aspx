<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.siteadmin.logs.adsearch" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
