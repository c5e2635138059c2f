/*
 * Calls a remote knowledge-base SOAP service over HTTP through one client class, whose two methods
 * each send a wrapped, literal document request and cast the first returned value to a string. The
 * constructor takes the endpoint from application settings, so every new instance talks to that
 * configured address until Url is changed. Each call blocks until the response arrives or the base
 * Invoke throws.
 */
namespace SD.Components.ServiceDeskKBServices {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="KnowledgeBaseSoap", Namespace="www.transparentlogic.com")]
    public class KnowledgeBase : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public KnowledgeBase() {
            this.Url = global::SD.Components.Properties.Settings.Default.SD_Components_ServiceDeskKBServices_KnowledgeBase;
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/Execute", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Execute(string Title, string Source, string ReferenceType, string Submitter, string BodyText, string ReferenceID, string TaskID) {
            // Invoke writes the array items as child elements in this exact order, so they must
            // follow the parameter list; a SOAP fault surfaces as a SoapException instead of a
            // result.
            object[] results = this.Invoke("Execute", new object[] {
                        Title,
                        Source,
                        ReferenceType,
                        Submitter,
                        BodyText,
                        ReferenceID,
                        TaskID});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/get_Global_ReportProcessID", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string get_Global_ReportProcessID(string workflowTrackingId) {
            object[] results = this.Invoke("get_Global_ReportProcessID", new object[] {
                        workflowTrackingId});
            // A null first result yields null rather than an exception.
            return ((string)(results[0]));
        }
    }
}
