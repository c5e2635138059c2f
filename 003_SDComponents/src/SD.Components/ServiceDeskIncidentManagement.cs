namespace SD.Components.ServiceDeskIncidentManagement {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="IncidentManagementSoap", Namespace="www.transparentlogic.com")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LogicBase.Framework.AbstractValidationObject))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LogicBase.Core.Ensemble.ReportingStorageGateway.EntityBase))]
    public class IncidentManagement : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback SubmitIncidentOperationCompleted;
        
        private System.Threading.SendOrPostCallback SubmitIncidentAndReturnPIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckTimeoutsAndEscalationsOperationCompleted;
        
        private System.Threading.SendOrPostCallback TrackStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCurrentWorkflowTasksOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCurrentWorkflowTaskIDsOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckAutoStartOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateIncidentAdvancedOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateIncidentAdvancedAndReturnPIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateIncidentSimpleOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateIncidentSimpleAndReturnPIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateIncidentFromIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateIncidentFromIDAndReturnPIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback set_Global_ReportProcessIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback get_Global_ReportProcessIDOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;

        /// <remarks/>
        public IncidentManagement() {
            this.Url = global::SD.Components.Properties.Settings.Default.SD_Components_ServiceDeskIncidentManagement_SDIncidentSubmission;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        /// <remarks/>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }

        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        /// <remarks/>
        public event SubmitIncidentCompletedEventHandler SubmitIncidentCompleted;

        /// <remarks/>
        public event SubmitIncidentAndReturnPIDCompletedEventHandler SubmitIncidentAndReturnPIDCompleted;

        /// <remarks/>
        public event CheckTimeoutsAndEscalationsCompletedEventHandler CheckTimeoutsAndEscalationsCompleted;

        /// <remarks/>
        public event TrackStatusCompletedEventHandler TrackStatusCompleted;

        /// <remarks/>
        public event GetCurrentWorkflowTasksCompletedEventHandler GetCurrentWorkflowTasksCompleted;

        /// <remarks/>
        public event GetCurrentWorkflowTaskIDsCompletedEventHandler GetCurrentWorkflowTaskIDsCompleted;

        /// <remarks/>
        public event CheckAutoStartCompletedEventHandler CheckAutoStartCompleted;

        /// <remarks/>
        public event CreateIncidentAdvancedCompletedEventHandler CreateIncidentAdvancedCompleted;

        /// <remarks/>
        public event CreateIncidentAdvancedAndReturnPIDCompletedEventHandler CreateIncidentAdvancedAndReturnPIDCompleted;

        /// <remarks/>
        public event CreateIncidentSimpleCompletedEventHandler CreateIncidentSimpleCompleted;

        /// <remarks/>
        public event CreateIncidentSimpleAndReturnPIDCompletedEventHandler CreateIncidentSimpleAndReturnPIDCompleted;

        /// <remarks/>
        public event CreateIncidentFromIDCompletedEventHandler CreateIncidentFromIDCompleted;

        /// <remarks/>
        public event CreateIncidentFromIDAndReturnPIDCompletedEventHandler CreateIncidentFromIDAndReturnPIDCompleted;

        /// <remarks/>
        public event set_Global_ReportProcessIDCompletedEventHandler set_Global_ReportProcessIDCompleted;

        /// <remarks/>
        public event get_Global_ReportProcessIDCompletedEventHandler get_Global_ReportProcessIDCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/SubmitIncident", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string SubmitIncident(Brareza.ServiceDesk.Data.ServiceDeskIncident Incident, LogicBase.Core.Data.DataTypes.FileDataType[] Attachments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact SubmittingContact, SD.DataTypesCore.Data.Common.AssignmentTarget[] SpecificAssignment, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] ProcessReferences, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference LocationAffected, bool StartFromAdvanced, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact AffectedUser) {
            object[] results = this.Invoke("SubmitIncident", new object[] {
                        Incident,
                        Attachments,
                        SubmittingContact,
                        SpecificAssignment,
                        ProcessReferences,
                        LocationAffected,
                        StartFromAdvanced,
                        AffectedUser});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void SubmitIncidentAsync(Brareza.ServiceDesk.Data.ServiceDeskIncident Incident, LogicBase.Core.Data.DataTypes.FileDataType[] Attachments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact SubmittingContact, SD.DataTypesCore.Data.Common.AssignmentTarget[] SpecificAssignment, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] ProcessReferences, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference LocationAffected, bool StartFromAdvanced, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact AffectedUser) {
            this.SubmitIncidentAsync(Incident, Attachments, SubmittingContact, SpecificAssignment, ProcessReferences, LocationAffected, StartFromAdvanced, AffectedUser, null);
        }
        
        /// <remarks/>
        public void SubmitIncidentAsync(Brareza.ServiceDesk.Data.ServiceDeskIncident Incident, LogicBase.Core.Data.DataTypes.FileDataType[] Attachments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact SubmittingContact, SD.DataTypesCore.Data.Common.AssignmentTarget[] SpecificAssignment, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] ProcessReferences, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference LocationAffected, bool StartFromAdvanced, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact AffectedUser, object userState) {
            if ((this.SubmitIncidentOperationCompleted == null)) {
                this.SubmitIncidentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSubmitIncidentOperationCompleted);
            }
            this.InvokeAsync("SubmitIncident", new object[] {
                        Incident,
                        Attachments,
                        SubmittingContact,
                        SpecificAssignment,
                        ProcessReferences,
                        LocationAffected,
                        StartFromAdvanced,
                        AffectedUser}, this.SubmitIncidentOperationCompleted, userState);
        }
        
        private void OnSubmitIncidentOperationCompleted(object arg) {
            if ((this.SubmitIncidentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SubmitIncidentCompleted(this, new SubmitIncidentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/SubmitIncidentAndReturnPID", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TrackingIDAndProcessID SubmitIncidentAndReturnPID(Brareza.ServiceDesk.Data.ServiceDeskIncident Incident, LogicBase.Core.Data.DataTypes.FileDataType[] Attachments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact SubmittingContact, SD.DataTypesCore.Data.Common.AssignmentTarget[] SpecificAssignment, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] ProcessReferences, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference LocationAffected, bool StartFromAdvanced, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact AffectedUser) {
            object[] results = this.Invoke("SubmitIncidentAndReturnPID", new object[] {
                        Incident,
                        Attachments,
                        SubmittingContact,
                        SpecificAssignment,
                        ProcessReferences,
                        LocationAffected,
                        StartFromAdvanced,
                        AffectedUser});
            return ((TrackingIDAndProcessID)(results[0]));
        }
        
        /// <remarks/>
        public void SubmitIncidentAndReturnPIDAsync(Brareza.ServiceDesk.Data.ServiceDeskIncident Incident, LogicBase.Core.Data.DataTypes.FileDataType[] Attachments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact SubmittingContact, SD.DataTypesCore.Data.Common.AssignmentTarget[] SpecificAssignment, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] ProcessReferences, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference LocationAffected, bool StartFromAdvanced, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact AffectedUser) {
            this.SubmitIncidentAndReturnPIDAsync(Incident, Attachments, SubmittingContact, SpecificAssignment, ProcessReferences, LocationAffected, StartFromAdvanced, AffectedUser, null);
        }
        
        /// <remarks/>
        public void SubmitIncidentAndReturnPIDAsync(Brareza.ServiceDesk.Data.ServiceDeskIncident Incident, LogicBase.Core.Data.DataTypes.FileDataType[] Attachments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact SubmittingContact, SD.DataTypesCore.Data.Common.AssignmentTarget[] SpecificAssignment, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] ProcessReferences, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference LocationAffected, bool StartFromAdvanced, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact AffectedUser, object userState) {
            if ((this.SubmitIncidentAndReturnPIDOperationCompleted == null)) {
                this.SubmitIncidentAndReturnPIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSubmitIncidentAndReturnPIDOperationCompleted);
            }
            this.InvokeAsync("SubmitIncidentAndReturnPID", new object[] {
                        Incident,
                        Attachments,
                        SubmittingContact,
                        SpecificAssignment,
                        ProcessReferences,
                        LocationAffected,
                        StartFromAdvanced,
                        AffectedUser}, this.SubmitIncidentAndReturnPIDOperationCompleted, userState);
        }
        
        private void OnSubmitIncidentAndReturnPIDOperationCompleted(object arg) {
            if ((this.SubmitIncidentAndReturnPIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SubmitIncidentAndReturnPIDCompleted(this, new SubmitIncidentAndReturnPIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/CheckTimeoutsAndEscalations", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CheckTimeoutsAndEscalations() {
            object[] results = this.Invoke("CheckTimeoutsAndEscalations", new object[0]);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void CheckTimeoutsAndEscalationsAsync() {
            this.CheckTimeoutsAndEscalationsAsync(null);
        }
        
        /// <remarks/>
        public void CheckTimeoutsAndEscalationsAsync(object userState) {
            if ((this.CheckTimeoutsAndEscalationsOperationCompleted == null)) {
                this.CheckTimeoutsAndEscalationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckTimeoutsAndEscalationsOperationCompleted);
            }
            this.InvokeAsync("CheckTimeoutsAndEscalations", new object[0], this.CheckTimeoutsAndEscalationsOperationCompleted, userState);
        }
        
        private void OnCheckTimeoutsAndEscalationsOperationCompleted(object arg) {
            if ((this.CheckTimeoutsAndEscalationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CheckTimeoutsAndEscalationsCompleted(this, new CheckTimeoutsAndEscalationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/TrackStatus", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LogicBase.Core.Models.Workflow.WorkStatus TrackStatus(string workflowTrackingId) {
            object[] results = this.Invoke("TrackStatus", new object[] {
                        workflowTrackingId});
            return ((LogicBase.Core.Models.Workflow.WorkStatus)(results[0]));
        }
        
        /// <remarks/>
        public void TrackStatusAsync(string workflowTrackingId) {
            this.TrackStatusAsync(workflowTrackingId, null);
        }
        
        /// <remarks/>
        public void TrackStatusAsync(string workflowTrackingId, object userState) {
            if ((this.TrackStatusOperationCompleted == null)) {
                this.TrackStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTrackStatusOperationCompleted);
            }
            this.InvokeAsync("TrackStatus", new object[] {
                        workflowTrackingId}, this.TrackStatusOperationCompleted, userState);
        }
        
        private void OnTrackStatusOperationCompleted(object arg) {
            if ((this.TrackStatusCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TrackStatusCompleted(this, new TrackStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetCurrentWorkflowTasks", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LogicBase.Core.Models.Workflow.WorkflowTaskResult[] GetCurrentWorkflowTasks(string workflowTrackingId) {
            object[] results = this.Invoke("GetCurrentWorkflowTasks", new object[] {
                        workflowTrackingId});
            return ((LogicBase.Core.Models.Workflow.WorkflowTaskResult[])(results[0]));
        }
        
        /// <remarks/>
        public void GetCurrentWorkflowTasksAsync(string workflowTrackingId) {
            this.GetCurrentWorkflowTasksAsync(workflowTrackingId, null);
        }
        
        /// <remarks/>
        public void GetCurrentWorkflowTasksAsync(string workflowTrackingId, object userState) {
            if ((this.GetCurrentWorkflowTasksOperationCompleted == null)) {
                this.GetCurrentWorkflowTasksOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCurrentWorkflowTasksOperationCompleted);
            }
            this.InvokeAsync("GetCurrentWorkflowTasks", new object[] {
                        workflowTrackingId}, this.GetCurrentWorkflowTasksOperationCompleted, userState);
        }
        
        private void OnGetCurrentWorkflowTasksOperationCompleted(object arg) {
            if ((this.GetCurrentWorkflowTasksCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCurrentWorkflowTasksCompleted(this, new GetCurrentWorkflowTasksCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/GetCurrentWorkflowTaskIDs", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] GetCurrentWorkflowTaskIDs(string workflowTrackingId) {
            object[] results = this.Invoke("GetCurrentWorkflowTaskIDs", new object[] {
                        workflowTrackingId});
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public void GetCurrentWorkflowTaskIDsAsync(string workflowTrackingId) {
            this.GetCurrentWorkflowTaskIDsAsync(workflowTrackingId, null);
        }
        
        /// <remarks/>
        public void GetCurrentWorkflowTaskIDsAsync(string workflowTrackingId, object userState) {
            if ((this.GetCurrentWorkflowTaskIDsOperationCompleted == null)) {
                this.GetCurrentWorkflowTaskIDsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCurrentWorkflowTaskIDsOperationCompleted);
            }
            this.InvokeAsync("GetCurrentWorkflowTaskIDs", new object[] {
                        workflowTrackingId}, this.GetCurrentWorkflowTaskIDsOperationCompleted, userState);
        }
        
        private void OnGetCurrentWorkflowTaskIDsOperationCompleted(object arg) {
            if ((this.GetCurrentWorkflowTaskIDsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCurrentWorkflowTaskIDsCompleted(this, new GetCurrentWorkflowTaskIDsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/CheckAutoStart", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CheckAutoStart() {
            object[] results = this.Invoke("CheckAutoStart", new object[0]);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void CheckAutoStartAsync() {
            this.CheckAutoStartAsync(null);
        }
        
        /// <remarks/>
        public void CheckAutoStartAsync(object userState) {
            if ((this.CheckAutoStartOperationCompleted == null)) {
                this.CheckAutoStartOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckAutoStartOperationCompleted);
            }
            this.InvokeAsync("CheckAutoStart", new object[0], this.CheckAutoStartOperationCompleted, userState);
        }
        
        private void OnCheckAutoStartOperationCompleted(object arg) {
            if ((this.CheckAutoStartCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CheckAutoStartCompleted(this, new CheckAutoStartCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/CreateIncidentAdvanced", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CreateIncidentAdvanced(Brareza.ServiceDesk.Data.ServiceDeskIncident IncidentToCreate, SD.DataTypesCore.Data.Common.AssignmentTarget[] SpecificAssignments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact PrimaryContact, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact[] AdditionalContacts, int MinutesWorked, string[] Comments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] References, string[] RelevantArticleIDs, LogicBase.Core.Data.DataTypes.FileDataType[] Attachments, string[] ClassicClassificationCategory, SD.DataTypesCore.Data.Common.BusinessServiceSearchResult[] BusinessService, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference Location) {
            object[] results = this.Invoke("CreateIncidentAdvanced", new object[] {
                        IncidentToCreate,
                        SpecificAssignments,
                        PrimaryContact,
                        AdditionalContacts,
                        MinutesWorked,
                        Comments,
                        References,
                        RelevantArticleIDs,
                        Attachments,
                        ClassicClassificationCategory,
                        BusinessService,
                        Location});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void CreateIncidentAdvancedAsync(Brareza.ServiceDesk.Data.ServiceDeskIncident IncidentToCreate, SD.DataTypesCore.Data.Common.AssignmentTarget[] SpecificAssignments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact PrimaryContact, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact[] AdditionalContacts, int MinutesWorked, string[] Comments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] References, string[] RelevantArticleIDs, LogicBase.Core.Data.DataTypes.FileDataType[] Attachments, string[] ClassicClassificationCategory, SD.DataTypesCore.Data.Common.BusinessServiceSearchResult[] BusinessService, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference Location) {
            this.CreateIncidentAdvancedAsync(IncidentToCreate, SpecificAssignments, PrimaryContact, AdditionalContacts, MinutesWorked, Comments, References, RelevantArticleIDs, Attachments, ClassicClassificationCategory, BusinessService, Location, null);
        }
        
        /// <remarks/>
        public void CreateIncidentAdvancedAsync(Brareza.ServiceDesk.Data.ServiceDeskIncident IncidentToCreate, SD.DataTypesCore.Data.Common.AssignmentTarget[] SpecificAssignments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact PrimaryContact, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact[] AdditionalContacts, int MinutesWorked, string[] Comments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] References, string[] RelevantArticleIDs, LogicBase.Core.Data.DataTypes.FileDataType[] Attachments, string[] ClassicClassificationCategory, SD.DataTypesCore.Data.Common.BusinessServiceSearchResult[] BusinessService, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference Location, object userState) {
            if ((this.CreateIncidentAdvancedOperationCompleted == null)) {
                this.CreateIncidentAdvancedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateIncidentAdvancedOperationCompleted);
            }
            this.InvokeAsync("CreateIncidentAdvanced", new object[] {
                        IncidentToCreate,
                        SpecificAssignments,
                        PrimaryContact,
                        AdditionalContacts,
                        MinutesWorked,
                        Comments,
                        References,
                        RelevantArticleIDs,
                        Attachments,
                        ClassicClassificationCategory,
                        BusinessService,
                        Location}, this.CreateIncidentAdvancedOperationCompleted, userState);
        }
        
        private void OnCreateIncidentAdvancedOperationCompleted(object arg) {
            if ((this.CreateIncidentAdvancedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateIncidentAdvancedCompleted(this, new CreateIncidentAdvancedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/CreateIncidentAdvancedAndReturnPID", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TrackingIDAndProcessID CreateIncidentAdvancedAndReturnPID(Brareza.ServiceDesk.Data.ServiceDeskIncident IncidentToCreate, SD.DataTypesCore.Data.Common.AssignmentTarget[] SpecificAssignments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact PrimaryContact, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact[] AdditionalContacts, int MinutesWorked, string[] Comments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] References, string[] RelevantArticleIDs, LogicBase.Core.Data.DataTypes.FileDataType[] Attachments, string[] ClassicClassificationCategory, SD.DataTypesCore.Data.Common.BusinessServiceSearchResult[] BusinessService, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference Location) {
            object[] results = this.Invoke("CreateIncidentAdvancedAndReturnPID", new object[] {
                        IncidentToCreate,
                        SpecificAssignments,
                        PrimaryContact,
                        AdditionalContacts,
                        MinutesWorked,
                        Comments,
                        References,
                        RelevantArticleIDs,
                        Attachments,
                        ClassicClassificationCategory,
                        BusinessService,
                        Location});
            return ((TrackingIDAndProcessID)(results[0]));
        }
        
        /// <remarks/>
        public void CreateIncidentAdvancedAndReturnPIDAsync(Brareza.ServiceDesk.Data.ServiceDeskIncident IncidentToCreate, SD.DataTypesCore.Data.Common.AssignmentTarget[] SpecificAssignments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact PrimaryContact, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact[] AdditionalContacts, int MinutesWorked, string[] Comments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] References, string[] RelevantArticleIDs, LogicBase.Core.Data.DataTypes.FileDataType[] Attachments, string[] ClassicClassificationCategory, SD.DataTypesCore.Data.Common.BusinessServiceSearchResult[] BusinessService, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference Location) {
            this.CreateIncidentAdvancedAndReturnPIDAsync(IncidentToCreate, SpecificAssignments, PrimaryContact, AdditionalContacts, MinutesWorked, Comments, References, RelevantArticleIDs, Attachments, ClassicClassificationCategory, BusinessService, Location, null);
        }
        
        /// <remarks/>
        public void CreateIncidentAdvancedAndReturnPIDAsync(Brareza.ServiceDesk.Data.ServiceDeskIncident IncidentToCreate, SD.DataTypesCore.Data.Common.AssignmentTarget[] SpecificAssignments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact PrimaryContact, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact[] AdditionalContacts, int MinutesWorked, string[] Comments, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference[] References, string[] RelevantArticleIDs, LogicBase.Core.Data.DataTypes.FileDataType[] Attachments, string[] ClassicClassificationCategory, SD.DataTypesCore.Data.Common.BusinessServiceSearchResult[] BusinessService, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference Location, object userState) {
            if ((this.CreateIncidentAdvancedAndReturnPIDOperationCompleted == null)) {
                this.CreateIncidentAdvancedAndReturnPIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateIncidentAdvancedAndReturnPIDOperationCompleted);
            }
            this.InvokeAsync("CreateIncidentAdvancedAndReturnPID", new object[] {
                        IncidentToCreate,
                        SpecificAssignments,
                        PrimaryContact,
                        AdditionalContacts,
                        MinutesWorked,
                        Comments,
                        References,
                        RelevantArticleIDs,
                        Attachments,
                        ClassicClassificationCategory,
                        BusinessService,
                        Location}, this.CreateIncidentAdvancedAndReturnPIDOperationCompleted, userState);
        }
        
        private void OnCreateIncidentAdvancedAndReturnPIDOperationCompleted(object arg) {
            if ((this.CreateIncidentAdvancedAndReturnPIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateIncidentAdvancedAndReturnPIDCompleted(this, new CreateIncidentAdvancedAndReturnPIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/CreateIncidentSimple", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CreateIncidentSimple(string IncidentName, string IncidentDescription, string ContactEmail, string AffectedUserEmail) {
            object[] results = this.Invoke("CreateIncidentSimple", new object[] {
                        IncidentName,
                        IncidentDescription,
                        ContactEmail,
                        AffectedUserEmail});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void CreateIncidentSimpleAsync(string IncidentName, string IncidentDescription, string ContactEmail, string AffectedUserEmail) {
            this.CreateIncidentSimpleAsync(IncidentName, IncidentDescription, ContactEmail, AffectedUserEmail, null);
        }
        
        /// <remarks/>
        public void CreateIncidentSimpleAsync(string IncidentName, string IncidentDescription, string ContactEmail, string AffectedUserEmail, object userState) {
            if ((this.CreateIncidentSimpleOperationCompleted == null)) {
                this.CreateIncidentSimpleOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateIncidentSimpleOperationCompleted);
            }
            this.InvokeAsync("CreateIncidentSimple", new object[] {
                        IncidentName,
                        IncidentDescription,
                        ContactEmail,
                        AffectedUserEmail}, this.CreateIncidentSimpleOperationCompleted, userState);
        }
        
        private void OnCreateIncidentSimpleOperationCompleted(object arg) {
            if ((this.CreateIncidentSimpleCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateIncidentSimpleCompleted(this, new CreateIncidentSimpleCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/CreateIncidentSimpleAndReturnPID", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TrackingIDAndProcessID CreateIncidentSimpleAndReturnPID(string IncidentName, string IncidentDescription, string ContactEmail, string AffectedUserEmail) {
            object[] results = this.Invoke("CreateIncidentSimpleAndReturnPID", new object[] {
                        IncidentName,
                        IncidentDescription,
                        ContactEmail,
                        AffectedUserEmail});
            return ((TrackingIDAndProcessID)(results[0]));
        }
        
        /// <remarks/>
        public void CreateIncidentSimpleAndReturnPIDAsync(string IncidentName, string IncidentDescription, string ContactEmail, string AffectedUserEmail) {
            this.CreateIncidentSimpleAndReturnPIDAsync(IncidentName, IncidentDescription, ContactEmail, AffectedUserEmail, null);
        }
        
        /// <remarks/>
        public void CreateIncidentSimpleAndReturnPIDAsync(string IncidentName, string IncidentDescription, string ContactEmail, string AffectedUserEmail, object userState) {
            if ((this.CreateIncidentSimpleAndReturnPIDOperationCompleted == null)) {
                this.CreateIncidentSimpleAndReturnPIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateIncidentSimpleAndReturnPIDOperationCompleted);
            }
            this.InvokeAsync("CreateIncidentSimpleAndReturnPID", new object[] {
                        IncidentName,
                        IncidentDescription,
                        ContactEmail,
                        AffectedUserEmail}, this.CreateIncidentSimpleAndReturnPIDOperationCompleted, userState);
        }
        
        private void OnCreateIncidentSimpleAndReturnPIDOperationCompleted(object arg) {
            if ((this.CreateIncidentSimpleAndReturnPIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateIncidentSimpleAndReturnPIDCompleted(this, new CreateIncidentSimpleAndReturnPIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/CreateIncidentFromID", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CreateIncidentFromID(string ProcessID, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact SubmittingContact, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact AffectedUser) {
            object[] results = this.Invoke("CreateIncidentFromID", new object[] {
                        ProcessID,
                        SubmittingContact,
                        AffectedUser});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void CreateIncidentFromIDAsync(string ProcessID, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact SubmittingContact, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact AffectedUser) {
            this.CreateIncidentFromIDAsync(ProcessID, SubmittingContact, AffectedUser, null);
        }
        
        /// <remarks/>
        public void CreateIncidentFromIDAsync(string ProcessID, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact SubmittingContact, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact AffectedUser, object userState) {
            if ((this.CreateIncidentFromIDOperationCompleted == null)) {
                this.CreateIncidentFromIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateIncidentFromIDOperationCompleted);
            }
            this.InvokeAsync("CreateIncidentFromID", new object[] {
                        ProcessID,
                        SubmittingContact,
                        AffectedUser}, this.CreateIncidentFromIDOperationCompleted, userState);
        }
        
        private void OnCreateIncidentFromIDOperationCompleted(object arg) {
            if ((this.CreateIncidentFromIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateIncidentFromIDCompleted(this, new CreateIncidentFromIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/CreateIncidentFromIDAndReturnPID", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TrackingIDAndProcessID CreateIncidentFromIDAndReturnPID(string ProcessID, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact SubmittingContact, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact AffectedUser) {
            object[] results = this.Invoke("CreateIncidentFromIDAndReturnPID", new object[] {
                        ProcessID,
                        SubmittingContact,
                        AffectedUser});
            return ((TrackingIDAndProcessID)(results[0]));
        }
        
        /// <remarks/>
        public void CreateIncidentFromIDAndReturnPIDAsync(string ProcessID, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact SubmittingContact, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact AffectedUser) {
            this.CreateIncidentFromIDAndReturnPIDAsync(ProcessID, SubmittingContact, AffectedUser, null);
        }
        
        /// <remarks/>
        public void CreateIncidentFromIDAndReturnPIDAsync(string ProcessID, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact SubmittingContact, LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessContact AffectedUser, object userState) {
            if ((this.CreateIncidentFromIDAndReturnPIDOperationCompleted == null)) {
                this.CreateIncidentFromIDAndReturnPIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateIncidentFromIDAndReturnPIDOperationCompleted);
            }
            this.InvokeAsync("CreateIncidentFromIDAndReturnPID", new object[] {
                        ProcessID,
                        SubmittingContact,
                        AffectedUser}, this.CreateIncidentFromIDAndReturnPIDOperationCompleted, userState);
        }
        
        private void OnCreateIncidentFromIDAndReturnPIDOperationCompleted(object arg) {
            if ((this.CreateIncidentFromIDAndReturnPIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateIncidentFromIDAndReturnPIDCompleted(this, new CreateIncidentFromIDAndReturnPIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/set_Global_ReportProcessID", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void set_Global_ReportProcessID(string workflowTrackingId, string dataValue, bool replaceOnlyInCurrentModel, bool insertIfDoesNotExist) {
            this.Invoke("set_Global_ReportProcessID", new object[] {
                        workflowTrackingId,
                        dataValue,
                        replaceOnlyInCurrentModel,
                        insertIfDoesNotExist});
        }
        
        /// <remarks/>
        public void set_Global_ReportProcessIDAsync(string workflowTrackingId, string dataValue, bool replaceOnlyInCurrentModel, bool insertIfDoesNotExist) {
            this.set_Global_ReportProcessIDAsync(workflowTrackingId, dataValue, replaceOnlyInCurrentModel, insertIfDoesNotExist, null);
        }
        
        /// <remarks/>
        public void set_Global_ReportProcessIDAsync(string workflowTrackingId, string dataValue, bool replaceOnlyInCurrentModel, bool insertIfDoesNotExist, object userState) {
            if ((this.set_Global_ReportProcessIDOperationCompleted == null)) {
                this.set_Global_ReportProcessIDOperationCompleted = new System.Threading.SendOrPostCallback(this.Onset_Global_ReportProcessIDOperationCompleted);
            }
            this.InvokeAsync("set_Global_ReportProcessID", new object[] {
                        workflowTrackingId,
                        dataValue,
                        replaceOnlyInCurrentModel,
                        insertIfDoesNotExist}, this.set_Global_ReportProcessIDOperationCompleted, userState);
        }
        
        private void Onset_Global_ReportProcessIDOperationCompleted(object arg) {
            if ((this.set_Global_ReportProcessIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.set_Global_ReportProcessIDCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("www.transparentlogic.com/get_Global_ReportProcessID", RequestNamespace="www.transparentlogic.com", ResponseNamespace="www.transparentlogic.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string get_Global_ReportProcessID(string workflowTrackingId) {
            object[] results = this.Invoke("get_Global_ReportProcessID", new object[] {
                        workflowTrackingId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void get_Global_ReportProcessIDAsync(string workflowTrackingId) {
            this.get_Global_ReportProcessIDAsync(workflowTrackingId, null);
        }
        
        /// <remarks/>
        public void get_Global_ReportProcessIDAsync(string workflowTrackingId, object userState) {
            if ((this.get_Global_ReportProcessIDOperationCompleted == null)) {
                this.get_Global_ReportProcessIDOperationCompleted = new System.Threading.SendOrPostCallback(this.Onget_Global_ReportProcessIDOperationCompleted);
            }
            this.InvokeAsync("get_Global_ReportProcessID", new object[] {
                        workflowTrackingId}, this.get_Global_ReportProcessIDOperationCompleted, userState);
        }
        
        private void Onget_Global_ReportProcessIDOperationCompleted(object arg) {
            if ((this.get_Global_ReportProcessIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.get_Global_ReportProcessIDCompleted(this, new get_Global_ReportProcessIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
