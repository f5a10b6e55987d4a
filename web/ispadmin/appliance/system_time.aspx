<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.appliance.system_time" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
