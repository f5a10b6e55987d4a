<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.siteadmin.exportimport.importusers_list" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
