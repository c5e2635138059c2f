// Stand-in for the Workflow platform (host): namespaces that the exchange components import and take
// nothing from; each holds one empty marker so that the import resolves.
namespace Alvovio.Workflow.Components { internal static class ExchangeNamespaceMarker { } }
namespace Alvovio.Workflow.Core.Activities { internal static class ExchangeNamespaceMarker { } }
namespace Alvovio.Workflow.Core.Design { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Components { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Components.Default { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Core.Attributes { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Core.Components { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Core.Data.Builders.SimpleBuilders { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Core.Exceptions { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Core.Integration.DirectoryBrowser { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Core.Messaging.Delivery { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Core.Messaging.SemanticModels.DataModels { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Core.ResourceHandlers { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Core.ServiceContextInformation.Data.Implementations { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Core.Settings { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Core.SplitApps.Registering { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Framework.Collections { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Framework.ConfigurationManager { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Framework.Serialization { internal static class ExchangeNamespaceMarker { } }
namespace LogicBase.Framework.Xml { internal static class ExchangeNamespaceMarker { } }
