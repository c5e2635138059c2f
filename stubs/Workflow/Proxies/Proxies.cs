// Stand-in for the Workflow platform (host): how a component gets a SOAP client proxy, the security
// token it may pass, and the base types that the proxies name in their XmlInclude attributes.
using System;

namespace LogicBase.Core.Security
{
  /// <summary>What hands credentials to a proxy.</summary>
  public interface IProxySecurityProvider
  {
  }
}

namespace LogicBase.Components.Default.Security
{
  /// <summary>Credentials a component hands to the proxy factory; this stand-in applies none.</summary>
  [Serializable]
  public class ProxySecurityToken : LogicBase.Core.Security.IProxySecurityProvider
  {
  }
}

namespace LogicBase.Core.Utilities
{
  public static class ProxyFactory
  {
    /// <summary>A new instance of the proxy type.</summary>
    public static object GetProxy(Type proxyType, LogicBase.Core.Security.IProxySecurityProvider token)
    {
      return Activator.CreateInstance(proxyType);
    }
  }
}

namespace LogicBase.Framework
{
  [Serializable]
  public abstract class AbstractValidationObject
  {
  }
}

namespace LogicBase.Core.Ensemble.ReportingStorageGateway
{
  [Serializable]
  public abstract class EntityBase : LogicBase.Framework.AbstractValidationObject
  {
  }
}
