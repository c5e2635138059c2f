<%@ WebService Language="C#" Class="ServiceDeskServer.IncidentCallback" %>
