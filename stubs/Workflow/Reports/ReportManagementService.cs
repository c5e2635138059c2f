// Stand-in for the Workflow platform (host): its SOAP client proxies for a Notification Server's
// ReportManagementService (6.x and 7.x), which run a report by its GUID and answer its rows.
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace Alvovio.Workflow.Core.ReportMgmtWS
{
  [WebServiceBinding(Name = "ReportManagementServiceSoap", Namespace = ReportManagementService.Namespace)]
  public class ReportManagementService : SoapHttpClientProtocol
  {
    public const string Namespace = "http://www.brareza.com/asdk/ns/";

    [SoapDocumentMethod(Namespace + "RunReport", RequestNamespace = Namespace, ResponseNamespace = Namespace,
      Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public XmlNode RunReport(string reportGuid)
    {
      return (XmlNode)Invoke("RunReport", new object[] { reportGuid })[0];
    }

    [SoapDocumentMethod(Namespace + "RunReportWithParameters", RequestNamespace = Namespace, ResponseNamespace = Namespace,
      Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public XmlNode RunReportWithParameters(string reportGuid, string parameters)
    {
      return (XmlNode)Invoke("RunReportWithParameters", new object[] { reportGuid, parameters })[0];
    }
  }
}

namespace Alvovio.Workflow.Core.ReportMgmtWS7
{
  /// <summary>The 7.x service answers the same calls as the 6.x one.</summary>
  [WebServiceBinding(Name = "ReportManagementServiceSoap", Namespace = ReportMgmtWS.ReportManagementService.Namespace)]
  public class ReportManagementService : ReportMgmtWS.ReportManagementService
  {
  }
}
