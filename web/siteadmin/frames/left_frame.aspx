<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.siteadmin.frames.left_frame" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
