// Stand-in for the Workflow platform (host): the base of the components that call a Notification
// Server's web services, its names for those services, and the Notification Server versions.
using System;
using System.ComponentModel;
using System.Web.Services.Protocols;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Framework;

namespace Alvovio.Workflow.Core
{
  /// <summary>The names GetWebService knows the Notification Server's web services by.</summary>
  public static class Constants
  {
    public const string ReportMgmtWS = "ReportMgmtWS";
    public const string ReportMgmtWS7 = "ReportMgmtWS7";
    public const string HelpdeskWS = "HelpdeskWS";
  }

  /// <summary>The Notification Server versions a component may need.</summary>
  public enum Version
  {
    Version60,
    Version70,
    ServiceDesk70MP5
  }

  /// <summary>Hides a component in the designer where that Notification Server version is not registered.</summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public class HideIfNSVersionNotRegisteredAttribute : Attribute
  {
    public HideIfNSVersionNotRegisteredAttribute(Version version) { }
  }

  /// <summary>A single-path component that calls a web service on a Notification Server (see AbstractBrarezaComponent).</summary>
  [Serializable]
  public abstract class BaseBrarezaSinglePathWSComponent : AbstractBrarezaComponent
  {
  }

  /// <summary>
  /// A single-path component that calls the Notification Server's web services: the server's name
  /// and whether to use HTTPS are its settings; GetWebService answers the proxy for a service,
  /// its URL on that server.
  /// </summary>
  [Serializable]
  public abstract class AbstractBrarezaComponent : AbstractSinglePathProcessComponent
  {
    /// <summary>Where each service lives on a Notification Server.</summary>
    public const string ServicePath = "/brareza/asdk.ns/ReportManagementService.asmx";

    private VariableOrValueDataType notificationServerName = new VariableOrValueDataType(typeof(string), "localhost");
    private VariableOrValueDataType useHTTPS = new VariableOrValueDataType(typeof(bool), false);

    [Category("Notification Server")]
    [VariableType(typeof(string))]
    [VariableOrValueNotEmptyRule]
    public VariableOrValueDataType NotificationServerName
    {
      get { return notificationServerName; }
      set { notificationServerName = value; }
    }

    [Category("Notification Server")]
    [VariableType(typeof(bool))]
    public VariableOrValueDataType UseHTTPS
    {
      get { return useHTTPS; }
      set { useHTTPS = value; }
    }

    /// <summary>A new proxy for the named service, its URL on the Notification Server these settings name.</summary>
    protected object GetWebService(string name, IData data)
    {
      SoapHttpClientProtocol service;
      if (name == Constants.HelpdeskWS) return new HelpdeskWS.WebService();
      if (name == Constants.ReportMgmtWS) service = new ReportMgmtWS.ReportManagementService();
      else if (name == Constants.ReportMgmtWS7) service = new ReportMgmtWS7.ReportManagementService();
      else throw new ArgumentException("No web service named " + name);
      string scheme = Convert.ToBoolean(UseHTTPS.GetValue(data)) ? "https" : "http";
      service.Url = scheme + "://" + NotificationServerName.GetValue(data) + ServicePath;
      return service;
    }

    public override void WriteToStream(ObjectWriteStream stream)
    {
      base.WriteToStream(stream);
      stream.AddValue("_NotificationServerName", notificationServerName);
      stream.AddValue("_UseHTTPS", useHTTPS);
    }

    public override void ReadFromStream(ObjectReadStream stream)
    {
      base.ReadFromStream(stream);
      if (stream.ContainsValue("_NotificationServerName")) notificationServerName = stream.GetValue<VariableOrValueDataType>("_NotificationServerName");
      if (stream.ContainsValue("_UseHTTPS")) useHTTPS = stream.GetValue<VariableOrValueDataType>("_UseHTTPS");
    }
  }
}
