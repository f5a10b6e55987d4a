<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.rm.server.resource_sold_capacity_list" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
