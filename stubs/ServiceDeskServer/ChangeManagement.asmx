<%@ WebService Language="C#" Class="ServiceDeskServer.ChangeManagement" %>
