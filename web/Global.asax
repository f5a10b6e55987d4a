<%@ Application Inherits="Minonex.CP.Global" %>
