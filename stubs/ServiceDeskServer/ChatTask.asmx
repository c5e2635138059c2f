<%@ WebService Language="C#" Class="ServiceDeskServer.ChatTask" %>
