<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.appliance.update_license" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
