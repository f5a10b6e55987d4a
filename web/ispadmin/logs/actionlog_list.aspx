<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.logs.actionlog_list" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
