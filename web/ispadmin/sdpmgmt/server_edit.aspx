<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.sdpmgmt.server_edit" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
