<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.usage.cvs_resellers" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
