<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.WebHosting.Frontend.OrgAdmin.Dashboard" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
