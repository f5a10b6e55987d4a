<%@ Page language="c#" Inherits="Minonex.CP.ispadmin.logs.async_status" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
