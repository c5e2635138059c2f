/*
 * Wraps one web service call that creates an incident from four string inputs (name, description,
 * contact email, affected-user email) as a single-path process component. Each input has a usage
 * setting that decides whether an empty value is reported by validation and whether the value is
 * sent at all; Url, Timeout and an optional security token configure the service proxy. In the
 * designer, property setters re-run validation, and WriteToStream and ReadFromStream persist the
 * configuration under matching keys. At run time Run resolves every value against the IData it is
 * given and calls CreateIncidentSimple. It stores the returned string under the variable named by
 * Result, which GetAddedData declares to later components.
 */
using LogicBase.Components.Default.Security;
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
using SD.Components.ServiceDeskIncidentManagement;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
namespace SD.Components.ServiceCalls
{
    /// <summary>
    /// The attributes group the properties into the named property pages. The class holds only
    /// configuration; all per-run values are read from the IData passed to Run, so fields are never
    /// changed while it runs.
    /// </summary>
    [Serializable]
    [ServiceContext("ServiceDesk")]
    [PropertyPageOrder(new string[] { "Configuration", "Advanced", "Settings" })]
    [PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
    [PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" })]
    [PropertyPageJoin("Directory Service", new string[] { "Session" })]
    [PropertyPageJoin("Advanced", new string[] { "Others" })]
    [PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
    [ComponentCategory("ServiceDesk.ProcessConnectors")]
    [BrarezaPublisher]
    public class CreateIncidentSimpleComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded, ISinglePathComponent, IOrchestrationComponent, IValidWithNofication, IValid
    {
        // Holds an int variable or value with a default of 10000, resolved in Run and assigned
        // unchanged to the proxy's Timeout.
        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof (int), 10000);
        // Each input defaults to Request, so a new component reports an empty input with
        // BreakLevel.Normal but still sends the (null or empty) value.
        private WebParamUsageType _usage_Input_IncidentName = WebParamUsageType.Request;
        private VariableOrValueDataType _IncidentName = new VariableOrValueDataType(typeof (string));
        private WebParamUsageType _usage_Input_IncidentDescription = WebParamUsageType.Request;
        private VariableOrValueDataType _IncidentDescription = new VariableOrValueDataType(typeof (string));
        private WebParamUsageType _usage_Input_ContactEmail = WebParamUsageType.Request;
        private VariableOrValueDataType _ContactEmail = new VariableOrValueDataType(typeof (string));
        private WebParamUsageType _usage_Input_AffectedUserEmail = WebParamUsageType.Request;
        private VariableOrValueDataType _AffectedUserEmail = new VariableOrValueDataType(typeof (string));
        private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof (string));
        // Optional; when it is not filled in, Run passes a null token to ProxyFactory.GetProxy.
        private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof (ProxySecurityToken));
        // When false, a null service result makes Run throw; when true, a null result leaves the
        // Result variable unset.
        private bool _canReturnNull = false;
        // Name of the output variable that Run writes to and GetAddedData declares; an empty name
        // means no output is declared.
        private string _Result = "CreateIncidentSimpleComponentResult";

        [Category("Others")]
        [LogicBase.Core.VariableType(typeof (int), false, false)]
        [VariableOrValueNotEmptyRule]
        public VariableOrValueDataType Timeout
        {
            get
            {
                return this._Timeout;
            }
            set
            {
                this._Timeout = value;
                // Like every setter here, it stores the value first and then calls IsValid(true),
                // so each edit goes through the component's validity check.
                this.IsValid(true);
            }
        }

        [PropertyEditor(typeof (RadioButtonGroup))]
        [DisplayName("IncidentName")]
        [Category("input params")]
        public WebParamUsageType Usage_Input_IncidentName
        {
            get
            {
                return this._usage_Input_IncidentName;
            }
            set
            {
                this._usage_Input_IncidentName = value;
                this.IsValid(true);
            }
        }

        // Hidden in the property sheet while the matching usage is Ignore, because Run then
        // replaces the value with null.
        [Category("inputs")]
        [HideIfValueIs("Usage_Input_IncidentName", WebParamUsageType.Ignore)]
        [LogicBase.Core.VariableType(typeof (string), false, false)]
        public VariableOrValueDataType IncidentName
        {
            get
            {
                return this._IncidentName;
            }
            set
            {
                this._IncidentName = value;
                this.IsValid(true);
            }
        }

        [PropertyEditor(typeof (RadioButtonGroup))]
        [Category("input params")]
        [DisplayName("IncidentDescription")]
        public WebParamUsageType Usage_Input_IncidentDescription
        {
            get
            {
                return this._usage_Input_IncidentDescription;
            }
            set
            {
                this._usage_Input_IncidentDescription = value;
                this.IsValid(true);
            }
        }

        [HideIfValueIs("Usage_Input_IncidentDescription", WebParamUsageType.Ignore)]
        [Category("inputs")]
        [LogicBase.Core.VariableType(typeof (string), false, false)]
        public VariableOrValueDataType IncidentDescription
        {
            get
            {
                return this._IncidentDescription;
            }
            set
            {
                this._IncidentDescription = value;
                this.IsValid(true);
            }
        }

        [DisplayName("ContactEmail")]
        [Category("input params")]
        [PropertyEditor(typeof (RadioButtonGroup))]
        public WebParamUsageType Usage_Input_ContactEmail
        {
            get
            {
                return this._usage_Input_ContactEmail;
            }
            set
            {
                this._usage_Input_ContactEmail = value;
                this.IsValid(true);
            }
        }

        [Category("inputs")]
        [LogicBase.Core.VariableType(typeof (string), false, false)]
        [HideIfValueIs("Usage_Input_ContactEmail", WebParamUsageType.Ignore)]
        public VariableOrValueDataType ContactEmail
        {
            get
            {
                return this._ContactEmail;
            }
            set
            {
                this._ContactEmail = value;
                this.IsValid(true);
            }
        }

        [DisplayName("AffectedUserEmail")]
        [PropertyEditor(typeof (RadioButtonGroup))]
        [Category("input params")]
        public WebParamUsageType Usage_Input_AffectedUserEmail
        {
            get
            {
                return this._usage_Input_AffectedUserEmail;
            }
            set
            {
                this._usage_Input_AffectedUserEmail = value;
                this.IsValid(true);
            }
        }

        [Category("inputs")]
        [HideIfValueIs("Usage_Input_AffectedUserEmail", WebParamUsageType.Ignore)]
        [LogicBase.Core.VariableType(typeof (string), false, false)]
        public VariableOrValueDataType AffectedUserEmail
        {
            get
            {
                return this._AffectedUserEmail;
            }
            set
            {
                this._AffectedUserEmail = value;
                this.IsValid(true);
            }
        }

        // The not-empty rule makes the endpoint address mandatory; RunValidation itself checks
        // only the four incident inputs.
        [Category("relative url")]
        [VariableOrValueNotEmptyRule]
        [LogicBase.Core.VariableType(typeof (string), false, false)]
        public VariableOrValueDataType Url
        {
            get
            {
                return this._Url;
            }
            set
            {
                this._Url = value;
                this.IsValid(true);
            }
        }

        [LogicBase.Core.VariableType(typeof (ProxySecurityToken))]
        [Category("Security")]
        public VariableOrValueDataType SecurityToken
        {
            get
            {
                return this._securityToken;
            }
            set
            {
                this._securityToken = value;
                this.IsValid(true);
            }
        }

        // PropertyIndex(0) places this flag first among the outputs, ahead of the Result variable
        // name.
        [Category("outputs")]
        [PropertyIndex(0)]
        public bool CanReturnNull
        {
            get
            {
                return this._canReturnNull;
            }
            set
            {
                this._canReturnNull = value;
                this.IsValid(true);
            }
        }

        // Edited as a variable name rather than a value, and the not-empty rule requires a name to
        // be given.
        [Category("outputs")]
        [StringNotEmptyRule]
        [LogicBase.Core.VariableType(typeof (string), false, true)]
        [Editor(typeof (VariableTypeEditor), typeof (UITypeEditor))]
        public string Result
        {
            get
            {
                return this._Result;
            }
            set
            {
                this._Result = value;
                this.IsValid(true);
            }
        }

        // Only designer instances get a default endpoint; outside design mode Url stays as the
        // field initializer left it until ReadFromStream replaces it.
        public CreateIncidentSimpleComponent()
        {
            if (!DesignMode.IsInDesignMode)
                return;
            // The default is set on DefaultValue, so it applies only while no other value has been
            // entered for Url.
            this.Url.DefaultValue = "http://servicedesk.example/SD.IncidentManagementProcess/IncidentManagement.asmx";
        }

        // Checks the four incident inputs one by one with the same three-way rule, driven by each
        // input's usage setting; a filled-in input never adds a reason.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList list = new InvalidReasonsList();
            // For example, with IncidentName empty and usage RequestMandatory the reason is
            // "'IncidentName' must be filled in" with the default break level. With usage Request
            // it is "'IncidentName' is empty" at BreakLevel.Normal, and with Ignore nothing is
            // added.
            if (!this._IncidentName.IsFilledIn())
            {
                if (this._usage_Input_IncidentName == WebParamUsageType.RequestMandatory)
                    list.Add(new InvalidReason(this, "'IncidentName' must be filled in", new string[1]
                    {
                        "IncidentName"
                    }));
                else if (this._usage_Input_IncidentName == WebParamUsageType.Request)
                    list.Add(new InvalidReason(this, "'IncidentName' is empty", BreakLevel.Normal, new string[1]
                    {
                        "IncidentName"
                    }));
            }
            if (!this._IncidentDescription.IsFilledIn())
            {
                if (this._usage_Input_IncidentDescription == WebParamUsageType.RequestMandatory)
                    list.Add(new InvalidReason(this, "'IncidentDescription' must be filled in", new string[1]
                    {
                        "IncidentDescription"
                    }));
                else if (this._usage_Input_IncidentDescription == WebParamUsageType.Request)
                    list.Add(new InvalidReason(this, "'IncidentDescription' is empty", BreakLevel.Normal, new string[1]
                    {
                        "IncidentDescription"
                    }));
            }
            if (!this._ContactEmail.IsFilledIn())
            {
                if (this._usage_Input_ContactEmail == WebParamUsageType.RequestMandatory)
                    list.Add(new InvalidReason(this, "'ContactEmail' must be filled in", new string[1]
                    {
                        "ContactEmail"
                    }));
                else if (this._usage_Input_ContactEmail == WebParamUsageType.Request)
                    list.Add(new InvalidReason(this, "'ContactEmail' is empty", BreakLevel.Normal, new string[1]
                    {
                        "ContactEmail"
                    }));
            }
            if (!this._AffectedUserEmail.IsFilledIn())
            {
                if (this._usage_Input_AffectedUserEmail == WebParamUsageType.RequestMandatory)
                    list.Add(new InvalidReason(this, "'AffectedUserEmail' must be filled in", new string[1]
                    {
                        "AffectedUserEmail"
                    }));
                else if (this._usage_Input_AffectedUserEmail == WebParamUsageType.Request)
                    list.Add(new InvalidReason(this, "'AffectedUserEmail' is empty", BreakLevel.Normal, new string[1]
                    {
                        "AffectedUserEmail"
                    }));
            }
            // All reasons from the four checks are returned together, so one call can report
            // several empty inputs.
            return list.GetInvalidReasons();
        }

        // The base state is written first and ReadFromStream reads it first. Every key here must
        // match the key read back there, or the value is lost on reload.
        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_Url", this._Url);
            stream.AddValue("_Timeout", this._Timeout);
            stream.AddValue("_canReturnNull", this._canReturnNull);
            stream.AddValue("_Result", this._Result);
            stream.AddValue("_usage_Input_IncidentName", this._usage_Input_IncidentName);
            stream.AddValue("_IncidentName", this._IncidentName);
            stream.AddValue("_usage_Input_IncidentDescription", this._usage_Input_IncidentDescription);
            stream.AddValue("_IncidentDescription", this._IncidentDescription);
            stream.AddValue("_usage_Input_ContactEmail", this._usage_Input_ContactEmail);
            stream.AddValue("_ContactEmail", this._ContactEmail);
            stream.AddValue("_usage_Input_AffectedUserEmail", this._usage_Input_AffectedUserEmail);
            stream.AddValue("_AffectedUserEmail", this._AffectedUserEmail);
            stream.AddValue("_securityToken", this._securityToken);
        }

        // Url, Timeout and Result are read without a presence check. Every other key is read only
        // when present, so a stream without it leaves that field at its initializer default.
        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            this._Url = stream.GetValue("_Url", typeof (VariableOrValueDataType)) as VariableOrValueDataType;
            this._Timeout = stream.GetValue("_Timeout", typeof (VariableOrValueDataType)) as VariableOrValueDataType;
            // If the flag is missing from the stream, CanReturnNull keeps its false default, so a
            // null service result is treated as an error.
            if (stream.ContainsValue("_canReturnNull"))
                this._canReturnNull = stream.GetBoolean("_canReturnNull");
            this._Result = stream.GetValue("_Result", typeof (string)) as string;
            if (stream.ContainsValue("_usage_Input_IncidentName"))
                this._usage_Input_IncidentName = (WebParamUsageType) stream.GetValue("_usage_Input_IncidentName", typeof (WebParamUsageType));
            if (stream.ContainsValue("_IncidentName"))
                this._IncidentName = stream.GetValue("_IncidentName", typeof (VariableOrValueDataType)) as VariableOrValueDataType;
            if (stream.ContainsValue("_usage_Input_IncidentDescription"))
                this._usage_Input_IncidentDescription = (WebParamUsageType) stream.GetValue("_usage_Input_IncidentDescription", typeof (WebParamUsageType));
            if (stream.ContainsValue("_IncidentDescription"))
                this._IncidentDescription = stream.GetValue("_IncidentDescription", typeof (VariableOrValueDataType)) as VariableOrValueDataType;
            if (stream.ContainsValue("_usage_Input_ContactEmail"))
                this._usage_Input_ContactEmail = (WebParamUsageType) stream.GetValue("_usage_Input_ContactEmail", typeof (WebParamUsageType));
            if (stream.ContainsValue("_ContactEmail"))
                this._ContactEmail = stream.GetValue("_ContactEmail", typeof (VariableOrValueDataType)) as VariableOrValueDataType;
            if (stream.ContainsValue("_usage_Input_AffectedUserEmail"))
                this._usage_Input_AffectedUserEmail = (WebParamUsageType) stream.GetValue("_usage_Input_AffectedUserEmail", typeof (WebParamUsageType));
            if (stream.ContainsValue("_AffectedUserEmail"))
                this._AffectedUserEmail = stream.GetValue("_AffectedUserEmail", typeof (VariableOrValueDataType)) as VariableOrValueDataType;
            // Returning early when the token key is missing leaves _securityToken as an empty
            // token variable. Run then uses no token.
            if (!stream.ContainsValue("_securityToken"))
                return;
            this._securityToken = stream.GetValue("_securityToken", typeof (VariableOrValueDataType)) as VariableOrValueDataType;
        }

        // Declares at most one string variable. Its nullability follows CanReturnNull, matching
        // the way Run may leave it unset.
        public DataDefinition[] GetAddedData()
        {
            List<DataDefinition> list = new List<DataDefinition>();
            // A null or empty Result yields an empty array, so no output variable is declared; Run
            // still writes under that name if the service returns a value.
            if (this.Result != null && this.Result != "")
                list.Add(new DataDefinition(this.Result, typeof (string), false, this.CanReturnNull));
            return list.ToArray();
        }

        // The steps run in order: resolve and log the four inputs, resolve Url, Timeout and the
        // token, build the proxy, call the service, and then write or reject the result. Any
        // exception is logged and rethrown to the caller.
        public override void Run(IData data)
        {
            try
            {
                // The value is resolved before the usage is checked; with Ignore it is then
                // overwritten with null, so the service receives null for that argument.
                string incidentName = (string) this.IncidentName.GetValue(data);
                if (this._usage_Input_IncidentName != WebParamUsageType.Ignore)
                {
                    if (this.IsDebugEnabled)
                    {
                        if (incidentName != null)
                            this.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "IncidentName", typeof (string), incidentName));
                        else
                            this.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "IncidentName", typeof (string)));
                    }
                }
                else
                {
                    if (typeof (string).IsValueType)
                        throw new Exception("ValueType webparam cannot be ignored");
                    // An ignored string input is always sent as null, whatever the variable holds.
                    incidentName = null;
                }
                string incidentDescription = (string) this.IncidentDescription.GetValue(data);
                if (this._usage_Input_IncidentDescription != WebParamUsageType.Ignore)
                {
                    if (this.IsDebugEnabled)
                    {
                        if (incidentDescription != null)
                            this.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "IncidentDescription", typeof (string), incidentDescription));
                        else
                            this.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "IncidentDescription", typeof (string)));
                    }
                }
                else
                {
                    if (typeof (string).IsValueType)
                        throw new Exception("ValueType webparam cannot be ignored");
                    incidentDescription = null;
                }
                string contactEmail = (string) this.ContactEmail.GetValue(data);
                if (this._usage_Input_ContactEmail != WebParamUsageType.Ignore)
                {
                    if (this.IsDebugEnabled)
                    {
                        if (contactEmail != null)
                            this.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "ContactEmail", typeof (string), contactEmail));
                        else
                            this.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "ContactEmail", typeof (string)));
                    }
                }
                else
                {
                    if (typeof (string).IsValueType)
                        throw new Exception("ValueType webparam cannot be ignored");
                    contactEmail = null;
                }
                string affectedUserEmail = (string) this.AffectedUserEmail.GetValue(data);
                if (this._usage_Input_AffectedUserEmail != WebParamUsageType.Ignore)
                {
                    if (this.IsDebugEnabled)
                    {
                        if (affectedUserEmail != null)
                            this.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "AffectedUserEmail", typeof (string), affectedUserEmail));
                        else
                            this.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "AffectedUserEmail", typeof (string)));
                    }
                }
                else
                {
                    if (typeof (string).IsValueType)
                        throw new Exception("ValueType webparam cannot be ignored");
                    affectedUserEmail = null;
                }
                // Url is resolved per run, so it can come from a process variable rather than the
                // designer default.
                string url = (string) this.Url.GetValue(data);
                if (this.IsDebugEnabled)
                    this.LogDebug(data, "Url = " + url);
                // The cast assumes the resolved value is an int, which the
                // VariableType(typeof(int)) attribute on Timeout requires.
                int timeout = (int) this.Timeout.GetValue(data);
                if (this.IsDebugEnabled)
                    this.LogDebug(data, "Timeout = " + timeout.ToString());
                ProxySecurityToken proxySecurityToken = null;
                // Only a filled-in token is resolved; otherwise proxySecurityToken stays null.
                if (this._securityToken.IsFilledIn())
                    proxySecurityToken = (ProxySecurityToken) this._securityToken.GetValue(data);
                // The proxy is created on every run and configured here before the call, so Url
                // and Timeout changes take effect on the next run.
                IncidentManagement incidentManagement = (IncidentManagement) ProxyFactory.GetProxy(typeof (IncidentManagement), proxySecurityToken);
                incidentManagement.Url = url;
                incidentManagement.Timeout = timeout;
                // The arguments go in a fixed order: name, description, contact email,
                // affected-user email.
                string result = incidentManagement.CreateIncidentSimple(incidentName, incidentDescription, contactEmail, affectedUserEmail);
                // A non-null result is stored under the configured variable name and overwrites
                // any earlier value there.
                if (result != null)
                    data[this.Result] = result;
                else if (!this.CanReturnNull)
                {
                    // Reached only when the service returned null and CanReturnNull is false. The
                    // error is logged here and again by the catch block below before it
                    // propagates.
                    Exception exception = new Exception("Null return is not allowed");
                    if (this.IsErrorEnabled)
                        this.LogError(data, exception);
                    throw exception;
                }
                // Nothing remains after the result handling except the optional debug line.
                if (!this.IsDebugEnabled)
                    return;
                this.LogDebug(data, "done!");
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the original exception is then rethrown
                // with throw; so callers see the original type and stack trace.
                if (this.IsErrorEnabled)
                    this.LogError(data, "Exception at Run method with message :" + ex.Message);
                throw;
            }
        }
    }
}
