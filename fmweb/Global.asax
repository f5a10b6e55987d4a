<%@ Application Inherits="FMWeb.Global" %>
