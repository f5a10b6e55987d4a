<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.siteadmin.frame" %>
<html><head><title></title></head>
<body><form runat="server"><iframe src="<%= HttpUtility.HtmlAttributeEncode(MainURL) %>" width="100%" height="600" frameborder="0"></iframe></form></body></html>
