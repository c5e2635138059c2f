/*
 * Defines a workflow process component that calls CreateIncidentFromID on an IncidentManagement
 * web service proxy and stores the returned string in the process data. Designer-edited properties
 * hold the endpoint, timeout, optional security token, three inputs (ProcessID, SubmittingContact,
 * AffectedUser) with a usage mode for each, and the name of the output variable. RunValidation
 * turns the usage modes into blocking or warning reasons, and GetAddedData declares the output
 * variable to the designer. WriteToStream and ReadFromStream persist the same fields under
 * matching keys. At execution, Run resolves every value against the process data, configures the
 * proxy, makes the call and applies the CanReturnNull rule to the result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

#region UsingStatements

using LogicBase.Components.Default.Security;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataRules;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Ensemble.ReportingStorageGateway;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Security;
using LogicBase.Core.Utilities;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Framework;
using SD.Components.ServiceDeskIncidentManagement;

#endregion

namespace SD.Components.ServiceCalls
{
    /// <summary>
    /// Calls the CreateIncidentFromID
    /// </summary>
    [Serializable]
    [ComponentCategory("ServiceDesk.ProcessConnectors")]
    [BrarezaPublisher]
    [ServiceContext("ServiceDesk")]
    [PropertyPageJoin("Configuration", "relative url", "headers", "inputs", "outputs")]
    [PropertyPageJoin("Security", "Client Credentials", "Service Credentials", "Request", "Response","Fault", "More Security")]
    [PropertyPageOrder("Configuration", "Advanced", "Settings")]
    [PropertyPageJoin("Advanced", "Others")]   
    [PropertyPageJoin("Directory Service", "Session")]
    [PropertyPageJoin("Params Usage", "input params", "output params")]
    public class CreateIncidentFromIDComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded
    {

        #region Properties region

        #region Timeout
        /// <summary>
        /// Defaults to 10000. Run resolves it against the process data and assigns it unchanged to
        /// proxy.Timeout. VariableOrValueNotEmptyRule marks it as required, unlike the three
        /// service inputs.
        /// </summary>
        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof (int), 10000);

        /// <summary>
        /// Timeout
        /// </summary>
        [Category("Others")]
        [VariableType(typeof(int), false, false)]
        [VariableOrValueNotEmptyRule]
        public VariableOrValueDataType Timeout
        {
            get { return _Timeout; }
            set
            {
                _Timeout = value;
                // Every setter in this class stores the new value and then calls IsValid(true), so
                // each edit is followed by the base class's validity check.
                IsValid(true);
            }

        }
        #endregion

        #region Usage_Input_ProcessID
        /// <summary>
        /// Starts as Optional. This mode decides three things: how serious an empty ProcessID is in
        /// RunValidation, whether HideIfValueIs hides the ProcessID editor, and whether Run
        /// discards the resolved value.
        /// </summary>
        private WebParamUsageType _usage_Input_ProcessID = WebParamUsageType.Optional;

        /// <summary>
        /// Indicates the type of use if the input parameter ProcessID
        /// </summary>
        [Category("input params")]
        [PropertyEditor(typeof (RadioButtonGroup))]
        [DisplayName("ProcessID")]
        public WebParamUsageType Usage_Input_ProcessID
        {
            get { return _usage_Input_ProcessID; }
            set
            {
                _usage_Input_ProcessID = value;
                IsValid(true);
            }
        }
        #endregion

        #region ProcessID
        /// <summary>
        /// Carries no not-empty rule of its own. Whether an empty ProcessID matters is decided only
        /// in RunValidation, from Usage_Input_ProcessID.
        /// </summary>
        private VariableOrValueDataType _ProcessID = new VariableOrValueDataType(typeof (string));

        /// <summary>
        /// ProcessID
        /// </summary>
        [HideIfValueIs("Usage_Input_ProcessID", WebParamUsageType.Unused)]
        [VariableType(typeof (string), false, false)]
        [Category("inputs")]
        public VariableOrValueDataType ProcessID
        {
            get { return _ProcessID; }
            set
            {
                _ProcessID = value;
                IsValid(true);
            }
        }
        #endregion

        #region Usage_Input_SubmittingContact
        /// <summary>
        /// Indicates the type of use if the input parameter SubmittingContact
        /// </summary>
        private WebParamUsageType _usage_Input_SubmittingContact = WebParamUsageType.Optional;
       
        /// <summary>
        /// The summary above documents the field, not this property. These attributes show the
        /// usage mode as a radio-button group on the "input params" page, which the class-level
        /// PropertyPageJoin groups under "Params Usage".
        /// </summary>
        [PropertyEditor(typeof(RadioButtonGroup))]
        [DisplayName("SubmittingContact")]
        [Category("input params")]

        public WebParamUsageType Usage_Input_SubmittingContact
        {
            get { return _usage_Input_SubmittingContact; }
            set {
                _usage_Input_SubmittingContact = value;
                IsValid(true);
                }
            }
        #endregion

        #region SubmittingContact
        /// <summary>
        /// Typed as ReportProcessContact. Run casts the resolved value to that type, so a variable
        /// bound here must hold one.
        /// </summary>
        private VariableOrValueDataType _SubmittingContact = new VariableOrValueDataType(typeof(ReportProcessContact));

        /// <summary>
        /// SubmittingContact
        /// </summary>
        [HideIfValueIs("Usage_Input_SubmittingContact", WebParamUsageType.Unused)]
        [VariableType(typeof(ReportProcessContact), false, false)]
        [Category("inputs")]
        public VariableOrValueDataType SubmittingContact
        {
            get { return _SubmittingContact; }
            set
            {
                _SubmittingContact = value;
                IsValid(true);
            }
        }
        #endregion

        #region Usage_Input_AffectedUser
        /// <summary>
        /// Indicates the type of use if the input parameter AffectedUser
        /// </summary>
        private WebParamUsageType _usage_Input_AffectedUser = WebParamUsageType.Optional;

        [Category("input params")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        [DisplayName("AffectedUser")]
        public WebParamUsageType Usage_Input_AffectedUser
        {
            get { return _usage_Input_AffectedUser; }
            set {
                _usage_Input_AffectedUser = value;
                IsValid(true);
                }
            }
        #endregion

        #region AffectedUser
        /// <summary>
        /// Works like SubmittingContact. It has its own usage mode and is passed as the third
        /// argument of the service call.
        /// </summary>
        private VariableOrValueDataType _AffectedUser = new VariableOrValueDataType(typeof(ReportProcessContact));

        /// <summary>
        /// AffectedUser
        /// </summary>
        [VariableType(typeof(ReportProcessContact), false, false)]
        [Category("inputs")]
        [HideIfValueIs("Usage_Input_AffectedUser", WebParamUsageType.Unused)]
        public VariableOrValueDataType AffectedUser
        {
            get { return _AffectedUser; }
            set
            {
                _AffectedUser = value;
                IsValid(true);
            }
        }
        #endregion

        #region Url
        /// <summary>
        /// Required by VariableOrValueNotEmptyRule. It is resolved against the process data on
        /// every run and assigned to proxy.Url, so a variable can point each run at a different
        /// endpoint.
        /// </summary>
        private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof (string));

        /// <summary>
        /// Url
        /// </summary>
        [VariableType(typeof (string), false, false)]
        [Category("relative url")]
        [VariableOrValueNotEmptyRule]
        public VariableOrValueDataType Url
        {
            get { return _Url; }
            set
            {
                _Url = value;
                IsValid(true);
            }
        }
        #endregion

        #region SecurityToken
        /// <summary>
        /// Optional. Run resolves it only when IsFilledIn() is true; otherwise a null token goes to
        /// ProxyFactory.
        /// </summary>
        private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof (ProxySecurityToken));

        /// <summary>
        /// The Security Token
        /// </summary>
        [VariableType(typeof (ProxySecurityToken))]
        [Category("Security")]
        public VariableOrValueDataType SecurityToken
        {
            get { return _securityToken; }
            set
            {
                _securityToken = value;
                IsValid(true);
            }
        }
        #endregion

        #region CanReturnNull
        /// <summary>
        /// When false, a null return from the service makes Run log an error and throw. The same
        /// flag is passed to GetAddedData as the nullability of the declared output.
        /// </summary>
        private bool _canReturnNull = false;

        /// <summary>
        /// The return can be null
        /// </summary>
        [Category("outputs")]
        [PropertyIndex(0)]
        public bool CanReturnNull
        {
            get { return _canReturnNull; }
            set
            {
                _canReturnNull = value;
                IsValid(true);
            }
        }
        #endregion

        #region Result
        /// <summary>
        /// Holds the name of the output variable, not the service result. Run writes the result to
        /// data[Result], and GetAddedData declares a variable with this name.
        /// </summary>
        private string _Result = "CreateIncidentFromIDComponentResult";

        /// <summary>
        /// Returns
        /// </summary>
        [Category("outputs")]
        [VariableType(typeof (string), false, true)]
        [StringNotEmptyRule]
        [Editor(typeof (VariableTypeEditor), typeof (UITypeEditor))]
        public string Result
        {
            get { return _Result; }
            set
            {
                _Result = value;
                IsValid(true);
            }
        }
        #endregion

        #endregion

        #region Default constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public CreateIncidentFromIDComponent()
        {
            // The default endpoint is set only inside the designer, so a newly dropped component
            // starts with a Url. At run time the stored value comes back through ReadFromStream
            // instead.
            if (DesignMode.IsInDesignMode)
            {
                Url.DefaultValue = @"http://10.113.0.111/SD.IncidentManagementProcess/IncidentManagement.asmx";
            }
        }
        #endregion

        #region RunValidation

        /// <summary>
        /// Validate all properties of the component
        /// </summary>
        protected override InvalidReason[] RunValidation()
        {
            // For each of the three inputs, an empty value with usage Required adds a reason with
            // no BreakLevel. Optional adds a reason at BreakLevel.CanContinueSuccess, and Unused
            // adds nothing. For example, an empty AffectedUser set to Optional yields only
            // "'AffectedUser' is empty" at CanContinueSuccess.
            InvalidReasonsList res = new InvalidReasonsList();
            if (!_ProcessID.IsFilledIn())
            {
                if (_usage_Input_ProcessID == WebParamUsageType.Required)
                {
                    res.Add(new InvalidReason(this, "'ProcessID' must be filled in", "ProcessID"));
                }
                else if (_usage_Input_ProcessID == WebParamUsageType.Optional)
                {
                    res.Add(new InvalidReason(this, "'ProcessID' is empty", BreakLevel.CanContinueSuccess, "ProcessID"));
                }
            }
            // Same three-way rule as ProcessID, applied to SubmittingContact.
            if (!_SubmittingContact.IsFilledIn())
            {
                if (_usage_Input_SubmittingContact == WebParamUsageType.Required)
                {
                    res.Add(new InvalidReason(this, "'SubmittingContact' must be filled in", "SubmittingContact"));                    
                }
                else if (_usage_Input_SubmittingContact == WebParamUsageType.Optional)
                {
                    res.Add(new InvalidReason(this, "'SubmittingContact' is empty", BreakLevel.CanContinueSuccess, "SubmittingContact"));                   
                }
            }
            // Same three-way rule, applied to AffectedUser. Url, Timeout and Result are not
            // checked here; they rely on their rule attributes.
            if (!_AffectedUser.IsFilledIn())
            {
                if (_usage_Input_AffectedUser == WebParamUsageType.Required)
                {
                    res.Add(new InvalidReason(this, "'AffectedUser' must be filled in", "AffectedUser"));                    
                }
                else if (_usage_Input_AffectedUser == WebParamUsageType.Optional)
                {
                    res.Add(new InvalidReason(this, "'AffectedUser' is empty", BreakLevel.CanContinueSuccess, "AffectedUser"));
                }
            }           
            // Returns the reasons collected from all three inputs.
            return res.GetInvalidReasons();
        }
        #endregion

        #region WriteToStream

        /// <summary>
        /// Serialize component properties
        /// </summary>
        public override void WriteToStream(ObjectWriteStream stream)
        {
            // The base state is written first, then each field under a key equal to its field
            // name. ReadFromStream looks the values up by these exact keys, so renaming a key here
            // breaks reading of saved components.
            base.WriteToStream(stream);
            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("_canReturnNull", _canReturnNull);
            stream.AddValue("_Result", _Result);
            stream.AddValue("_usage_Input_ProcessID", _usage_Input_ProcessID);
            stream.AddValue("_ProcessID", _ProcessID);
            stream.AddValue("_usage_Input_SubmittingContact", _usage_Input_SubmittingContact);
            stream.AddValue("_SubmittingContact", _SubmittingContact);
            stream.AddValue("_usage_Input_AffectedUser", _usage_Input_AffectedUser);
            stream.AddValue("_AffectedUser", _AffectedUser);
            stream.AddValue("_securityToken", _securityToken);
        }

        #endregion

        #region ReadFromStream

        /// <summary>
        /// Deserialize component properties
        /// </summary>
        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            // _Url and _Timeout, together with _Result below, are read without a ContainsValue
            // check, so the stream must contain them.
            _Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
            _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            // Values read only under ContainsValue keep their field-initializer defaults when the
            // stream lacks the key. For example, a missing _canReturnNull stays false, and a
            // missing usage mode stays Optional.
            if (stream.ContainsValue("_canReturnNull")) _canReturnNull = stream.GetBoolean("_canReturnNull");
            _Result = (string)stream.GetValue("_Result", typeof(string));
            if (stream.ContainsValue("_usage_Input_ProcessID"))
            {
                _usage_Input_ProcessID = (WebParamUsageType)stream.GetValue("_usage_Input_ProcessID", typeof(WebParamUsageType));
            }
            if (stream.ContainsValue("_ProcessID"))
            {
                _ProcessID = (VariableOrValueDataType)stream.GetValue("_ProcessID", typeof(VariableOrValueDataType));
            }
            if (stream.ContainsValue("_usage_Input_SubmittingContact"))
            {
                _usage_Input_SubmittingContact = (WebParamUsageType)stream.GetValue("_usage_Input_SubmittingContact", typeof(WebParamUsageType));
            }
            if (stream.ContainsValue("_SubmittingContact"))
            {
                _SubmittingContact = (VariableOrValueDataType)stream.GetValue("_SubmittingContact", typeof(VariableOrValueDataType));
            }
            if (stream.ContainsValue("_usage_Input_AffectedUser"))
            {
                _usage_Input_AffectedUser = (WebParamUsageType)stream.GetValue("_usage_Input_AffectedUser", typeof(WebParamUsageType));
            }
            if (stream.ContainsValue("_AffectedUser"))
            {
                _AffectedUser = (VariableOrValueDataType)stream.GetValue("_AffectedUser", typeof(VariableOrValueDataType));
            }
            // Without a stored token, the field keeps its empty initial value, so Run passes a
            // null security provider.
            if (stream.ContainsValue("_securityToken")) _securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
        }

        #endregion

        #region GetAddedData
        /// <summary>
        /// If the output is not null, define the component param
        /// </summary>
        public DataDefinition[] GetAddedData()
        {
            // Declares at most one variable. It is typed string, named by Result and nullable
            // according to CanReturnNull. A null or empty Result returns an empty array, so no
            // output variable is declared.
            List<DataDefinition> res = new List<DataDefinition>();
            if (!(Result == null || Result == ""))
            {
                res.Add(new DataDefinition(Result, typeof(string), false, CanReturnNull));
            }
            return res.ToArray();
        }
        #endregion

        #region Run

        /// <summary>
        /// Execute the component code with the data and define the component output params
        /// </summary>
        public override void Run(IData data)
        {
            // The whole run is wrapped so that any failure is logged with its message and then
            // rethrown to the caller.
            try
            {
                //input params
                string parameterValue_ProcessID = (string)ProcessID.GetValue(data);
                // GetValue has already run at this point. When the usage is Unused, the resolved
                // value is replaced with null, so the service receives null whatever is bound.
                // Otherwise the value is passed on and only logged, including a null.
                if (_usage_Input_ProcessID != WebParamUsageType.Unused)
                {
                    if (IsDebugEnabled)
                    {
                        if(parameterValue_ProcessID!=null) {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "ProcessID", typeof(string), parameterValue_ProcessID));
                        } else {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "ProcessID", typeof(string)));
                        }
                    }
                }
                else
                {
                    if (typeof(string).IsValueType)
                        throw new Exception("ValueType webparam cannot be ignored");
                    parameterValue_ProcessID = null;
                }
                ReportProcessContact parameterValue_SubmittingContact = (ReportProcessContact)SubmittingContact.GetValue(data);
                // Same handling as ProcessID, for SubmittingContact.
                if (_usage_Input_SubmittingContact != WebParamUsageType.Unused)
                {
                    if (IsDebugEnabled)
                    {
                        if(parameterValue_SubmittingContact!=null) {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "SubmittingContact", typeof(ReportProcessContact), parameterValue_SubmittingContact));
                        } else {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "SubmittingContact", typeof(ReportProcessContact)));
                        }
                    }
                }
                else
                {
                    if (typeof(ReportProcessContact).IsValueType)
                        throw new Exception("ValueType webparam cannot be ignored");
                    parameterValue_SubmittingContact = null;
                }
                ReportProcessContact parameterValue_AffectedUser = (ReportProcessContact)AffectedUser.GetValue(data);
                // Same handling again, for AffectedUser.
                if (_usage_Input_AffectedUser != WebParamUsageType.Unused)
                {
                    if (IsDebugEnabled)
                    {
                        if(parameterValue_AffectedUser!=null) {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "AffectedUser", typeof(ReportProcessContact), parameterValue_AffectedUser));
                        } else {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "AffectedUser", typeof(ReportProcessContact)));
                        }
                    }
                }
                else
                {
                    if (typeof(ReportProcessContact).IsValueType)
                        throw new Exception("ValueType webparam cannot be ignored");
                    parameterValue_AffectedUser = null;
                }
                // Url and Timeout are resolved on every run and logged at debug level, so a
                // variable-bound endpoint or timeout shows up in the logs.
                string url = (string)Url.GetValue(data);
                if (IsDebugEnabled)
                {
                    LogDebug(data, "Url = " + url);
                }
                // The cast assumes the resolved value is an int, which is the type declared in the
                // VariableType attribute of Timeout.
                int timeout = (int)Timeout.GetValue(data);
                if (IsDebugEnabled)
                {
                    LogDebug(data, "Timeout = " + timeout);
                }
                ProxySecurityToken proxySecurityToken = null;
                // The token is resolved only when configured; otherwise proxySecurityToken stays
                // null.
                if (_securityToken.IsFilledIn())
                {
                    proxySecurityToken = (ProxySecurityToken)_securityToken.GetValue(data);
                }
                // The "as" cast gives null when the token is null or does not implement
                // IProxySecurityProvider. The proxy is then requested without a provider.
                IncidentManagement proxy = (IncidentManagement)ProxyFactory.GetProxy(typeof(IncidentManagement), proxySecurityToken as IProxySecurityProvider);
                // Url and Timeout must be set on the proxy before the call, because the call uses
                // the proxy's current settings.
                proxy.Url = url;
                proxy.Timeout = timeout;
                // Arguments are passed in the order ProcessID, SubmittingContact, AffectedUser.
                // Each is null when its usage is Unused.
                string returnValue_Run = proxy.CreateIncidentFromID(parameterValue_ProcessID, parameterValue_SubmittingContact, parameterValue_AffectedUser);
                if (returnValue_Run != null)
                {
                    // A non-null result is stored under the variable named by Result, which
                    // matches the definition declared in GetAddedData.
                    data[Result] = returnValue_Run;
                }
                else
                {
                    // With CanReturnNull true, a null result leaves data[Result] unassigned and
                    // the run finishes normally. With false, the run fails.
                    if (!CanReturnNull)
                    {
                        Exception exception = new Exception("Null return is not allowed");
                        // The error is logged here and logged again by the catch block below
                        // before it propagates.
                        if (IsErrorEnabled) LogError(data, exception);
                        throw exception;
                    }
                }
                if (IsDebugEnabled)
                {
                    LogDebug(data, "done!");
                }
            }
            catch (Exception e)
            {
                if (IsErrorEnabled)
                {
                    LogError(data, "Exception at Run method with message :" + e.Message);
                }
                // A bare throw rethrows the caught exception itself, keeping its original stack
                // trace for the caller.
                throw;
            }
        }
        #endregion
    }
}
