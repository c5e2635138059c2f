/*
 * Asks a ServiceDesk web service for the SLA requirements of an incident and writes them onto that
 * incident's SLA object. Designer properties hold the URL, timeout, security token, incident input
 * and output variable names, and they are persisted under fixed keys by WriteToStream and
 * ReadFromStream. Run resolves each setting from the process data, gets a proxy from ProxyFactory,
 * calls SetupSLARequirements, copies the overall and per-level time spans into the SLA, and stores
 * the incident under the Result name. The derived component first compares SLA names and, when
 * they differ, rebuilds the levels while keeping the work start date, and also outputs a Boolean
 * flag. GetAddedData declares the variables that Run writes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LogicBase.Framework;
using System.ComponentModel;
using LogicBase.Core;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data;
using LogicBase.Core.Utilities.PropertySheets;
using Brareza.ServiceDesk.Data;
using LogicBase.Core.Utilities;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Licensing.New.Attributes;
using SD.DataTypesCore.Data.Incident;
using SD.Data.Incident;
using LogicBase.Components.Default.Security;

namespace SD.Components.DB {
    /// <summary>
    /// Single-path process component. Its RunValidation, stream methods and GetAddedData all work
    /// from the private fields below.
    /// </summary>
    [Serializable]
    [ComponentCategory("ServiceDesk.Data.Incidents")]
    [PropertyPageJoin("Security", new string[] {"Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security"})]
    [PropertyPageJoin("Params Usage", new string[] {"input params", "output params"})]
    [PropertyPageJoin("Directory Service", new string[] {"Session"})]
    [PropertyPageJoin("Advanced", new string[] { "Others" }) ]
    [ServiceContext("ServiceDesk")]
    [BrarezaPublisher()]
    [PropertyPageOrder("Configuration", "Advanced", "Settings")]
    [PropertyPageJoin("Configuration", new string[] { "relative url"
        , "headers"
        , "inputs"
        , "outputs"
    })]
    public class SetupSLARequirementsComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded {

        #region private members
        // When false, a null reply from the service makes Run throw. When true, the step finishes
        // without writing Result.
        private bool _canReturnNull = false;
        // Must resolve to an Int32. Run passes it unchanged to the proxy's Timeout, and the
        // default is 10000.
        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(Int32), 10000);
        protected VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
        // Chooses how RunValidation reports an empty Incident and whether Run replaces the
        // incident with null. Streams that lack this key keep Variable.
        private WebParamUsageType _usage_Input_Incident = WebParamUsageType.Variable;
        // Holds the name of the output variable, not a value. Run writes the incident under this
        // key, and GetAddedData declares it.
        protected string _Result = "SetupSLARequirementsComponentResult";
        private VariableOrValueDataType _Incident = new VariableOrValueDataType(typeof(ServiceDeskIncident));
        private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(String));
        #endregion
        // A default URL is filled in only when running in the designer, so instances created at
        // run time start with an empty Url.
        public SetupSLARequirementsComponent() {
            if (DesignMode.IsInDesignMode) {
                Url.DefaultValue = "http://10.113.0.141/SD.DataServices/ServiceDeskDataServices.asmx";
            }
        }

        [Category("Others")]
        [VariableType(typeof(Int32), false, false)]
        [VariableOrValueNotEmptyRule]
        public VariableOrValueDataType Timeout {
            get { return _Timeout; }
            // Each setter here calls IsValid(true), so the designer re-runs RunValidation after
            // every change.
            set { _Timeout = value; IsValid(true); }
        }

        #region WebParam UsageSetters
        [DisplayName("Incident")]
        [Category("input params")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_Incident {
            get { return _usage_Input_Incident; }
            set { _usage_Input_Incident = value; IsValid(true); }

        }
        #endregion

        // Checks only Incident. When it is empty, Constant usage gives a reason with no break
        // level, Variable gives a BreakLevel.Run reason, and Ignored gives no reason at all. For
        // example, an empty Incident with Variable usage yields one reason that applies at run
        // time.
        protected override InvalidReason[] RunValidation() {
            InvalidReasonsList invalidReasons = new InvalidReasonsList();
            //Incident Check
            if (!_Incident.IsFilledIn()) {
                if (_usage_Input_Incident == WebParamUsageType.Constant) {
                    invalidReasons.Add(new InvalidReason(this, "'Incident' must be filled in", "Incident"));
                }
                else if (_usage_Input_Incident == WebParamUsageType.Variable) {
                    invalidReasons.Add(new InvalidReason(this, "'Incident' is empty", BreakLevel.Run, "Incident"));
                }
            }
            return invalidReasons.GetInvalidReasons();
        }

        // The chosen name must be non-empty, and the editor lets the designer pick a
        // ServiceDeskIncident variable.
        [StringNotEmptyRule]
        [Category("outputs")]
        [Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [VariableType(typeof(ServiceDeskIncident), isInput: false, isOutput : true)]
        public string Result {
            get { return _Result; }
            set { _Result = value; IsValid(true); }
        }

        [Category("Security")]
        [VariableType(typeof(ProxySecurityToken))]
        public VariableOrValueDataType SecurityToken {
            get { return _securityToken; }
            set { _securityToken = value; IsValid(true); }
        }

        #region Properties

        // PropertyIndex 0 places this first on the outputs page.
        [PropertyIndex(0)]
        [Category("outputs")]
        public Boolean CanReturnNull {
            get { return _canReturnNull; }
            set { _canReturnNull = value; IsValid(true); }
        }

        // The field is hidden while Usage_Input_Incident is Ignored.
        [HideIfValueIs("Usage_Input_Incident", WebParamUsageType.Ignored)]
        [VariableType(typeof(ServiceDeskIncident), isInput: false, isOutput : false)]
        [Category("inputs")]
        public VariableOrValueDataType Incident {
            get { return _Incident; }
            set { _Incident = value; IsValid(true); }
        }

        [VariableType(typeof(String), false, false)]
        [Category("relative url")]
        [VariableOrValueNotEmptyRule]
        public VariableOrValueDataType Url {
        get { return _Url; }
        set { _Url = value; IsValid(true); }
        }
        #endregion

        // The base state is written first, and every key must match the one ReadFromStream asks
        // for.
        public override void WriteToStream(ObjectWriteStream stream) {
            base.WriteToStream(stream);
            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("_canReturnNull", _canReturnNull);
            stream.AddValue("_Result", _Result);
            stream.AddValue("_usage_Input_Incident", _usage_Input_Incident);
            stream.AddValue("_Incident", _Incident);
            stream.AddValue("_securityToken", _securityToken);
        } //End of WriteToStream

        // _Url, _Timeout and _Result are read unconditionally. The remaining fields are guarded by
        // ContainsValue, so an older stream without them keeps the field initializers, for example
        // CanReturnNull false and usage Variable.
        public override void ReadFromStream(ObjectReadStream stream) {
            base.ReadFromStream(stream);
            _Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
            _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("_canReturnNull")) _canReturnNull = stream.GetBoolean("_canReturnNull");
            _Result = (String)stream.GetValue("_Result", typeof(String));
            if (stream.ContainsValue("_usage_Input_Incident")) {
                _usage_Input_Incident = (WebParamUsageType)stream.GetValue("_usage_Input_Incident", typeof(WebParamUsageType));
            }
            if (stream.ContainsValue("_Incident")) {
                _Incident = (VariableOrValueDataType)stream.GetValue("_Incident", typeof(VariableOrValueDataType));
            }
            if (stream.ContainsValue("_securityToken")) _securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
        } //End of ReadFromStream


        #region ISinglePathDataAdded Members

        // Virtual so the derived component can append its flag. It declares one
        // ServiceDeskIncident variable named by _Result.
        public virtual DataDefinition[] GetAddedData() {
            List<DataDefinition> dataDefinition = new List<DataDefinition>();
            dataDefinition.Add(new DataDefinition(_Result, typeof(ServiceDeskIncident)));
            return dataDefinition.ToArray();
        }
        #endregion
        #region Run

        // Resolves the inputs, calls the service, maps the reply onto the incident's SLA and
        // publishes the incident. Any exception is logged and rethrown, which stops the process
        // path.
        public override void Run(IData data) {
            try {
                ServiceDeskIncident _incident_param0 = (ServiceDeskIncident)Incident.GetValue(data);
                // With Ignored usage the resolved value is discarded and null is sent to the
                // service. The value-type check throws only if ServiceDeskIncident is a value
                // type, since such a value cannot be null.
                if (_usage_Input_Incident == WebParamUsageType.Ignored) {
                    if (typeof(ServiceDeskIncident).IsValueType) throw new Exception("ValueType webparam cannot be ignored");
                    _incident_param0 = (Brareza.ServiceDesk.Data.ServiceDeskIncident)null;
                }
                else {
                    if (IsDebugEnabled) {
                        if (_incident_param0 != null) {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "Incident", typeof(ServiceDeskIncident),
                                _incident_param0));
                        }
                        else {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "Incident", typeof(ServiceDeskIncident)));
                        }
                    }
                }

                String _url_Value = (String)Url.GetValue(data);
                if (IsDebugEnabled) {
                    LogDebug(data, "Url = " + _url_Value);
                }

                // The cast unboxes, so the resolved value must be a boxed Int32.
                Int32 _Timeout_Value = (Int32)Timeout.GetValue(data);
                if (IsDebugEnabled) {
                    LogDebug(data, "Timeout = " + _Timeout_Value);
                }
                // The token stays null unless the property is filled in, and GetProxy then
                // receives null.
                ProxySecurityToken token = null;
                if (_securityToken.IsFilledIn()) {
                    token = (ProxySecurityToken)_securityToken.GetValue(data);
                }
                SD.Components.ServiceDeskDataServices.ServiceDeskDataServices wsProxy =
                    (SD.Components.ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskDataServices.ServiceDeskDataServices),
                    token);
                // URL and timeout are set per call on the proxy returned by the factory.
                wsProxy.Url = _url_Value;
                wsProxy.Timeout = _Timeout_Value;
                SLARequirements returnValue = wsProxy.SetupSLARequirements(_incident_param0);
                // On a reply, the code creates an SLA if none exists, copies the overall spans,
                // the name and the external id, registers each returned level, and then marks the
                // starting level current.
                if (returnValue != null) {
                    if (_incident_param0.SLA == null) {
                        _incident_param0.SLA = new SLA();
                    }
                    _incident_param0.SLA.SetOverallTimeSpans(returnValue.WarnTimeSpan, returnValue.LateTimeSpan);
                    _incident_param0.SLA.SlaName = returnValue.Name;
                    _incident_param0.SLA.SlaExternalId = returnValue.SlaExternalId;
                    foreach (var requirement in returnValue.Levels) {
                        _incident_param0.SLA.SetTimeSpansForLevel(requirement.LevelName, requirement.WarnTimeSpan,
                            requirement.LateTimeSpan, requirement.ExernalID);
                    }
                    // The loop above registers the levels before the starting level is marked
                    // current.
                    _incident_param0.SLA.SetLevelAsCurrent(returnValue.StartingLevel, false);

                    // The same incident object that was passed to the service is stored as the
                    // result.
                    data[_Result] = _incident_param0;
                }
                else {
                    // The null-return exception is logged here and then logged again by the catch
                    // block below.
                    if (!CanReturnNull) {
                        var exception = new Exception("Null return is not allowed");
                        if (IsErrorEnabled) LogError(data, exception);
                        throw exception;
                    }
                }
                if (IsDebugEnabled) {
                    LogDebug(data, "done!");
                }
            }
            catch (Exception exc) {
                // Only the message is logged. The bare throw rethrows the original exception with
                // its stack trace.
                if (IsErrorEnabled) {
                    LogError(data, "Exception at Run method with message :" + exc.Message);
                }

                throw; // Break!
            }
        } //End of RunMethod

        #endregion

    } //SetupSLARequirementsComponent

    /// <summary>
    /// Subclass that reuses the base settings, validation and streaming. It replaces Run so that it
    /// detects an SLA change and adds a Boolean output.
    /// </summary>
    [Serializable]
    [ComponentCategory("ServiceDesk.Data.Incidents")]
    [PropertyPageJoin("Security", new string[] {"Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security"})]
    [PropertyPageJoin("Params Usage", new string[] {"input params", "output params"})]
    [PropertyPageJoin("Directory Service", new string[] {"Session"})]
    [PropertyPageJoin("Advanced", new string[] { "Others" }) ]
    [BrarezaPublisher()]
    [PropertyPageOrder("Configuration", "Advanced", "Settings")]
    [PropertyPageJoin("Configuration", new string[] { "relative url"
        , "headers"
        , "inputs"
        , "outputs"
    })]
    public class CheckAndChangeSLARequirementsComponent : SetupSLARequirementsComponent {
        // Name of the Boolean output variable, not its value.
        protected string _SLAChangedResult = "SLAWasChanged";
        [StringNotEmptyRule]
        [Category("outputs")]
        [Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [VariableType(typeof(Boolean), isInput: false, isOutput: true)]
        public string SLAChangedResult {
            get { return _SLAChangedResult; }
            set { _SLAChangedResult = value; IsValid(true); }
        }

        // Unlike the base Run, Incident is always resolved and used, whatever the usage setting.
        public override void Run(IData data) {
            
            try {

                ServiceDeskIncident _incident_param0 = (ServiceDeskIncident)Incident.GetValue(data);
                if (IsDebugEnabled) {
                    if (_incident_param0 != null) {
                        LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "Incident", typeof(ServiceDeskIncident),
                            _incident_param0));
                    }
                    else {
                        LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "Incident", typeof(ServiceDeskIncident)));
                    }
                }

                String _url_Value = (String)Url.GetValue(data);
                if (IsDebugEnabled) {
                    LogDebug(data, "Url = " + _url_Value);
                }

                Int32 _Timeout_Value = (Int32)Timeout.GetValue(data);
                if (IsDebugEnabled) {
                    LogDebug(data, "Timeout = " + _Timeout_Value);
                }
                ProxySecurityToken token = null;
                if (_securityToken.IsFilledIn()) {
                    token = (ProxySecurityToken)_securityToken.GetValue(data);
                }
                SD.Components.ServiceDeskDataServices.ServiceDeskDataServices wsProxy =
                    (SD.Components.ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskDataServices.ServiceDeskDataServices),
                    token);
                wsProxy.Url = _url_Value;
                wsProxy.Timeout = _Timeout_Value;
                SLARequirements returnValue = wsProxy.SetupSLARequirements(_incident_param0);
                // Logs through the log object with this as the source, not through the data-bound
                // LogDebug.
                if (log.IsDebugEnabled) {
                    log.LogDebug(this, "Acquired SLA from server. Checking to see if SLA is the same as what is currently on incident.");
                }
                // Becomes true only in the branch that replaces an existing named SLA. A
                // first-time SLA reports false.
                bool slaWasChanged = false;
                if (returnValue != null) {
                    //check for difference
                    if (_incident_param0.SLA != null && !string.IsNullOrEmpty(_incident_param0.SLA.SlaName)) {
                        if (_incident_param0.SLA.SlaName == returnValue.Name) {
                            log.LogDebug(this, "SLA is not changed, making no changes, just returning.");
                            data[_Result] = _incident_param0;
                            data[_SLAChangedResult] = false;
                            return;
                        }
                    }
                    //making resulting changes
                    if (_incident_param0.SLA == null || string.IsNullOrEmpty(_incident_param0.SLA.SlaName)) {
                        //first time setting SLA
                        log.LogDebug(this, "SLA is new.");
                        if (_incident_param0.SLA == null) {
                            _incident_param0.SLA = new SLA();
                        }
                        _incident_param0.SLA.SetOverallTimeSpans(returnValue.WarnTimeSpan, returnValue.LateTimeSpan);
                        _incident_param0.SLA.SlaName = returnValue.Name;
                        _incident_param0.SLA.SlaExternalId = returnValue.SlaExternalId;
                        _incident_param0.SLA.WorkStartedDate = DateTime.Now;
                        
                        foreach (var requirement in returnValue.Levels) {
                            _incident_param0.SLA.SetTimeSpansForLevel(requirement.LevelName, requirement.WarnTimeSpan,
                                requirement.LateTimeSpan, requirement.ExernalID);
                        }
                        _incident_param0.SLA.SetLevelAsCurrent(returnValue.StartingLevel, false);
                    }
                    else {
                        #region modifying SLA
                        // Replacement path. Example: the incident has L1 Completed and satisfied,
                        // and L2 Current and unsatisfied, while the reply lists L2 and L3. L2 is
                        // first demoted to Completed, then matched, set back to Current and given
                        // new spans. L3 is added. L1 is not in the reply and stays Completed. The
                        // reply's StartingLevel is not applied in this path.
                        slaWasChanged = true;
                        log.LogDebug(this, "SLA is different, must reconfigure all dates and times.");
                        // The start date is saved before the SLA fields are overwritten and
                        // restored afterwards, so the original work start survives the switch.
                        DateTime slaStartedTime = _incident_param0.SLA.WorkStartedDate;
                        _incident_param0.SLA.SetOverallTimeSpans(returnValue.WarnTimeSpan, returnValue.LateTimeSpan);
                        _incident_param0.SLA.SlaName = returnValue.Name;
                        _incident_param0.SLA.SlaExternalId = returnValue.SlaExternalId;
                        _incident_param0.SLA.WorkStartedDate = slaStartedTime;
                        // Every level that is currently Current is demoted, so only levels matched
                        // below can become Current again.
                        foreach (var slaLevelData in _incident_param0.SLA.internalSlaData) {
                            if (slaLevelData.Status == SLALevelStatus.Current) {
                                slaLevelData.Status = SLALevelStatus.Completed;
                            }
                        }
                        foreach (var requirement in returnValue.Levels) {
                            bool updatedTimes = false;
                            foreach (var slaLevelData in _incident_param0.SLA.internalSlaData) {
                                if (slaLevelData.LevelName == requirement.LevelName) {
                                    updatedTimes = true;
                                    // Any matched level that is Completed becomes Current,
                                    // including levels completed before this call. A satisfied
                                    // level is then reset to NotStarted and keeps its old spans.
                                    if (slaLevelData.Status == SLALevelStatus.Completed) {
                                        slaLevelData.Status = SLALevelStatus.Current;
                                    }
                                    if (slaLevelData.Satisfied) {
                                        slaLevelData.Status = SLALevelStatus.NotStarted;
                                    }
                                    else {
                                        slaLevelData.SetTimeSpans(requirement.WarnTimeSpan, requirement.LateTimeSpan);
                                    }
                                }
                            }
                            // Levels the incident did not have yet are added with the reply's
                            // spans and ExernalID.
                            if (!updatedTimes) {
                                _incident_param0.SLA.SetTimeSpansForLevel(requirement.LevelName, requirement.WarnTimeSpan,
                                    requirement.LateTimeSpan, requirement.ExernalID);
                            }
                        }
                        
                        #endregion
                    }
                    log.LogDebug(this, "Setting the resulting data right on the incident.");
                    // The incident, its SLA and its levels are all marked dirty on both the new
                    // and the replaced path. The unchanged path returns before this.
                    _incident_param0.MarkDirty();
                    _incident_param0.SLA.MarkDirty();
                    _incident_param0.SLA.MarkLevelsDirty();
                    data[_Result] = _incident_param0;
                    // When the service returns null, neither output is written and no exception is
                    // raised here, whatever CanReturnNull says.
                    data[_SLAChangedResult] = slaWasChanged;
                }
                if (IsDebugEnabled) {
                    LogDebug(data, "done!");
                }
            }
            catch (Exception exc) {
                if (IsErrorEnabled) {
                    LogError(data, "Exception at Run method with message :" + exc.Message);
                }

                throw; // Break!
            }
        } //End of RunMethod
        // The flag's name is stored under the key "_slaChangedResult", which ReadFromStream reads
        // back.
        public override void WriteToStream(ObjectWriteStream stream) {
            base.WriteToStream(stream);
            stream.AddValue("_slaChangedResult", _SLAChangedResult);
        } //End of WriteToStream

        public override void ReadFromStream(ObjectReadStream stream) {
            base.ReadFromStream(stream);
            // Read without a ContainsValue check, after the base has restored the shared fields.
            _SLAChangedResult = (String)stream.GetString("_slaChangedResult");
        } //End of ReadFromStream


        #region ISinglePathDataAdded Members

        // The base's incident definition comes first, followed by the Boolean flag named by
        // _SLAChangedResult.
        public override DataDefinition[] GetAddedData() {
            List<DataDefinition> dataDefinition = new List<DataDefinition>();
            dataDefinition.AddRange(base.GetAddedData());
            dataDefinition.Add(new DataDefinition(_SLAChangedResult, typeof(Boolean)));
            return dataDefinition.ToArray();
        }
        #endregion
    }
}
