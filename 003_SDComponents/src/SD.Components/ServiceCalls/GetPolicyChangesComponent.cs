/*
 * Wraps one call to the GetPolicyChanges web method of the ServiceDeskDataServices proxy as a
 * single-path orchestration component. The constructor seeds a design-time Url default,
 * RunValidation checks the Criteria input, and WriteToStream and ReadFromStream persist the
 * settings under fixed string keys. GetAddedData declares the output named by Result as an
 * IpdbObject array. Run resolves Criteria, Url, Timeout and the optional token from the current
 * data, obtains a proxy, calls the method and stores the returned IpdbObject array under that same
 * name.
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
    /// Component Description: Get Policy Changes
    /// </summary>
    /// <remarks>This component produced by Orchestration Studio.</remarks>
    [Serializable]
	[ComponentCategory("ServiceDesk.Data.BusinessServices")]
	[ServiceContext("ServiceDesk")]
	[PropertyPageJoin("Configuration", new string[]{"relative url", "headers", "inputs", "outputs"})]
	[PropertyPageJoin("Security", new string[]{"Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security"})]
	[PropertyPageJoin("Advanced", new string[]{"Others"})]
	[PropertyPageJoin("Params Usage", new string[]{"input params", "output params"})]
	[PropertyPageJoin("Directory Service", new string[]{"Session"})]
	[PropertyPageOrder(new string[]{"Configuration", "Advanced", "Settings"})]
    public partial class GetPolicyChangesComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded
    {
        #region members

        // Timeout setting resolved to an Int32 in Run. It starts at 10000 and goes unchanged to
        // the proxy's Timeout.
        VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(Int32), 10000);



        // Decides whether Criteria is resolved and sent. Only ExecuteUsage, the default, makes Run
        // read it.
        WebParamUsageType _usage_Input_Criteria = WebParamUsageType.ExecuteUsage;
        // Source of the criteria string. It starts empty, so RunValidation reports it until it is
        // filled in.
        VariableOrValueDataType _Criteria = new VariableOrValueDataType(typeof(string));






        // Service address. In design mode, the constructor gives it a default.
        VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));
        // Optional token. If it is not filled in, null is passed to ProxyFactory.GetProxy.
        VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
        // When false, a null response from GetPolicyChanges makes Run throw.
        bool _canReturnNull = false;
        // Output slot name shared by Run and GetAddedData. Changing it renames the variable that
        // downstream steps read.
        string _Result = "GetPolicyChangesComponentResult";

        #endregion //members

        #region constructors

        /// <summary>
		/// Default Constructor
		/// </summary>
		public GetPolicyChangesComponent()
            : base()
		{
            // Only in design mode does Url get a default endpoint; otherwise it starts empty.
            if (DesignMode.IsInDesignMode)
            {

                // The default goes onto the Url holder that the field initializer has already
                // created.
                Url.DefaultValue = "http://localhost/SD.DataServices/ServiceDeskDataServices.asmx";

            }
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
                // Each setter stores the value and then calls IsValid(true), so validation follows
                // each edit.
                IsValid(true);
            }
        }

        #endregion common params





        #region method params: GetPolicyChanges, input params

        /// <summary>
        /// Criteria
        /// </summary>
        [Category("input params")]
        [DisplayName("Criteria")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_Criteria
        {
            get { return _usage_Input_Criteria; }
            set
            {
                _usage_Input_Criteria = value;
                // The usage picks the RunValidation branch for an empty Criteria and decides
                // whether Run reads it.
                IsValid(true);
            }
        }

        #endregion method params: GetPolicyChanges, input params
        #region method params: GetPolicyChanges, inputs

        /// <summary>
        /// Criteria
        /// </summary>
        [Category("inputs")]
        [VariableTypeAttribute(typeof(System.String), false, false)]
        [HideIfValueIsAttribute("Usage_Input_Criteria", WebParamUsageType.ExecuteUsage)]
        public VariableOrValueDataType Criteria
        {
            get { return _Criteria; }
            set
            {
                _Criteria = value;
                // An empty value set here is reported by RunValidation according to the current
                // usage.
                IsValid(true);
            }
        }

        #endregion method params: GetPolicyChanges, inputs







        #region method params: GetPolicyChanges, output params
        #endregion method params: GetPolicyChanges, output params
        #region method params: GetPolicyChanges, outputs

        #endregion method params: GetPolicyChanges, outputs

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
        [VariableTypeAttribute(typeof(SD.Components.DB.IpdbObject), true, true)]
        [System.ComponentModel.Editor(typeof(VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Result
        {
            get { return _Result; }
            set
            {
                _Result = value;
                // An empty name here leaves GetAddedData with nothing to declare.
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
            // Only Criteria is checked, and only when it is not filled in; otherwise the list is
            // empty.
            InvalidReasonsList invalidReasonsList = new InvalidReasonsList();


            if (!_Criteria.IsFilledIn())
            {

                // Under DesignUsage, an empty Criteria gives a reason built with the constructor
                // that takes no break level.
                if (_usage_Input_Criteria == WebParamUsageType.DesignUsage)
                {
                    invalidReasonsList.Add(new InvalidReason(this, "'Criteria' must be filled in", "Criteria"));
                }
                else if (_usage_Input_Criteria == WebParamUsageType.ExecuteUsage)
                {
                    // Under ExecuteUsage, the gap is reported with BreakLevel.None. IgnoreUsage
                    // adds no reason.
                    invalidReasonsList.Add(new InvalidReason(this, "'Criteria' is empty", BreakLevel.None, "Criteria"));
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
			// Base state is written first. Each key after it must match the string ReadFromStream
			// uses.
			base.WriteToStream (stream);
            
            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("_canReturnNull", _canReturnNull);
            stream.AddValue("_Result", _Result);
            
            // Usage and value are written as a pair, and ReadFromStream restores them together.
            stream.AddValue("_usage_Input_Criteria", _usage_Input_Criteria);
            stream.AddValue("_Criteria", _Criteria);

            stream.AddValue("_securityToken", _securityToken);
        }


        /// <summary>
		/// Loads the object from the stream
        /// </summary>
        /// <param name="stream">ObjectReadStream</param>
		public override void ReadFromStream(ObjectReadStream stream)
		{
            // Url, Timeout and Result are read unconditionally. The other keys are optional and
            // fall back to the field initializers.
            base.ReadFromStream (stream);
            _Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
            _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            // Without this key, _canReturnNull stays false.
            if (stream.ContainsValue("_canReturnNull")) _canReturnNull = stream.GetBoolean("_canReturnNull");
            _Result = (string)stream.GetValue("_Result", typeof(string));
            
            // Both fields are restored only when the usage key exists. Without it, usage stays
            // ExecuteUsage and Criteria stays empty.
            if (stream.ContainsValue("_usage_Input_Criteria"))
            {
                _usage_Input_Criteria = (WebParamUsageType)stream.GetValue("_usage_Input_Criteria", typeof(WebParamUsageType));
                _Criteria = (VariableOrValueDataType)stream.GetValue("_Criteria", typeof(VariableOrValueDataType));
            }

            // Without this key, the token stays unset, so Run passes null to the factory.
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
            // Yields an empty array for a null or empty Result; otherwise it yields one definition
            // typed as an IpdbObject array, matching what Run stores, with nullability from
            // CanReturnNull.
            System.Collections.Generic.List<DataDefinition> definitions = new System.Collections.Generic.List<DataDefinition>();
            if (Result != null && Result != "")
            {
                definitions.Add(new DataDefinition(Result, typeof(SD.Components.DB.IpdbObject[]), true, CanReturnNull));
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

            // A single try block covers resolution, proxy setup and the call, so any failure is
            // logged and rethrown.
            try
            {



                string Criteria__value;
                // Only ExecuteUsage reads Criteria from data; every other usage value takes the
                // else branch.
                if (_usage_Input_Criteria == WebParamUsageType.ExecuteUsage)
                {
                    Criteria__value = (string)Criteria.GetValue(data);
                    // The value is formatted directly, so a null Criteria appears as an empty
                    // value in the debug line.
                    if (IsDebugEnabled) LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "Criteria", typeof(System.String), Criteria__value));
                }
                else
                {
                    if (typeof(System.String).IsValueType) throw new Exception("ValueType webparam cannot be ignored");
                    // In the else branch, the service receives null as its criteria.
                    Criteria__value = null;
                }




                // Url and Timeout are resolved on each run, so values bound to variables may
                // differ between runs.
                string Url__value = (string)Url.GetValue(data);
                if (IsDebugEnabled) LogDebug(data, "Url = " + Url__value);

                // The unboxing cast needs an Int32. Anything else throws InvalidCastException,
                // which the catch logs and rethrows.
                int Timeout__value = (Int32)Timeout.GetValue(data);
                if (IsDebugEnabled) LogDebug(data, "Timeout = " + Timeout__value.ToString());

                ProxySecurityToken __SecurityToken = null;
                // The token is resolved only when configured; otherwise it stays null.
                if (_securityToken.IsFilledIn())
                {
                    __SecurityToken = (ProxySecurityToken)_securityToken.GetValue(data);
                }

                // A proxy is obtained on each run, and its Url and Timeout are set before the
                // call.
                SD.Components.ServiceDeskDataServices.ServiceDeskDataServices __ServiceProxy = (SD.Components.ServiceDeskDataServices.ServiceDeskDataServices)(ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskDataServices.ServiceDeskDataServices), __SecurityToken));
                __ServiceProxy.Url = Url__value;
                __ServiceProxy.Timeout = Timeout__value;

                // The array returned by the service is kept as it is and typed as IpdbObject
                // array.
                IpdbObject[] __result = __ServiceProxy.GetPolicyChanges(Criteria__value);



                // Any non-null array, including an empty one, is written under the Result name.
                if (__result != null)
                {
                    data[Result] = __result;
                }
                else
                {
                    // With CanReturnNull true, a null response writes nothing, so the slot keeps
                    // its earlier value.
                    if (!CanReturnNull)
                    {
                        // Logged here, then logged again by the outer catch before it propagates.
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
                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        #endregion
    }
}
