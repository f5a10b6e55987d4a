<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.common.widgets.BarChartPage" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
