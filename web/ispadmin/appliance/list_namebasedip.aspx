<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.appliance.namebased_ip" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
