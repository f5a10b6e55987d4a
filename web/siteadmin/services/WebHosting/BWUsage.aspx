<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.orgadmin.usage.OrgBWUsage" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
