<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.svc_comp_inst.shortcuts" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
