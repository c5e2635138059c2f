/*
 * Sends one migrated incident to a remote SOAP service together with connection details and close
 * codes, and returns the service's string reply. The endpoint comes from application settings when
 * the client is built.
 */
namespace SD.Components.ServiceDeskMonitorMigratedIncidents {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MyServiceSoap", Namespace="www.transparentlogic.com")]
    public class MyService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public MyService() {
            this.Url = global::SD.Components.Properties.Settings.Default.SD_Components_ServiceDeskMonitorMigratedIncidents_MyService;
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/Execute", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Execute(Brareza.ServiceDesk.Data.MigratedServiceDeskIncident MigratedTicket, string NSAddress, bool NSUseHTTPS, string NSUserName, string NSPassword, string NSDomain, string CloseCodes) {
            // The ticket object is XML-serialized as the first element, and the boolean and six
            // strings follow in parameter order, so reordering this array changes what the service
            // receives.
            object[] results = this.Invoke("Execute", new object[] {
                        MigratedTicket,
                        NSAddress,
                        NSUseHTTPS,
                        NSUserName,
                        NSPassword,
                        NSDomain,
                        CloseCodes});
            // The reply is the first and only output value.
            return ((string)(results[0]));
        }
    }
}
