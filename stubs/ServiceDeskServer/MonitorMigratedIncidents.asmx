<%@ WebService Language="C#" Class="ServiceDeskServer.MonitorMigratedIncidents" %>
