<%@ WebService Language="C#" Class="ServiceDeskServer.ServiceDeskDataServices" %>
