<%@ WebService Language="C#" Class="Default.MyService" %>
