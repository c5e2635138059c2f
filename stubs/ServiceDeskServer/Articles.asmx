<%@ WebService Language="C#" Class="ServiceDeskServer.Articles" %>
