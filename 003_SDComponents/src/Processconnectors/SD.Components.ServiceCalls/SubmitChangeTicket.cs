/*
 * Submits a new change request, with optional file attachments, through a ChangeManagement web
 * proxy and stores the returned workflow tracking ID, and optionally the process ID, in the
 * process data. The designer edits the properties, and each setter re-runs validation through
 * RunValidation, which reports inputs that are not filled in according to their usage mode.
 * WriteToStream and ReadFromStream persist the same set of fields under matching keys.
 * GetAddedData declares the output variable names, and Run later writes to those same names. Run
 * reads the inputs from the data, builds the proxy with URL, timeout and optional token, makes the
 * call, and logs and rethrows any exception.
 */
namespace SD.Components.ServiceCalls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using Brareza.ServiceDesk.Data;
    using LogicBase.Core;
    using LogicBase.Core.Data;
    using LogicBase.Core.Data.DataTypes;
    using LogicBase.Core.Data.TypeEditors;
    using LogicBase.Core.Licensing.New.Attributes;
    using LogicBase.Core.PropertySheets;
    using LogicBase.Core.Security;
    using LogicBase.Core.Utilities;
    using LogicBase.Core.Utilities.PropertySheets;
    using LogicBase.Framework;
    using LogicBase.Components.Default.Security;
    using SD.Components.ServiceDeskChangeManagement;

	 /// <summary>
	 /// Submit New Change Ticket to ServiceDesk and register with Process Manager
	 /// </summary>
	 [PropertyPageOrder(new string[] {
                        "Configuration",
                        "Advanced",
                        "Settings"})]
    [ComponentCategory(@"ServiceDesk.Processconnectors")]
    [PropertyPageJoin("Directory Service", new string[] {
                                "Session"})]
    [PropertyPageJoin("Configuration", new string[] {
                            "relative url", 
                            "headers", 
                            "inputs", 
                            "outputs"})]
    [PropertyPageJoin("Security", new string[] {
                        "Client Credentials", 
                        "Service Credentials", 
                        "Request", 
                        "Response", 
                        "Fault", 
                        "More Security"})]
    [PropertyPageJoin("Advanced", new string[] {
                         "Others"})]
    [PropertyPageJoin("Params Usage", new string[] {
                            "input params", 
                            "output params"})]
    [ServiceContext("ServiceDesk")]
    [Serializable]
    public class SubmitChangeTicket : AbstractSinglePathProcessComponent, ISinglePathDataAdded, IOrchestrationComponent
    {
        // Default of 10000 as an int, resolved in Run and assigned to the proxy's Timeout without
        // conversion.
        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof (int), 10000);

        // Usage mode for the change request: Datafield makes an empty value a validation error,
        // Value makes it only a notice, and Ignored makes Run pass null instead.
        private WebParamUsageType _usage_Input_NewChangeRequest = WebParamUsageType.Value;
        private VariableOrValueDataType _NewChangeRequest = new VariableOrValueDataType(typeof (ChangeRequest));

        // Usage mode for the attachments, handled the same way as the change request mode in
        // RunValidation and Run.
        private WebParamUsageType _usage_Input_AttachedFiles = WebParamUsageType.Value;
        // Builds an array of FileDataType items, and Run casts the built value to FileDataType[].
        private ArrayBuilderDataType _AttachedFiles = new ArrayBuilderDataType(typeof (FileDataType));

        // Has no default value, and the not-empty rule on the Url property is what requires it to
        // be set.
        private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof (string));
        // Optional token, resolved in Run only when filled in; otherwise null is handed to
        // ProxyFactory.
        private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
        // Name of the process variable that receives the workflow tracking ID, and not the value
        // itself.
        private string _Result = "SubmitChangeTicketResult";

        // When false, the process ID output is neither declared in GetAddedData nor written in
        // Run.
        private bool _returnPID = false;
        private string _ProcessIDResult = "NewChangeProcessID";

        public SubmitChangeTicket() {}

        [LogicBase.Core.Data.DataTypes.VariableOrValueNotEmptyRuleAttribute()]
        [VariableType(typeof (System.Int32), false, false)]
        [System.ComponentModel.Category("Others")]
        public VariableOrValueDataType Timeout
        {
            get { return _Timeout; }
            set
            {
                _Timeout = value;
                // Re-runs validation so the designer's error list reflects the new timeout at
                // once.
                IsValid(true);
            }
        }

        // Shown as a radio button group, and choosing Ignored hides the NewChangeRequest input
        // below.
        [DisplayName("NewChangeRequest")]
        [System.ComponentModel.Category("input params")]
        [PropertyEditor(typeof (RadioButtonGroup))]
        public WebParamUsageType Usage_Input_NewChangeRequest
        {
            get { return _usage_Input_NewChangeRequest; }
            set
            {
                _usage_Input_NewChangeRequest = value;
                IsValid(true);
            }
        }

        [System.ComponentModel.Category("inputs")]
        [VariableType(typeof (ChangeRequest), false, false)]
        [HideIfValueIs("Usage_Input_NewChangeRequest", WebParamUsageType.Ignored)]
        public VariableOrValueDataType NewChangeRequest
        {
            get { return _NewChangeRequest; }
            set
            {
                _NewChangeRequest = value;
                IsValid(true);
            }
        }

        [System.ComponentModel.Category("input params")]
        [DisplayName("AttachedFiles")]
        [PropertyEditor(typeof (RadioButtonGroup))]
        public WebParamUsageType Usage_Input_AttachedFiles
        {
            get { return _usage_Input_AttachedFiles; }
            set
            {
                _usage_Input_AttachedFiles = value;
                IsValid(true);
            }
        }

        [System.ComponentModel.Category("inputs")]
        [VariableType(typeof (FileDataType), true, false)]
        [HideIfValueIs("Usage_Input_AttachedFiles", WebParamUsageType.Ignored)]
        public ArrayBuilderDataType AttachedFiles
        {
            get { return _AttachedFiles; }
            set
            {
                _AttachedFiles = value;
                IsValid(true);
            }
        }

        [System.ComponentModel.Category("relative url")]
        [LogicBase.Core.Data.DataTypes.VariableOrValueNotEmptyRuleAttribute()]
        [VariableType(typeof (string), false, false)]
        public VariableOrValueDataType Url
        {
            get { return _Url; }
            set
            {
                _Url = value;
                IsValid(true);
            }
        }

        [System.ComponentModel.Category("Security")]
        [VariableType(typeof(ProxySecurityToken))]
        public VariableOrValueDataType SecurityToken
        {
            get { return _securityToken; }
            set
            {
                _securityToken = value;
                this.IsValid(true);
            }
        }

        // Holds a variable name chosen through the variable editor, and an empty name fails the
        // not-empty rule.
        [Editor(typeof (VariableTypeEditor), typeof (UITypeEditor))]
        [System.ComponentModel.Category("outputs")]
        [VariableType(typeof(string), false, true)]
        [StringNotEmptyRule()]
        public string Result
        {
            get { return _Result; }
            set
            {
                _Result = value;
                IsValid(true);
            }
        }

        [System.ComponentModel.Category("outputs")]
        public bool ReturnProcessID
        {
            get { return _returnPID; }
            set
            {
                _returnPID = value;
            }
        }

        // Hidden while ReturnProcessID is false because the hide condition is negated.
        [BoolConditionalHide("ReturnProcessID", BoolConditionalHideType.Negation)]
        [Editor(typeof (VariableTypeEditor), typeof (UITypeEditor))]
        [System.ComponentModel.Category("outputs")]
        [VariableType(typeof(string), false, true)]
        public string ProcessIDResult
        {
            get { return _ProcessIDResult; }
            set
            {
                _ProcessIDResult = value;
                IsValid(true);
            }
        }


        // Returns one reason for each input that is not filled in, with its severity set by the
        // usage mode. For example, an empty NewChangeRequest in Datafield mode gives a blocking
        // reason, in Value mode a reason at BreakLevel.Okay, and in Ignored mode none. Url and
        // Timeout are checked by their attribute rules rather than here.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList invalidReasonsList = new InvalidReasonsList();

            if (!_NewChangeRequest.IsFilledIn())
            {
                // The data field mode needs a value, so this reason uses the default break level
                // of InvalidReason.
                if (_usage_Input_NewChangeRequest == WebParamUsageType.Datafield)
                {
                    invalidReasonsList.Add(new InvalidReason(this, "'NewChangeRequest' must be filled in", new string[] {"NewChangeRequest"}));
                }
                else if (_usage_Input_NewChangeRequest == WebParamUsageType.Value)
                {
                    // BreakLevel.Okay reports the empty value without blocking the component.
                    invalidReasonsList.Add(new InvalidReason(this, "'NewChangeRequest' is empty", BreakLevel.Okay, new string[] {"NewChangeRequest"}));
                }
            }
            // Applies the same mode-dependent rules to the attachment array as to the change
            // request.
            if (!_AttachedFiles.IsFilledIn())
            {
                if (_usage_Input_AttachedFiles == WebParamUsageType.Datafield)
                {
                    invalidReasonsList.Add(new InvalidReason(this, "'AttachedFiles' must be filled in", new string[] {"AttachedFiles"}));
                }
                else if (_usage_Input_AttachedFiles == WebParamUsageType.Value)
                {
                    invalidReasonsList.Add(new InvalidReason(this, "'AttachedFiles' is empty", BreakLevel.Okay, new string[] {"AttachedFiles"}));
                }
            }


            return invalidReasonsList.GetInvalidReasons();
        }

        // Each key written here must match the key read in ReadFromStream, or the value is lost on
        // reload.
        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("_Result", _Result);

            stream.AddValue("_usage_Input_NewChangeRequest", _usage_Input_NewChangeRequest);
            stream.AddValue("_NewChangeRequest", _NewChangeRequest);

            stream.AddValue("_usage_Input_AttachedFiles", _usage_Input_AttachedFiles);
            stream.AddValue("_AttachedFiles", _AttachedFiles);

            stream.AddValue("_returnPID", _returnPID);
            stream.AddValue("_ProcessIDResult", _ProcessIDResult);
            stream.AddValue("_securityToken", _securityToken);
        }

        // _Url, _Timeout and _Result are read unconditionally. Every later key is guarded by
        // ContainsValue, so a stream without it leaves the field at its initializer value, for
        // example _returnPID false and _ProcessIDResult "NewChangeProcessID".
        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            _Url = (VariableOrValueDataType) stream.GetValue("_Url", typeof (VariableOrValueDataType));
            _Timeout = (VariableOrValueDataType) stream.GetValue("_Timeout", typeof (VariableOrValueDataType));
            _Result = (string) stream.GetValue("_Result", typeof (string));

            if (stream.ContainsValue("_returnPID"))
            {
                _returnPID = stream.GetBoolean("_returnPID");
            }

            if (stream.ContainsValue("_ProcessIDResult"))
            {
                _ProcessIDResult = (string) stream.GetValue("_ProcessIDResult", typeof (string));
            }

            if (stream.ContainsValue("_usage_Input_NewChangeRequest"))
            {
                _usage_Input_NewChangeRequest = (WebParamUsageType) stream.GetValue("_usage_Input_NewChangeRequest", typeof (WebParamUsageType));
            }
            if (stream.ContainsValue("_NewChangeRequest"))
            {
                _NewChangeRequest = (VariableOrValueDataType) stream.GetValue("_NewChangeRequest", typeof (VariableOrValueDataType));
            }

            if (stream.ContainsValue("_usage_Input_AttachedFiles"))
            {
                _usage_Input_AttachedFiles = (WebParamUsageType) stream.GetValue("_usage_Input_AttachedFiles", typeof (WebParamUsageType));
            }
            if (stream.ContainsValue("_AttachedFiles"))
            {
                _AttachedFiles = (ArrayBuilderDataType) stream.GetValue("_AttachedFiles", typeof (ArrayBuilderDataType));
            }

            // A stream without a token key leaves _securityToken as an empty holder, so Run passes
            // a null token.
            if (stream.ContainsValue("_securityToken")) _securityToken = (VariableOrValueDataType) stream.GetValue("_securityToken", typeof (VariableOrValueDataType));
        }

        // Tells the process which variables this component adds, so later components can reference
        // them. With the defaults it returns one string definition named
        // "SubmitChangeTicketResult". Turning on ReturnProcessID adds a second definition named
        // "NewChangeProcessID".
        public DataDefinition[] GetAddedData()
        {
            List<DataDefinition> definitions = new List<DataDefinition>();

            // A null or empty Result name declares nothing, although Run still writes to
            // data[Result] when a result comes back.
            if ((Result != null) && (Result != ""))
            {
                definitions.Add(new DataDefinition(Result, typeof (string), false));
            }

            // The process ID variable is declared only when it is enabled and has a name.
            if (_returnPID && !String.IsNullOrEmpty(_ProcessIDResult))
            {
                definitions.Add(new DataDefinition(_ProcessIDResult, typeof (string), false));
            }
            return definitions.ToArray();
        }

        public override void Run(IData data)
        {
            try
            {
                // Null stands in for any input whose usage mode is Ignored.
                object _sharedDefaultValue = null;

                // The value is resolved from the data before the mode check, so GetValue runs even
                // when the mode is Ignored.
                ChangeRequest _paramNewChangeRequest = ((ChangeRequest) NewChangeRequest.GetValue(data));
                if (_usage_Input_NewChangeRequest == WebParamUsageType.Ignored)
                {
                    // Only a reference type can take the null default, so a value-type parameter
                    // stops the run here instead of failing at the cast.
                    if (typeof (ChangeRequest).IsValueType)
                    {
                        throw new Exception("ValueType webparam cannot be ignored");
                    }
                    _paramNewChangeRequest = ((ChangeRequest) _sharedDefaultValue);
                }
                else
                {
                    if (IsDebugEnabled)
                    {
                        if (_paramNewChangeRequest != null)
                        {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "NewChangeRequest", typeof (ChangeRequest), _paramNewChangeRequest));
                        }
                        else
                        {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "NewChangeRequest", typeof (ChangeRequest)));
                        }
                    }
                }

                // The array builder's value is cast to FileDataType[], matching the second
                // argument of the proxy call.
                FileDataType[] _paramAttachedFiles = ((FileDataType[]) AttachedFiles.GetValue(data));
                if (_usage_Input_AttachedFiles == WebParamUsageType.Ignored)
                {
                    if (typeof (FileDataType[]).IsValueType)
                    {
                        throw new Exception("ValueType webparam cannot be ignored");
                    }
                    _paramAttachedFiles = ((FileDataType[]) _sharedDefaultValue);
                }
                else
                {
                    if (IsDebugEnabled)
                    {
                        if (_paramAttachedFiles != null)
                        {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "AttachedFiles", typeof (FileDataType[]), _paramAttachedFiles));
                        }
                        else
                        {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "AttachedFiles", typeof (FileDataType[])));
                        }
                    }
                }

                String _paramUrl = (string) Url.GetValue(data);
                if (IsDebugEnabled)
                {
                    LogDebug(data, "Url = " + _paramUrl);
                }

                // The unboxing cast needs an int value, which the VariableType attribute on
                // Timeout requires.
                int _paramTimeout = (int) Timeout.GetValue(data);
                if (IsDebugEnabled)
                {
                    LogDebug(data, "Timeout = " + _paramTimeout.ToString());
                }
                
                ProxySecurityToken _securityTokenForProxy = null;
                // The token is resolved only when configured, and otherwise the proxy gets a null
                // token.
                if (_securityToken.IsFilledIn())
                {
                    _securityTokenForProxy = ((ProxySecurityToken) _securityToken.GetValue(data));
                }

                // The proxy comes from ProxyFactory with the token, and URL and timeout must be
                // set on it before the call.
                ChangeManagement _proxyChangeManagement = (ChangeManagement) ProxyFactory.GetProxy(typeof (ChangeManagement), _securityTokenForProxy);
                _proxyChangeManagement.Url = _paramUrl;
                _proxyChangeManagement.Timeout = _paramTimeout;
                // One call submits the ticket and its attachments and returns both the tracking ID
                // and the process ID.
                TrackingIDAndProcessID _returnTracking = _proxyChangeManagement.SubmitChangeTicketAndReturnPID(_paramNewChangeRequest, _paramAttachedFiles);

                // A null reply writes nothing, so the Result variable keeps whatever value it had
                // before this run.
                if (_returnTracking != null)
                {
                    data[Result] = _returnTracking.WorkflowTrackingID;
                }

                // The process ID is written only when enabled, and only to the name that
                // GetAddedData declared.
                if (_returnPID && _returnTracking != null)
                {
                    data[ProcessIDResult] = _returnTracking.ProcessID;
                }

                if (IsDebugEnabled)
                {
                    LogDebug(data, "done!");
                }

            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the bare throw rethrows the same
                // exception with its stack trace intact.
                if (IsErrorEnabled)
                {
                    LogError(data, "Exception at Run method with message :" + ex.Message);
                }
                throw;
            }

        }
    }
}
