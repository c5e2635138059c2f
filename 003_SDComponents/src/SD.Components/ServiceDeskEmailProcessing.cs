/*
 * Client proxy that posts one inbound email message to a SOAP service for processing and returns
 * the service's string reply.
 */
namespace SD.Components.ServiceDeskEmailProcessing {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="InboundMailManagementSoap", Namespace="www.transparentlogic.com")]
    public class InboundMailManagement : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public InboundMailManagement() {
            // The endpoint is read from the project settings when the proxy is constructed.
            this.Url = global::SD.Components.Properties.Settings.Default.SD_Components_ServiceDeskEmailProcessing_InboundMailManagement;
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/ProcessInboundEmail", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ProcessInboundEmail(LogicBase.Components.Email.EmailDataType EmailMessage) {
            // The email object is the only parameter and is serialized into the request as given;
            // the client checks and changes none of its fields.
            object[] results = this.Invoke("ProcessInboundEmail", new object[] {
                        EmailMessage});
            // The string answer is returned as received, without interpretation.
            return ((string)(results[0]));
        }
    }
}
