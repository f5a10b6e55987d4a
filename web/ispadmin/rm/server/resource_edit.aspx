<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.rm.server.resource_detail_general_edit" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
