<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.orgadmin.usage.bandwidth" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
