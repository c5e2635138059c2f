<%@ WebService Language="C#" Class="ServiceDeskServer.ProblemManagement" %>
