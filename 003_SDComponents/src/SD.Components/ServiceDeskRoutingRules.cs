/*
 * Asks a remote SOAP routing service where an incident should be assigned and where it should
 * escalate. Both calls send the same incident object and get back an array of assignment targets;
 * they differ only in the operation named in the request. The endpoint is set once per instance
 * from application settings.
 */
namespace SD.Components.ServiceDeskRoutingRules {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="RoutingSoap", Namespace="www.transparentlogic.com")]
    public class Routing : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public Routing() {
            this.Url = global::SD.Components.Properties.Settings.Default.SD_Components_ServiceDeskRoutingRules_Routing;
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/DetermineAssignment", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.DataTypesCore.Data.Common.AssignmentTarget[] DetermineAssignment(Brareza.ServiceDesk.Data.ServiceDeskIncident Incident) {
            // The incident is the sole parameter, serialized as the only child of the wrapped
            // request.
            object[] results = this.Invoke("DetermineAssignment", new object[] {
                        Incident});
            // The array may hold several targets, and a null result casts to null, so callers
            // should check before iterating.
            return ((SD.DataTypesCore.Data.Common.AssignmentTarget[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/DetermineEscalation", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SD.DataTypesCore.Data.Common.AssignmentTarget[] DetermineEscalation(Brareza.ServiceDesk.Data.ServiceDeskIncident Incident) {
            object[] results = this.Invoke("DetermineEscalation", new object[] {
                        Incident});
            // As with DetermineAssignment, the result can be null and needs the same check before
            // use.
            return ((SD.DataTypesCore.Data.Common.AssignmentTarget[])(results[0]));
        }
    }
}
