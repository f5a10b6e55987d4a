<%@ Page language="c#" Inherits="Minonex.CP.UploadForm" %>
<html><head><title></title></head>
<body><form runat="server"></form></body></html>
