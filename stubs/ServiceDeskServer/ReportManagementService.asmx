<%@ WebService Language="C#" Class="ServiceDeskServer.ReportManagementService, ServiceDeskServer" %>
