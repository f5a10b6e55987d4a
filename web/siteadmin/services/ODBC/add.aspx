<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.ODBC.odbc_add" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
