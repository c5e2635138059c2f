// Stand-in for the Workflow platform (host): namespaces that the files import and take
// nothing from; each holds one empty marker so that the import resolves.
namespace LogicBase.Core.Logging { internal static class NamespaceMarker { } }
namespace LogicBase.Core.Routing.Data { internal static class NamespaceMarker { } }
namespace LogicBase.Core.Serialization { internal static class NamespaceMarker { } }
namespace LogicBase.Core.PersistenceManagement { internal static class NamespaceMarker { } }
namespace LogicBase.Core.Data.Sql { internal static class NamespaceMarker { } }
namespace Alvovio.ProcessManager.WebServiceProxies { internal static class NamespaceMarker { } }
namespace LogicBase.Core.Util { internal static class NamespaceMarker { } }
namespace LogicBase.Components.Ensemble.Groups { internal static class NamespaceMarker { } }
namespace LogicBase.Components.Utility.Logging { internal static class NamespaceMarker { } }
