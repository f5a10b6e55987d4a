<%@ WebService Language="C#" Class="Minonex.ProvEngine.ProvEngineSoap" %>
