<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.settings.edit_contact_info" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
