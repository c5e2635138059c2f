/*
 * Calls a GetUsersDetails operation on a ServiceDeskDataServices proxy with one email-address
 * input, and stores the returned UserDetailsResult in the flow data under a configurable name.
 * Designer-facing properties hold the input, URL, timeout, optional security token and output
 * settings. Each setter is followed by a base validity check, and RunValidation judges the input
 * against its usage mode. WriteToStream and ReadFromStream persist the same seven fields by string
 * key, so the keys must match between them. Run resolves each setting against the IData it is
 * given, builds the proxy, makes the call and writes the result, throwing on a null result unless
 * CanReturnNull is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

namespace SD.Components.ServiceCalls
{
    using LogicBase.Components.Default.Security;
    using LogicBase.Core;
    using LogicBase.Core.Data;
    using LogicBase.Core.Data.DataTypes;
    using LogicBase.Core.Data.TypeEditors;
    using LogicBase.Core.Licensing.New.Attributes;
    using LogicBase.Core.PropertySheets;
    using LogicBase.Core.Utilities;
    using LogicBase.Core.Utilities.PropertySheets;
    using LogicBase.Framework;
    using SD.DataTypesCore.Data.Common;
    using SD.Components.ServiceDeskDataServices;

    /// <summary>
    /// The Category strings on the properties below are names listed in these PropertyPageJoin
    /// groups: "relative url" and "inputs" sit under "Configuration", and "Others" sits under
    /// "Advanced".
    /// </summary>
    [PropertyPageOrder(new string[] { "Configuration", "Advanced", "Settings" }), PropertyPageJoin("Params Usage", new string[] { "input params", "output params" }), PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" }), PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" }), PropertyPageJoin("Directory Service", new string[] { "Session" }), PropertyPageJoin("Advanced", new string[] { "Others" }), ComponentCategory("ServiceDesk.Data.DataServices"), ServiceContext("ServiceDesk"), Serializable] 
    public class GetUserDetailsComponent : AbstractSinglePathProcessComponent, IStorable, ISinglePathDataAdded, ISinglePathComponent, IOrchestrationComponent, IValidWithNofication, IValid
    {
        // Holds the timeout as a variable reference or a literal. The constructor seeds 10000, and
        // Run unboxes it to int, so a value that is not a boxed int throws there.
        private VariableOrValueDataType _Timeout;
        // Usage mode of the email input; RunValidation and Run both branch on it (Required,
        // NullByDefault, NotUsed).
        private WebParamUsageType _usage_Input_EmailAddress;
        // Source of the email address. Run resolves it in every mode, but replaces the value with
        // null when the mode is NotUsed.
        private VariableOrValueDataType emailAddress;
        private VariableOrValueDataType _Url;
        private VariableOrValueDataType _securityToken;
        // When false, a null result from the service makes Run throw; when true, Run writes
        // nothing. GetAddedData also passes this value on to DataDefinition.
        private bool _canReturnNull;
        // Name of the data entry that Run writes into. GetAddedData declares nothing when this is
        // null or empty.
        private string _Result;

        // Seeds the defaults that ReadFromStream keeps for any optional key missing from a stream;
        // for example, the usage mode stays NullByDefault.
        public GetUserDetailsComponent()
        {
            this._Timeout = new VariableOrValueDataType(typeof(int), 10000);
            this._usage_Input_EmailAddress = WebParamUsageType.NullByDefault;
            this.emailAddress = new VariableOrValueDataType(typeof(string));
            this._Url = new VariableOrValueDataType(typeof(string));
            this._securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
            this._canReturnNull = false;
            this._Result = "GetUserDetailsComponentResult";
        }

        // Like Url, this carries VariableOrValueNotEmptyRule, while SecurityToken does not; this
        // matches Run, which reads the token only when it is filled in.
        [Category("Others"), VariableType(typeof(int), false, false), VariableOrValueNotEmptyRule]
        public VariableOrValueDataType Timeout
        {
            get
            {
                return this._Timeout;
            }
            set
            {
                this._Timeout = value;
                // Assigns the field before calling base.IsValid(true), so the check sees the new
                // value. Every setter in this class keeps that order.
                base.IsValid(true);
            }
        }

        // Radio-button choice whose value drives both the outcome of RunValidation and whether Run
        // passes EmailAddress on at all.
        [DisplayName("EmailAddress"), PropertyEditor(typeof(RadioButtonGroup)), Category("input params")]
        public WebParamUsageType Usage_Input_EmailAddress
        {
            get
            {
                return this._usage_Input_EmailAddress;
            }
            set
            {
                this._usage_Input_EmailAddress = value;
                base.IsValid(true);
            }
        }

        // HideIfValueIs names Usage_Input_EmailAddress by string, so renaming that property means
        // updating this attribute too.
        [VariableType(typeof(string), false, false), HideIfValueIs("Usage_Input_EmailAddress", WebParamUsageType.NotUsed), Category("inputs")]
        public VariableOrValueDataType EmailAddress
        {
            get
            {
                return this.emailAddress;
            }
            set
            {
                this.emailAddress = value;
                base.IsValid(true);
            }
        }

        [VariableType(typeof(string), false, false), VariableOrValueNotEmptyRule, Category("relative url")]
        public VariableOrValueDataType Url
        {
            get
            {
                return this._Url;
            }
            set
            {
                this._Url = value;
                base.IsValid(true);
            }
        }

        [Category("Security"), VariableType(typeof(ProxySecurityToken))]
        public VariableOrValueDataType SecurityToken
        {
            get
            {
                return this._securityToken;
            }
            set
            {
                this._securityToken = value;
                base.IsValid(true);
            }
        }

        [PropertyIndex(0), Category("outputs")]
        public bool CanReturnNull
        {
            get
            {
                return this._canReturnNull;
            }
            set
            {
                this._canReturnNull = value;
                base.IsValid(true);
            }
        }

        [VariableType(typeof(UserDetailsResult), false, true), Editor(typeof(VariableTypeEditor), typeof(UITypeEditor)), StringNotEmptyRule, Category("outputs")]
        public string Result
        {
            get
            {
                return this._Result;
            }
            set
            {
                this._Result = value;
                base.IsValid(true);
            }
        }

        // Returns no reasons when the email input is filled in. Otherwise the usage mode decides:
        // Required adds a "must be filled in" reason and returns at once; NullByDefault adds an
        // "is empty" reason at BreakLevel.System; NotUsed adds none.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList list = new InvalidReasonsList();
            bool flag = this.emailAddress.IsFilledIn();
            if (!flag)
            {
                flag = this._usage_Input_EmailAddress != WebParamUsageType.Required;
                if (!flag)
                {
                    list.Add(new InvalidReason(this, "'EmailAddress' must be filled in", new string[] { "EmailAddress" }));
                    return list.GetInvalidReasons();
                }
                flag = this._usage_Input_EmailAddress != WebParamUsageType.NullByDefault;
                if (!flag)
                {
                    list.Add(new InvalidReason(this, "'EmailAddress' is empty", BreakLevel.System, new string[] { "EmailAddress" }));
                }
            }
            return list.GetInvalidReasons();
        }

        // Writes the base state first, then seven fields under fixed string keys. ReadFromStream
        // looks values up by the same keys, so a key renamed here must be renamed there too; note
        // that the email source is stored as emailAddress, without an underscore.
        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_Url", this._Url);
            stream.AddValue("_Timeout", this._Timeout);
            stream.AddValue("_canReturnNull", this._canReturnNull);
            stream.AddValue("_Result", this._Result);
            stream.AddValue("_usage_Input_EmailAddress", this._usage_Input_EmailAddress);
            stream.AddValue("emailAddress", this.emailAddress);
            stream.AddValue("_securityToken", this._securityToken);
        }

        // Reads the base state first, mirroring WriteToStream. _Url, _Timeout and _Result are read
        // unconditionally; the other four are read only when their key is present, so a stream
        // without _securityToken keeps the constructor's empty token source.
        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            this._Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
            this._Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            bool flag = !stream.ContainsValue("_canReturnNull");
            if (!flag)
            {
                this._canReturnNull = stream.GetBoolean("_canReturnNull");
            }
            this._Result = (string)stream.GetValue("_Result", typeof(string));
            flag = !stream.ContainsValue("_usage_Input_EmailAddress");
            if (!flag)
            {
                this._usage_Input_EmailAddress = (WebParamUsageType)stream.GetValue("_usage_Input_EmailAddress", typeof(WebParamUsageType));
            }
            flag = !stream.ContainsValue("emailAddress");
            if (!flag)
            {
                this.emailAddress = (VariableOrValueDataType)stream.GetValue("emailAddress", typeof(VariableOrValueDataType));
            }
            flag = !stream.ContainsValue("_securityToken");
            if (!flag)
            {
                this._securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
            }
        }

        // Declares the single output variable that Run writes, named by Result and typed
        // UserDetailsResult, with CanReturnNull as the last argument. A null or empty name yields
        // an empty array.
        public DataDefinition[] GetAddedData()
        {
            List<DataDefinition> definitions = new List<DataDefinition>();
            if ((this.Result != null) && (this.Result != ""))
            {
                definitions.Add(new DataDefinition(this.Result, typeof(UserDetailsResult), false, this.CanReturnNull));
            }
            return definitions.ToArray();
        }

        // Resolves every setting against the given data in a fixed order (input, URL, timeout,
        // token) and then calls the service. Any exception, including the null-return one raised
        // below, is logged in the catch block and rethrown with throw, which keeps the original
        // stack trace.
        public override void Run(IData data)
        {
            object webParamValue;
            try
            {
                webParamValue = null;
                // GetValue runs before the usage check, whatever the mode. The explicit cast lets
                // null through but throws InvalidCastException for a non-string value.
                string emailAddress = (string)this.EmailAddress.GetValue(data);
                if (this._usage_Input_EmailAddress != WebParamUsageType.NotUsed)
                {
                    if (base.IsDebugEnabled)
                    {
                        // A separate branch for null is needed because string.Format prints a null
                        // argument as nothing, so the log could not otherwise tell null from an
                        // empty string.
                        if (emailAddress != null)
                        {
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "EmailAddress", typeof(string), emailAddress));
                        }
                        else
                        {
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "EmailAddress", typeof(string)));
                        }
                    }
                }
                else
                {
                    if (typeof(string).IsValueType)
                    {
                        throw new Exception("ValueType webparam cannot be ignored");
                    }
                    // In NotUsed mode the resolved value is discarded and the service receives
                    // null, because webParamValue is never assigned anything else.
                    emailAddress = (string)webParamValue;
                }
                string url = (string)this.Url.GetValue(data);
                if (base.IsDebugEnabled)
                {
                    base.LogDebug(data, "Url = " + url);
                }
                // Unboxing cast: the resolved value must be a boxed int, such as the default
                // 10000. A null or any other type throws here and goes to the catch block.
                int timeout = (int)this.Timeout.GetValue(data);
                if (base.IsDebugEnabled)
                {
                    base.LogDebug(data, "Timeout = " + timeout.ToString());
                }
                // Stays null when no token source is filled in; GetProxy then receives that null.
                ProxySecurityToken securityToken = null;
                if (this._securityToken.IsFilledIn())
                {
                    securityToken = (ProxySecurityToken)this._securityToken.GetValue(data);
                }
                SD.Components.ServiceDeskDataServices.ServiceDeskDataServices proxy = (SD.Components.ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskDataServices.ServiceDeskDataServices), securityToken);
                // URL and timeout are set after the proxy is created and before the call, so each
                // run uses the values resolved from its own data.
                proxy.Url = url;
                proxy.Timeout = timeout;
                UserDetailsResult result = proxy.GetUsersDetails(emailAddress);
                // A non-null result is stored under the configured Result name. A null result is
                // stored nowhere: with CanReturnNull true, any existing entry under that name
                // keeps its old value; otherwise an exception is thrown.
                if (result != null)
                {
                    data[this.Result] = result;
                }
                else
                {
                    if (!this.CanReturnNull)
                    {
                        Exception ex = new Exception("Null return is not allowed");
                        if (base.IsErrorEnabled)
                        {
                            base.LogError(data, ex);
                        }
                        // When error logging is on, this exception is logged here and then again
                        // by the catch block, which adds the "Exception at Run method" prefix.
                        throw ex;
                    }
                }
                if (base.IsDebugEnabled)
                {
                    base.LogDebug(data, "done!");
                }
            }
            catch (Exception ex)
            {
                if (base.IsErrorEnabled)
                {
                    base.LogError(data, "Exception at Run method with message :" + ex.Message);
                }
                throw;
            }
        }
    }
}
