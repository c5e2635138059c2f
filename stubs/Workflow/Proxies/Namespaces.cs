// Stand-in for the Workflow platform (host): namespaces that the web-service components import and
// take nothing from; each holds one empty marker so that the import resolves.
namespace LogicBase.Core.ManagerServiceProxies { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Core.Validation { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Core.Data.Xml { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Core.Data.Variables { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Core.Data.AccessMethodEvaluators { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Core.Activities { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Core.XMLSerializers { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Core.Utilities.PropertySheets.ValuesAndVisibilities { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Core.Utilities.DynamicType { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Core.Licensing.New { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Core.Licensing { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Core.Attributes.Security { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Core.Networking { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Core.Links { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Core.Data.DataTypes.CompositeValueTypes { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Core.Data.DataRules { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Components.LogicalCharts.Unidirectional { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Core.DataConversions { internal static class ProxiesNamespaceMarker { } }
namespace LogicBase.Components.Email.Data { internal static class ProxiesNamespaceMarker { } }
