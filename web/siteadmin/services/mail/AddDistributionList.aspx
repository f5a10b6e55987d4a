<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.mail.AddDistributionList" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
