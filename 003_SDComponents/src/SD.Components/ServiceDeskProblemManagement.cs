/*
 * Submits a new problem ticket with its contacts to a remote SOAP service and returns two
 * identifiers in one reply object. The client reads its endpoint from application settings. The
 * reply type is a plain XML-serializable holder whose two string properties are filled from
 * matching response elements.
 */
namespace SD.Components.ServiceDeskProblemManagement {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ProblemManagementSoap", Namespace="www.transparentlogic.com")]
    public class ProblemManagement : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public ProblemManagement() {
            this.Url = global::SD.Components.Properties.Settings.Default.SD_Components_ServiceDeskProblemManagement_ProblemManagement;
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/SubmitNewProblemAndReturnPID", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TrackingIDAndProcessID SubmitNewProblemAndReturnPID(Brareza.ServiceDesk.Data.ProblemTicket Problem, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact[] ProcessContacts) {
            // Problem and contacts go out in this order as the two children of the wrapped request
            // element.
            object[] results = this.Invoke("SubmitNewProblemAndReturnPID", new object[] {
                        Problem,
                        ProcessContacts});
            // The cast fails with InvalidCastException only if the first result is of another
            // type; a null result passes through as null.
            return ((TrackingIDAndProcessID)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="www.transparentlogic.com")]
    public partial class TrackingIDAndProcessID {
        
        /// <remarks/>
        public string WorkflowTrackingID { get; set; }
        
        /// <remarks/>
        public string ProcessID { get; set; }
    }
}
