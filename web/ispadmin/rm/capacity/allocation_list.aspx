<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.rm.capacity.allocation_list" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
