// Stand-in for the Workflow platform (host): namespaces that the report components import and
// take nothing from, each with one empty marker; and the old name of the workflow data.
namespace LogicBase.Core.Traits { internal static class ReportsNamespaceMarker { } }
namespace LogicBase.Core.TypeLibrary { internal static class ReportsNamespaceMarker { } }
namespace LogicBase.Core.ComponentModel.Descriptors { internal static class ReportsNamespaceMarker { } }
namespace LogicBase.Core.Component { internal static class ReportsNamespaceMarker { } }
namespace LogicBase.Core.ConfigurableComponent { internal static class ReportsNamespaceMarker { } }
namespace LogicBase.Core.WSDL { internal static class ReportsNamespaceMarker { } }
namespace LogicBase.Core.Attribs { internal static class ReportsNamespaceMarker { } }
namespace LogicBase.Core.Configuration { internal static class ReportsNamespaceMarker { } }
namespace LogicBase.Core.Helpers { internal static class ReportsNamespaceMarker { } }
namespace LogicBase.Core.Xml { internal static class ReportsNamespaceMarker { } }
namespace LogicBase.Framework.ComponentAttributes { internal static class ReportsNamespaceMarker { } }
namespace Alvovio.Workflow.Core.DynamicComponents { internal static class ReportsNamespaceMarker { } }
namespace Alvovio.Workflow.Core.DataTypes { internal static class ReportsNamespaceMarker { } }
namespace Alvovio.Workflow.Core.BrarezaServices { internal static class ReportsNamespaceMarker { } }
namespace Alvovio.NotificationServer7.Reports { internal static class ReportsNamespaceMarker { } }
namespace Alvovio.Components.AD { internal static class ReportsNamespaceMarker { } }
namespace Alvovio.ProcessManager.WebServiceProxies.ProcessService { internal static class ReportsNamespaceMarker { } }

namespace LogicBase.Core.Data
{
  /// <summary>The workflow's data under its old name (see IData).</summary>
  public class Data { }
}
