<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.appliance.AddNamebased_IP" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
