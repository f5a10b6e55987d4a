<%@ Page language="c#" AutoEventWireup="false" Inherits="Minonex.Services.FileManager.Download" %>
