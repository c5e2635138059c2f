/*
 * Client proxy that sends new and cloned change requests to a SOAP service and returns the
 * identifiers the service assigns. Each public method places its arguments in an object array. The
 * inherited Invoke call serializes that array as a document/literal wrapped request, posts it to
 * Url and deserializes the reply. The method then casts the first reply value to
 * TrackingIDAndProcessID. The only state is the endpoint address set in the constructor.
 */
namespace SD.Components.ServiceDeskChangeManagement {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ChangeManagementSoap", Namespace="www.transparentlogic.com")]
    public class ChangeManagement : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public ChangeManagement() {
            // The address comes from the project settings rather than from code; a caller can
            // still overwrite Url on an instance before its first call.
            this.Url = global::SD.Components.Properties.Settings.Default.SD_Components_ServiceDeskChangeManagement_ChangeManagementSubmission;
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/SubmitChangeTicketAndReturnPID", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TrackingIDAndProcessID SubmitChangeTicketAndReturnPID(Brareza.ServiceDesk.Data.ChangeRequest NewChangeRequest, LogicBase.Core.Data.DataTypes.FileDataType[] AttachedFiles) {
            // Invoke looks up the SOAP action and namespaces from the attribute on the method with
            // this name, so the string must match the method name exactly; a fault returned by the
            // service surfaces as a thrown exception.
            object[] results = this.Invoke("SubmitChangeTicketAndReturnPID", new object[] {
                        NewChangeRequest,
                        AttachedFiles});
            return ((TrackingIDAndProcessID)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/CloneChangeAndReturnPID", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TrackingIDAndProcessID CloneChangeAndReturnPID(bool SkipStepScheduling, bool SkipStepPlanning, bool SkipStepRiskAssessment, Brareza.ServiceDesk.Data.ChangeRequest NewChangeRequest, LogicBase.Core.Data.DataTypes.FileDataType[] AttachedFiles, bool CopyAssetsFromOldRFC, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] AssetsToAddToThisRFC, bool SkipStepCMApproval, bool SkipStepCABApproval) {
            // Invoke pairs values with parameters by position, so this array must follow the
            // signature's order; the five bool flags are boxed into it.
            object[] results = this.Invoke("CloneChangeAndReturnPID", new object[] {
                        SkipStepScheduling,
                        SkipStepPlanning,
                        SkipStepRiskAssessment,
                        NewChangeRequest,
                        AttachedFiles,
                        CopyAssetsFromOldRFC,
                        AssetsToAddToThisRFC,
                        SkipStepCMApproval,
                        SkipStepCABApproval});
            // This is the TrackingIDAndProcessID declared in this namespace, a different type from
            // the same-named class in the incident-management namespace, so results from the two
            // proxies cannot be cast to each other.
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
