<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.usage.csv_organizations" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
