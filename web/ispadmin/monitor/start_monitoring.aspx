<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.monitor.start_monitoring" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
