<%@ WebService Language="C#" Class="ServiceDeskServer.InboundMailManagement" %>
