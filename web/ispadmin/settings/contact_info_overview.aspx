<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.settings.contact_info_overview" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
