<%@ WebService Language="C#" Class="ServiceDeskServer.Routing" %>
