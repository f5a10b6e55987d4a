<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.common.widgets.PieChartPage" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
