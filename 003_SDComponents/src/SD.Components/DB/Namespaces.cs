// Namespaces that the exchange components import and take nothing from; each holds one empty
// marker so that the import resolves.
namespace Brareza.ServiceDesk.DataTypes { internal static class ExchangeNamespaceMarker { } }
namespace Brareza.ServiceDesk.Helpers { internal static class ExchangeNamespaceMarker { } }
namespace SD.Data.Users { internal static class ExchangeNamespaceMarker { } }
namespace SD.Data.Incidents { internal static class ExchangeNamespaceMarker { } }
namespace SD.DataTypesCore.Attributes { internal static class ExchangeNamespaceMarker { } }
namespace SD.DataTypesCore.Change { internal static class ExchangeNamespaceMarker { } }
namespace SD.DataTypesCore.Data.DataDefinitions { internal static class ExchangeNamespaceMarker { } }
