<%@ Page language="c#" Inherits="Minonex.Services.DNS.msdns_zone_list" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
