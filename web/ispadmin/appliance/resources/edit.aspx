<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.appliance.resources.edit" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
