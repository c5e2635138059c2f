<%@ WebService Language="C#" Class="Default.AutoInvokeDelegateService" %>
