<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.CP.ispadmin.site_plans.overview_user_template" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
