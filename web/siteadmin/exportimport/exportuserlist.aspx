<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.siteadmin.exportimport.exportusers_list" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
