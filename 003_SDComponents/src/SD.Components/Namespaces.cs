// Namespaces that the component files import and take nothing from; each holds one empty
// marker so that the import resolves.
namespace SD.Data { internal static class NamespaceMarker { } }
namespace SD.Data.Incident { internal static class NamespaceMarker { } }
namespace SD.Components.Misc { internal static class NamespaceMarker { } }
namespace SD.Components.Misc.Exceptions { internal static class NamespaceMarker { } }
namespace Brareza.ServiceDesk.Incidents { internal static class NamespaceMarker { } }
namespace Brareza.ServiceDesk.Incidents.WebDesk { internal static class NamespaceMarker { } }
namespace SD.Data.Definitions { internal static class NamespaceMarker { } }
