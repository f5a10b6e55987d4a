<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.logs.async_status" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
