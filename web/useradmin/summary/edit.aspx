<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.useradmin.summary.edit" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
