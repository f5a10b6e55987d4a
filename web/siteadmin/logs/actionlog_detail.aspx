<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.siteadmin.logs.actionlog_detail" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
