<%@ WebService Language="C#" Class="ServiceDeskServer.IncidentManagement" %>
