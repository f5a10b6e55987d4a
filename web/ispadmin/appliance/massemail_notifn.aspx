<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.appliance.MassEmail_Notifn" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
