<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.exportimport.exportsites_list" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
