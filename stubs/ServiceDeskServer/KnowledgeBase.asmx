<%@ WebService Language="C#" Class="ServiceDeskServer.KnowledgeBase" %>
