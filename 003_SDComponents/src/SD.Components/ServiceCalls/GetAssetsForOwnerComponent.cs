/*
 * Wraps one call to the GetAssetsForOwner web method of the ServiceDeskDataServices proxy as a
 * single-path orchestration component. At design time, the property setters and RunValidation
 * check the configured input, and WriteToStream and ReadFromStream persist the settings under
 * fixed string keys. GetAddedData declares the output variable that later steps can see. At run
 * time, Run resolves UserName, Url, Timeout and the optional security token against the current
 * data. It then obtains a proxy from ProxyFactory, calls the method and stores the returned array
 * in data under the name held by Result, the same name GetAddedData declares.
 */
using System;
using LogicBase.Core;
using LogicBase.Core.Activities;
using LogicBase.Core.Validation;
using LogicBase.Framework;
using LogicBase.Core.Data;
using LogicBase.Core.Data.Xml;
using LogicBase.Core.Data.Variables;
using LogicBase.Core.Data.AccessMethodEvaluators;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Licensing.New.Attributes;
using System.ComponentModel;
using SD.Components.DB;
using LogicBase.Core.Ensemble.ReportingStorageGateway;
using SD.Components.ServiceDeskDataServices;
using LogicBase.Core.Security;
using LogicBase.Components.Default.Security;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities;
using LogicBase.Core.Utilities.PropertySheets;

namespace SD.Components.ServiceCalls
{
    /// <summary>
    /// Component Description: Get assets based on the user login
    /// </summary>
    /// <remarks>This component produced by Orchestration Studio.</remarks>
    [Serializable]
	[ComponentCategory("ServiceDesk.Data.DataServices")]
	[ServiceContext("ServiceDesk")]
	[PropertyPageJoin("Directory Service", new string[]{"Session"})]
	[PropertyPageJoin("Configuration", new string[]{"relative url", "headers", "inputs", "outputs"})]
	[PropertyPageJoin("Security", new string[]{"Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security"})]
	[PropertyPageJoin("Advanced", new string[]{"Others"})]
	[PropertyPageJoin("Params Usage", new string[]{"input params", "output params"})]
	[PropertyPageOrder(new string[]{"Configuration", "Advanced", "Settings"})]
    public class GetAssetsForOwnerComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded
    {
        #region members

        // Timeout setting, given as a literal or a variable and resolved to an Int32 in Run. It
        // starts at 10000 and is handed unchanged to the proxy's Timeout property.
        VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(Int32), 10000);



        // Decides how UserName is treated. ExecuteUsage, the default, sends the resolved value and
        // IgnoreUsage sends null; RunValidation also treats DesignUsage separately.
        WebParamUsageType _usage_Input_UserName = WebParamUsageType.ExecuteUsage;
        // Source of the user name sent to the service. It starts empty, so a new component reports
        // a validation reason until it is filled in.
        VariableOrValueDataType _UserName = new VariableOrValueDataType(typeof(string));






        // Service address resolved in Run and assigned to the proxy. This component sets no
        // default for it, so it starts empty.
        VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));
        // Optional token. When it is not filled in, Run passes null to ProxyFactory.GetProxy
        // instead of resolving it.
        VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
        // When false, a null response from the service makes Run throw instead of finishing.
        bool _canReturnNull = false;
        // Name of the data slot that Run writes and GetAddedData declares. Changing it renames the
        // output that downstream steps must read.
        string _Result = "GetAssetsForOwnerComponentResult";

        #endregion //members

        #region constructors

        /// <summary>
		/// Default Constructor
		/// </summary>
		public GetAssetsForOwnerComponent()
            : base()
		{
        }
        #endregion //constructors

        #region properties



        #region common params

        /// <summary>
        /// Timeout
        /// </summary>
        [Category("Others")]
        [VariableTypeAttribute(typeof(Int32), false, false)]
        [LogicBase.Core.Data.DataTypes.VariableOrValueNotEmptyRuleAttribute]
        public VariableOrValueDataType Timeout
        {
            get { return _Timeout; }
            set
            {
                _Timeout = value;
                // Each setter in this class stores the new value and then calls IsValid(true), so
                // the validation state follows every edit.
                IsValid(true);
            }
        }

        #endregion common params





        #region method params: GetAssetsForOwner, input params

        /// <summary>
        /// LocationID
        /// </summary>
        [Category("input params")]
        [DisplayName("LocationID")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_UserName
        {
            get { return _usage_Input_UserName; }
            set
            {
                _usage_Input_UserName = value;
                // Switching the usage changes which RunValidation branch applies to an empty
                // UserName, which is why validation runs again here.
                IsValid(true);
            }
        }

        #endregion method params: GetAssetsForOwner, input params
        #region method params: GetAssetsForOwner, inputs

        /// <summary>
        /// UserName
        /// </summary>
        [Category("inputs")]
        [VariableTypeAttribute(typeof(System.String), false, false)]
        [HideIfValueIsAttribute("Usage_Input_UserName", WebParamUsageType.IgnoreUsage)]
        public VariableOrValueDataType UserName
        {
            get { return _UserName; }
            set
            {
                _UserName = value;
                // An empty value set here is reported by RunValidation according to the current
                // usage.
                IsValid(true);
            }
        }

        #endregion method params: GetAssetsForOwner, inputs







        #region method params: GetAssetsForOwner, output params
        #endregion method params: GetAssetsForOwner, output params
        #region method params: GetAssetsForOwner, outputs

        #endregion method params: GetAssetsForOwner, outputs

        #region access params

        /// <summary>
        /// Url
        /// </summary>
        [Category("relative url")]
        [VariableTypeAttribute(typeof(System.String), false, false)]
        [LogicBase.Core.Data.DataTypes.VariableOrValueNotEmptyRuleAttribute]
        public VariableOrValueDataType Url
        {
            get { return _Url; }
            set
            {
                _Url = value;
                IsValid(true);
            }
        }



        /// <summary>
        /// SecurityToken
        /// </summary>
        [Category("Security")]
        [VariableTypeAttribute(typeof(ProxySecurityToken))]
        public VariableOrValueDataType SecurityToken
        {
            get { return _securityToken; }
            set
            {
                _securityToken = value;
                IsValid(true);
            }
        }

        #endregion access params


        /// <summary>
        /// CanReturnNull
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

        /// <summary>
        /// Result
        /// </summary>
        [Category("outputs")]
        [LogicBase.Framework.StringNotEmptyRule]
        [VariableTypeAttribute(typeof(LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference), true, true)]
        [System.ComponentModel.Editor(typeof(VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Result
        {
            get { return _Result; }
            set
            {
                _Result = value;
                // An empty name stored here makes GetAddedData declare nothing, while Run still
                // writes to data under that name.
                IsValid(true);
            }
        }

        #endregion properties

        #region methods
        /// <summary>
        /// Running Validation
        /// </summary>
        /// <returns></returns>
        protected override InvalidReason[] RunValidation()
        {
            // Only UserName is checked here, and only when it is not filled in; an empty list
            // means no reasons are returned.
            InvalidReasonsList invalidReasonsList = new InvalidReasonsList();


            if (!_UserName.IsFilledIn())
            {

                // Under DesignUsage, an empty UserName produces a reason built with the
                // constructor that takes no break level.
                if (_usage_Input_UserName == WebParamUsageType.DesignUsage)
                {
                    invalidReasonsList.Add(new InvalidReason(this, "'UserName' must be filled in", "UserName"));
                }
                else if (_usage_Input_UserName == WebParamUsageType.ExecuteUsage)
                {
                    // Under ExecuteUsage, the same gap is reported with BreakLevel.None.
                    // IgnoreUsage adds nothing, since Run sends null in that case.
                    invalidReasonsList.Add(new InvalidReason(this, "'UserName' is empty", BreakLevel.None, "UserName"));
                }

            }
            return invalidReasonsList.GetInvalidReasons();
        }

        /// <summary>
		/// Persists the object to the stream
		/// </summary>
		/// <param name="stream">ObjectWriteStream</param>
		public override void WriteToStream(ObjectWriteStream stream)
		{
			// Base state is written first, then this component's fields under keys that
			// ReadFromStream must look up with exactly the same strings.
			base.WriteToStream (stream);
            
            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("_canReturnNull", _canReturnNull);
            stream.AddValue("_Result", _Result);
            
            // Usage and value go under separate keys, and ReadFromStream restores each one only
            // when its own key is present.
            stream.AddValue("_usage_Input_UserName", _usage_Input_UserName);
            stream.AddValue("_UserName", _UserName);

            stream.AddValue("_securityToken", _securityToken);
        }


        /// <summary>
		/// Loads the object from the stream
        /// </summary>
        /// <param name="stream">ObjectReadStream</param>
		public override void ReadFromStream(ObjectReadStream stream)
		{
            // Url, Timeout and Result are read without a presence check. The remaining keys are
            // optional and leave the field initializer defaults in place when missing.
            base.ReadFromStream (stream);
            _Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
            _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            // If the key is absent, _canReturnNull keeps its initial false, so null responses stay
            // disallowed.
            if (stream.ContainsValue("_canReturnNull")) _canReturnNull = stream.GetBoolean("_canReturnNull");
            _Result = (string)stream.GetValue("_Result", typeof(string));
            
            // Without this key, the usage stays at ExecuteUsage.
            if (stream.ContainsValue("_usage_Input_UserName"))
            {
                _usage_Input_UserName = (WebParamUsageType)stream.GetValue("_usage_Input_UserName", typeof(WebParamUsageType));
            }

            if (stream.ContainsValue("_UserName"))
            {
                _UserName = (VariableOrValueDataType)stream.GetValue("_UserName", typeof(VariableOrValueDataType));
            }

            // Without this key, the token stays unset, so Run's IsFilledIn check skips it and the
            // proxy gets null.
            if (stream.ContainsValue("_securityToken")) _securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
        }

        #endregion  //methods

        #region ISinglePathDataAdded Members

        /// <summary>
        /// Gets the added data.
        /// </summary>
        /// <returns></returns>
        public DataDefinition[] GetAddedData()
        {
            // Returns zero or one definition. With the default Result name, one entry is produced;
            // a null or empty Result yields an empty array, so no output variable is declared. The
            // entry's nullability follows CanReturnNull.
            System.Collections.Generic.List<DataDefinition> definitions = new System.Collections.Generic.List<DataDefinition>();
            if (Result != null && Result != "")
            {
                definitions.Add(new DataDefinition(Result, typeof(LogicBase.Core.Ensemble.ReportingStorageGateway.ReportProcessReference), true, CanReturnNull));
            }

            return definitions.ToArray();
        }

        #endregion

        #region AbstractSinglePathProcessComponent members

        /// <summary>
        /// Execute your component logic here.
        /// </summary>
        /// <param name="data">The data stored in the orchestration data.</param>
        public override void Run(IData data)
        {

            // One try block covers everything from value resolution to the web call, so any
            // failure is logged by the catch and rethrown to the caller.
            try
            {



                // The value is resolved before the usage is checked, so it is evaluated even when
                // IgnoreUsage discards it afterwards.
                string UserName__value = (string)UserName.GetValue(data);
                if (_usage_Input_UserName != WebParamUsageType.IgnoreUsage)
                {
                    if (IsDebugEnabled)
                    {
                        // A null value gets its own log message instead of being formatted into
                        // the value slot.
                        if (UserName__value != null)
                            LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "UserName", typeof(System.String), UserName__value));
                        else
                            LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "UserName", typeof(System.String)));
                    }
                }
                else
                {
                    if (typeof(System.String).IsValueType) throw new Exception("ValueType webparam cannot be ignored");
                    // IgnoreUsage replaces whatever was resolved with null, so the service
                    // receives no user name.
                    UserName__value = null;
                }




                // Url and Timeout are resolved from the current data on each run, so values bound
                // to variables can differ between executions.
                string Url__value = (string)Url.GetValue(data);
                if (IsDebugEnabled) LogDebug(data, "Url = " + Url__value);

                // Unboxing to Int32 needs the resolved value to be an Int32. Anything else raises
                // InvalidCastException, which the catch logs and rethrows.
                int Timeout__value = (Int32)Timeout.GetValue(data);
                if (IsDebugEnabled) LogDebug(data, "Timeout = " + Timeout__value.ToString());

                ProxySecurityToken __SecurityToken = null;
                // The token is resolved only when configured; otherwise __SecurityToken remains
                // null.
                if (_securityToken.IsFilledIn())
                {
                    __SecurityToken = (ProxySecurityToken)_securityToken.GetValue(data);
                }

                // A proxy is obtained on each run with the resolved token. Its Url and Timeout are
                // set before the call, so each run uses its own resolved values.
                SD.Components.ServiceDeskDataServices.ServiceDeskDataServices __ServiceProxy = (SD.Components.ServiceDeskDataServices.ServiceDeskDataServices)(ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskDataServices.ServiceDeskDataServices), __SecurityToken));
                __ServiceProxy.Url = Url__value;
                __ServiceProxy.Timeout = Timeout__value;

                // The array returned by the web method is stored as it is, with no filtering here.
                ReportProcessReference[] __result = __ServiceProxy.GetAssetsForOwner(UserName__value);



                // Any non-null array, including an empty one, is written under the Result name.
                if (__result != null)
                {
                    data[Result] = __result;
                }
                else
                {
                    // A null response is accepted only when CanReturnNull is true. Nothing is then
                    // written, so the Result slot keeps whatever value it held before.
                    if (!CanReturnNull)
                    {
                        // The exception is logged here and then thrown into the outer catch, which
                        // logs its message again and rethrows it.
                        Exception __exception__ = new Exception("Null return is not allowed");
                        if (IsErrorEnabled) LogError(data, __exception__);
                        throw __exception__;
                    }
                }




                if (IsDebugEnabled) LogDebug(data, "done!");

            }
            catch (Exception exception)
            {
                if (IsErrorEnabled) LogError(data, "Exception at Run method with message :" + exception.Message);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        #endregion
    }
}
