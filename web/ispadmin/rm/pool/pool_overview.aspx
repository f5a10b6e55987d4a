<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.rm.pooldetail_combined_general_overview" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
