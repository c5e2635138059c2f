/*
 * Submits a service desk incident to a remote incident management web service from inside a
 * workflow and stores the returned tracking ID, and optionally the new process ID, in the workflow
 * data. Inputs are held as VariableOrValue or ArrayBuilder settings, and Run resolves them against
 * the current IData. WriteToStream and ReadFromStream save and restore those settings by key.
 * GetAddedData declares the output variables under the same names that Run later writes, so Result
 * and ProcessIDResult tie the two together.
 */
namespace SD.Components.ServiceCalls {
    using System;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Xml.Serialization;
    using LogicBase.Core;
    using LogicBase.Core.Data;
    using LogicBase.Core.Data.DataTypes;
    using LogicBase.Core.Data.TypeEditors;
    using LogicBase.Core.Utilities;
    using LogicBase.Core.PropertySheets;
    using LogicBase.Framework;
    using Brareza.ServiceDesk.Data;
    using Brareza.ServiceDesk.Incidents;
    using SD.DataTypesCore.Data.Common;
    using SD.Components.Misc.Exceptions;
    using SD.Components.ServiceDeskIncidentManagement;
    using LogicBase.Core.Utilities.PropertySheets;
    using LogicBase.Core.Licensing.New.Attributes;
    using LogicBase.Core.Ensemble.ReportingStorageGateway;
    using SD.Components.Misc;
    using LogicBase.Components.ActiveDirectory;
    using LogicBase.Core.DataConversions;
    using System.DirectoryServices.AccountManagement;
    using Alvovio.Workflow;
    using System.Collections.Generic;
    using Brareza.ServiceDesk.Incidents.WebDesk;
    using LogicBase.Components.Email.Data;
    using LogicBase.Components.Email;
    using LogicBase.Components.Default.Security;

    /// <summary>
    /// The attributes merge the property categories used below into designer pages. For example,
    /// "relative url", "inputs" and "outputs" all appear on the "Configuration" page and "Others"
    /// appears on "Advanced". Renaming a Category string on a property moves it off its page.
    /// </summary>
    [Serializable]
    [ComponentCategory("ServiceDesk.ProcessConnectors")]
    [ServiceContext("ServiceDesk")]
    [PropertyPageJoin("Advanced", new string[] { "Others"})]
    [PropertyPageOrder(new string[] {"Configuration", "Advanced", "Settings"})]
    [PropertyPageJoin("Configuration", new string[] { "relative url", "headers",
        "inputs", "outputs"})]
    [PropertyPageJoin("Security", new[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" })]
    [PropertyPageJoin("Params Usage", new string[] { "input params", "output params"})]
    [PropertyPageJoin("Directory Service", new string[] { "Session" })]
    public class SubmitIncidentComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded {
        // Starts as a literal 10000. Run unboxes the resolved value with an (int) cast and passes
        // it unchanged to the proxy's Timeout.
        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);
        private VariableOrValueDataType _Incident = new VariableOrValueDataType(typeof(ServiceDeskIncident));
        private ArrayBuilderDataType _Attachments = new ArrayBuilderDataType(typeof(FileDataType));
        // The contact recorded as submitting the incident. RunValidation requires it to be filled
        // in.
        private VariableOrValueDataType _SubmittingContact = new VariableOrValueDataType(typeof(ReportProcessContact));
        // Array inputs resolve to typed arrays in Run, here AssignmentTarget[]. They may resolve
        // to null, and Run forwards that null to the service unchanged.
        private ArrayBuilderDataType _SpecificAssignment = new ArrayBuilderDataType(typeof(AssignmentTarget));
        private ArrayBuilderDataType _ProcessReferences = new ArrayBuilderDataType(typeof(ReportProcessReference));
        private VariableOrValueDataType _LocationAffected = new VariableOrValueDataType(typeof(ReportProcessReference));
        // Optional. When it is not filled in, Run sends false without reading it.
        private VariableOrValueDataType _StartFromAdvanced = new VariableOrValueDataType(typeof(bool));
        private VariableOrValueDataType _AffectedUser = new VariableOrValueDataType(typeof(ReportProcessContact));
        private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));
        // Optional. When it is empty, Run asks ProxyFactory for a proxy with a null token.
        private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
        // When false, a null reply from the service makes Run throw. The flag also marks the
        // Result output definition as nullable in GetAddedData.
        private bool _canReturnNull = false;
        // Default name of the workflow variable that receives the tracking ID.
        private string _Result = "SubmitIncidentComponentResult";
        // Controls whether the process ID output is declared and written. It defaults to false, so
        // only the tracking ID is produced unless it is turned on.
        private bool _returnPID = false;
        private string _ProcessIDResult = "NewIncidentProcessID";
        // Only a component created in design mode gets a default endpoint. A component loaded from
        // a stream takes _Url from the stream instead, because ReadFromStream reads that key
        // unconditionally.
        public SubmitIncidentComponent() {
            if (DesignMode.IsInDesignMode) {
                this.Url.DefaultValue = "http://203.0.113.10/SD.IncidentManagementProcess/IncidentManagement.asmx";
            }
        }
        // The VariableOrValueNotEmptyRule and the int variable type are declared here, not in
        // RunValidation. The value must resolve to a boxed int, or the cast in Run fails.
        [Category("Others")]
        [VariableOrValueNotEmptyRule]
        [VariableType(typeof(int))]
        public VariableOrValueDataType Timeout {
            get {
                return this._Timeout;
            }
            set {
                this._Timeout = value;
                // Each of these setters calls IsValid(true), so the designer re-checks the
                // component as soon as a setting changes.
                this.IsValid(true);
            }
        }
        [Category("inputs")]
        [VariableType(typeof(ServiceDeskIncident))]
        public VariableOrValueDataType Incident {
            get {
                return this._Incident;
            }
            set {
                this._Incident = value;
                this.IsValid(true);
            }
        }
        // The true flag in VariableType marks an array input, which matches the FileDataType[]
        // cast in Run.
        [Category("inputs")]
        [VariableType(typeof(FileDataType), true)]
        public ArrayBuilderDataType Attachments {
            get {
                return this._Attachments;
            }
            set {
                this._Attachments = value;
                this.IsValid(true);
            }
        }
        [Category("inputs")]
        [VariableType(typeof(ReportProcessContact))]
        public VariableOrValueDataType SubmittingContact {
            get {
                return this._SubmittingContact;
            }
            set {
                this._SubmittingContact = value;
                this.IsValid(true);
            }
        }
        [Category("inputs")]
        [VariableType(typeof(AssignmentTarget), true)]
        public ArrayBuilderDataType SpecificAssignment {
            get {
                return this._SpecificAssignment;
            }
            set {
                this._SpecificAssignment = value;
                this.IsValid(true);
            }
        }
        [Category("inputs")]
        [VariableType(typeof(ReportProcessReference), true)]
        public ArrayBuilderDataType ProcessReferences {
            get {
                return this._ProcessReferences;
            }
            set {
                this._ProcessReferences = value;
                this.IsValid(true);
            }
        }
        [Category("inputs")]
        [VariableType(typeof(ReportProcessReference))]
        public VariableOrValueDataType LocationAffected {
            get {
                return this._LocationAffected;
            }
            set {
                this._LocationAffected = value;
                this.IsValid(true);
            }
        }
        // Run reads this through Convert.ToBoolean, so any value that converts to bool works, not
        // only a bool variable.
        [Category("inputs")]
        [VariableType(typeof(bool))]
        public VariableOrValueDataType StartFromAdvanced {
            get {
                return this._StartFromAdvanced;
            }
            set {
                this._StartFromAdvanced = value;
                this.IsValid(true);
            }
        }
        [Category("inputs")]
        [VariableType(typeof(ReportProcessContact))]
        public VariableOrValueDataType AffectedUser {
            get {
                return this._AffectedUser;
            }
            set {
                this._AffectedUser = value;
                this.IsValid(true);
            }
        }
        // Run assigns the resolved string straight to the proxy's Url, so it must be the full
        // address of the service.
        [Category("relative url")]
        [VariableOrValueNotEmptyRule]
        [VariableType(typeof(string))]
        public VariableOrValueDataType Url {
            get {
                return this._Url;
            }
            set {
                this._Url = value;
                this.IsValid(true);
            }
        }
        // This token is the only security input Run passes to ProxyFactory.GetProxy.
        [Category("Security")]
        [VariableType(typeof(ProxySecurityToken))]
        public VariableOrValueDataType SecurityToken {
            get {
                return this._securityToken;
            }
            set {
                this._securityToken = value;
                this.IsValid(true);
            }
        }

        // PropertyIndex(0) puts this flag first among the output properties.
        [Category("outputs")]
        [PropertyIndex(0)]
        public bool CanReturnNull {
            get {
                return this._canReturnNull;
            }
            set {
                this._canReturnNull = value;
                this.IsValid(true);
            }
        }

        [Category("outputs")]
        [Editor(typeof(VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [VariableType(typeof(string), false, true)]
        [StringNotEmptyRule]
        public string Result {
            get {
                return this._Result;
            }
            set {
                this._Result = value;
                this.IsValid(true);
            }
        }

        // Unlike the other setters, this one does not call IsValid. Its value also decides whether
        // ProcessIDResult is shown in the designer.
        [Category("outputs")]
        public bool ReturnProcessID {
            get {
                return _returnPID;
            }
            set {
                _returnPID = value;
            }
        }

        [Category("outputs")]
        [Editor(typeof(VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [VariableType(typeof(string), false, true)]
        [BoolConditionalHide("ReturnProcessID", BoolConditionalHideType.FALSE)]
        public string ProcessIDResult {
            get {
                return this._ProcessIDResult;
            }
            set {
                this._ProcessIDResult = value;
                this.IsValid(true);
            }
        }

        // Only Incident, SubmittingContact and AffectedUser are checked here. Each empty one adds
        // its own reason, so one pass can report all three at once. Attachments,
        // SpecificAssignment, ProcessReferences, LocationAffected, StartFromAdvanced and the
        // security token are not checked and may stay empty.
        protected override InvalidReason[] RunValidation() {
            InvalidReasonsList _result = new InvalidReasonsList();
            if (!(this._Incident.IsFilledIn())) {
                _result.Add(new InvalidReason(this, "\'Incident\' must be filled in", "Incident"));
            }
            if (!(this._SubmittingContact.IsFilledIn())) {
                _result.Add(new InvalidReason(this, "\'SubmittingContact\' must be filled in", "SubmittingContact"));
            }
            if (!(this._AffectedUser.IsFilledIn())) {
                _result.Add(new InvalidReason(this, "\'AffectedUser\' must be filled in", "AffectedUser"));
            }
            return _result.GetInvalidReasons();
        }

        // The base state is written first, then every field under its own field name. Each key
        // must match the one ReadFromStream looks up, or the value is silently lost when the
        // component is loaded.
        public override void WriteToStream(ObjectWriteStream stream) {
            base.WriteToStream(stream);
            stream.AddValue("_Url", this._Url);
            stream.AddValue("_Timeout", this._Timeout);
            stream.AddValue("_canReturnNull", this._canReturnNull);
            stream.AddValue("_Result", this._Result);
            stream.AddValue("_Incident", this._Incident);
            stream.AddValue("_Attachments", this._Attachments);
            stream.AddValue("_SubmittingContact", this._SubmittingContact);
            stream.AddValue("_SpecificAssignment", this._SpecificAssignment);
            stream.AddValue("_ProcessReferences", this._ProcessReferences);
            stream.AddValue("_LocationAffected", this._LocationAffected);
            stream.AddValue("_StartFromAdvanced", this._StartFromAdvanced);
            stream.AddValue("_AffectedUser", this._AffectedUser);
            stream.AddValue("_returnPID", this._returnPID);
            stream.AddValue("_ProcessIDResult", this._ProcessIDResult);
            stream.AddValue("_securityToken", this._securityToken);
        }

        // Reads keys in the same style as WriteToStream. _Url, _Timeout and _Result are read
        // unconditionally. Every other key is read only when present, so a stream without it
        // leaves the field at its initializer value. For example, a missing "_returnPID" leaves it
        // false and a missing "_ProcessIDResult" leaves "NewIncidentProcessID".
        public override void ReadFromStream(ObjectReadStream stream) {
            base.ReadFromStream(stream);
            this._Url = ((VariableOrValueDataType)(stream.GetValue("_Url", typeof(VariableOrValueDataType))));
            this._Timeout = ((VariableOrValueDataType)(stream.GetValue("_Timeout", typeof(VariableOrValueDataType))));
            // Uses GetBoolean because _canReturnNull is a plain bool rather than a
            // VariableOrValueDataType.
            if (stream.ContainsValue("_canReturnNull")) this._canReturnNull = stream.GetBoolean("_canReturnNull");
            // This read has no ContainsValue guard, so whatever the stream returns for "_Result"
            // replaces the default name.
            this._Result = ((string)(stream.GetValue("_Result", typeof(string))));
            if (stream.ContainsValue("_Incident")) {
                this._Incident = ((VariableOrValueDataType)(stream.GetValue("_Incident", typeof(VariableOrValueDataType))));
            }
            if (stream.ContainsValue("_Attachments")) {
                this._Attachments = ((ArrayBuilderDataType)(stream.GetValue("_Attachments", typeof(ArrayBuilderDataType))));
            }
            if (stream.ContainsValue("_SubmittingContact")) {
                this._SubmittingContact = ((VariableOrValueDataType)(stream.GetValue("_SubmittingContact", typeof(VariableOrValueDataType))));
            }
            if (stream.ContainsValue("_SpecificAssignment")) {
                this._SpecificAssignment = ((ArrayBuilderDataType)(stream.GetValue("_SpecificAssignment", typeof(ArrayBuilderDataType))));
            }
            if (stream.ContainsValue("_ProcessReferences")) {
                this._ProcessReferences = ((ArrayBuilderDataType)(stream.GetValue("_ProcessReferences", typeof(ArrayBuilderDataType))));
            }
            if (stream.ContainsValue("_LocationAffected")) {
                this._LocationAffected = ((VariableOrValueDataType)(stream.GetValue("_LocationAffected", typeof(VariableOrValueDataType))));
            }
            if (stream.ContainsValue("_StartFromAdvanced")) {
                this._StartFromAdvanced = ((VariableOrValueDataType)(stream.GetValue("_StartFromAdvanced", typeof(VariableOrValueDataType))));
            }
            if (stream.ContainsValue("_AffectedUser")) {
                this._AffectedUser = ((VariableOrValueDataType)(stream.GetValue("_AffectedUser", typeof(VariableOrValueDataType))));
            }
            if (stream.ContainsValue("_returnPID")) {
                this._returnPID = stream.GetBoolean("_returnPID");
            }
            if (stream.ContainsValue("_ProcessIDResult")) {
                this._ProcessIDResult = ((string)(stream.GetValue("_ProcessIDResult", typeof(string))));
            }
            if (stream.ContainsValue("_securityToken")) this._securityToken = ((VariableOrValueDataType)(stream.GetValue("_securityToken", typeof(VariableOrValueDataType))));
        }

        // Declares the variables Run writes. With the defaults and ReturnProcessID true, it
        // returns two string definitions: "SubmitIncidentComponentResult", nullable as
        // CanReturnNull says, and "NewIncidentProcessID". With ReturnProcessID false, it returns
        // only the first.
        public DataDefinition[] GetAddedData() {
            List<DataDefinition> _result = new List<DataDefinition>();
            if (((this.Result != null)
                        && (this.Result != ""))) {
                _result.Add(new DataDefinition(this.Result, typeof(string), false, this.CanReturnNull));
            }
            if (((this._returnPID)
                        && (!string.IsNullOrEmpty(this._ProcessIDResult)))) {
                // The process ID definition uses the three-argument constructor, so CanReturnNull
                // has no effect on it.
                _result.Add(new DataDefinition(this._ProcessIDResult, typeof(string), false));
            }
            return _result.ToArray();
        }

        // Resolves every input against the current data and builds a web service proxy. It then
        // points the proxy at the configured Url and Timeout, submits the incident and copies the
        // returned IDs into data. Any exception is logged here and rethrown.
        public override void Run(IData data) {
            try {
                // This logs the configured setting, not the resolved value. The resolved value is
                // logged only when debug is enabled.
                this.LogDebug(data, "Incident = " + Incident);
                // Validation only checks that the setting is filled in. The resolved incident may
                // still be null, and it is passed to the service as it is.
                ServiceDeskIncident inputValueIncident = ((ServiceDeskIncident)(this.Incident.GetValue(data)));
                if (this.IsDebugEnabled) {
                    if (inputValueIncident != null) {
                        this.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "Incident", typeof(ServiceDeskIncident), inputValueIncident));
                    } else {
                        this.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "Incident", typeof(ServiceDeskIncident)));
                    }
                }
                this.LogDebug(data, "Attachments = " + Attachments);
                // A null array here reaches the service as null. It is not replaced by an empty
                // array.
                FileDataType[] inputValueAttachments = ((FileDataType[])(this.Attachments.GetValue(data)));
                if (this.IsDebugEnabled) {
                    if (inputValueAttachments != null) {
                        this.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "Attachments", typeof(FileDataType[]), inputValueAttachments));
                    } else {
                        this.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "Attachments", typeof(FileDataType[])));
                    }
                }
                this.LogDebug(data, "SubmittingContact = " + SubmittingContact);
                ReportProcessContact inputValueSubmittingContact = ((ReportProcessContact)(this.SubmittingContact.GetValue(data)));
                if (this.IsDebugEnabled) {
                    if (inputValueSubmittingContact != null) {
                        this.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "SubmittingContact", typeof(ReportProcessContact), inputValueSubmittingContact));
                    } else {
                        this.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "SubmittingContact", typeof(ReportProcessContact)));
                    }
                }
                this.LogDebug(data, "SpecificAssignment = " + SpecificAssignment);
                AssignmentTarget[] inputValueSpecificAssignment = ((AssignmentTarget[])(this.SpecificAssignment.GetValue(data)));
                if (this.IsDebugEnabled) {
                    if (inputValueSpecificAssignment != null) {
                        this.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "SpecificAssignment", typeof(AssignmentTarget[]), inputValueSpecificAssignment));
                    } else {
                        this.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "SpecificAssignment", typeof(AssignmentTarget[])));
                    }
                }
                this.LogDebug(data, "ProcessReferences = " + ProcessReferences);
                ReportProcessReference[] inputValueProcessReferences = ((ReportProcessReference[])(this.ProcessReferences.GetValue(data)));
                if (this.IsDebugEnabled) {
                    if (inputValueProcessReferences != null) {
                        this.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "ProcessReferences", typeof(ReportProcessReference[]), inputValueProcessReferences));
                    } else {
                        this.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "ProcessReferences", typeof(ReportProcessReference[])));
                    }
                }
                this.LogDebug(data, "LocationAffected = " + LocationAffected);
                ReportProcessReference inputValueLocationAffected = ((ReportProcessReference)(this.LocationAffected.GetValue(data)));
                if (this.IsDebugEnabled) {
                    if (inputValueLocationAffected != null) {
                        this.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "LocationAffected", typeof(ReportProcessReference), inputValueLocationAffected));
                    } else {
                        this.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "LocationAffected", typeof(ReportProcessReference)));
                    }
                }
                // AffectedUser is resolved without the unconditional debug line that the earlier
                // inputs write first.
                ReportProcessContact inputValueAffectedUser = ((ReportProcessContact)(this.AffectedUser.GetValue(data)));
                if (this.IsDebugEnabled) {
                    if (inputValueAffectedUser != null) {
                        this.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "AffectedUser", typeof(ReportProcessContact), inputValueAffectedUser));
                    } else {
                        this.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "AffectedUser", typeof(ReportProcessContact)));
                    }
                }
                string inputValueUrl = ((string)(this.Url.GetValue(data)));
                if (this.IsDebugEnabled) {
                    this.LogDebug(data, "Url = " + inputValueUrl);
                }
                // Unboxing requires the stored value to be exactly an int. For example, a long or
                // a string throws InvalidCastException, which the catch below logs and rethrows.
                int inputValueTimeout = ((int)(this.Timeout.GetValue(data)));
                if (this.IsDebugEnabled) {
                    this.LogDebug(data, "Timeout = " + inputValueTimeout.ToString());
                }
                // Stays null unless the token setting is filled in, so an empty setting never
                // calls GetValue.
                ProxySecurityToken inputValuesecurityToken = null;
                if (this._securityToken.IsFilledIn()) {
                    inputValuesecurityToken = (ProxySecurityToken)this._securityToken.GetValue(data);
                }
                this.LogDebug(data, "Getting the WebService Proxy");
                // The proxy comes from ProxyFactory with the optional token. Url and Timeout are
                // set afterwards, so each run uses this component's own endpoint and limit.
                SD.Components.ServiceDeskIncidentManagement.IncidentManagement incidentManagement = (SD.Components.ServiceDeskIncidentManagement.IncidentManagement)LogicBase.Core.Utilities.ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskIncidentManagement.IncidentManagement), inputValuesecurityToken);
                this.LogDebug(data, string.Format("Proxy is: {0}", incidentManagement));
                incidentManagement.Url = inputValueUrl;
                incidentManagement.Timeout = inputValueTimeout;
                this.LogDebug(data, string.Format("Calling the Web Service Method Now"));
                // send the request
                bool inputValueStartFromAdvanced = this.StartFromAdvanced.IsFilledIn() && Convert.ToBoolean(this.StartFromAdvanced.GetValue(data));
                // The arguments are positional and must stay in this order. For example, swapping
                // the two ReportProcessContact values would compile but exchange the submitter and
                // the affected user.
                TrackingIDAndProcessID incidentPIDPair = incidentManagement.SubmitIncidentAndReturnPID(
                    inputValueIncident, inputValueAttachments, inputValueSubmittingContact, 
                    inputValueSpecificAssignment, inputValueProcessReferences, 
                    inputValueLocationAffected, inputValueStartFromAdvanced, inputValueAffectedUser);
                this.LogDebug(data, string.Format("Got a result"));
                // A non-null reply always writes the tracking ID to the Result variable. It writes
                // the process ID only when ReturnProcessID is set.
                if (incidentPIDPair != null) {
                    // get response back
                    this.LogDebug(data, string.Format("Get Tracking ID"));
                    data[this.Result] = incidentPIDPair.WorkflowTrackingID;
                    if (this._returnPID) {
                        this.LogDebug(data, string.Format("Got PID"));
                        data[this.ProcessIDResult] = incidentPIDPair.ProcessID;
                    }
                } else if (!this.CanReturnNull) {
                    // This exception is logged here and then again by the catch below before it
                    // propagates.
                    Exception exNull = new Exception("Null return is not allowed");
                    if (this.IsErrorEnabled) this.LogError(data, exNull);
                    throw exNull;
                }
                if (this.IsDebugEnabled) {
                    this.LogDebug(data, "done!");
                }
            } catch (Exception ex) {
                if (this.IsErrorEnabled) {
                    this.LogError(data, "Exception at Run method with message :" + ex.Message);
                }
                // A bare throw rethrows the exception with its original stack trace, so the
                // workflow engine sees the real failure point.
                throw;
            }
        }
    }
}
