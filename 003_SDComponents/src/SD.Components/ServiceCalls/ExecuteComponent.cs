/*
 * Configures and runs a workflow step that sends one migrated incident, plus connection settings
 * and close codes, to a web service's Execute operation through a proxy, then stores the reply in
 * a named workflow variable. Each service argument is a pair: a value-or-variable binding and a
 * usage mode (required, optional or forced null). RunValidation checks these pairs at design time,
 * and Run honours the modes when it resolves values from the process data. WriteToStream and
 * ReadFromStream persist every binding and mode under fixed key names, so the two methods must
 * change together. GetAddedData declares the output variable that Run later writes, and takes its
 * nullability from CanReturnNull.
 */
namespace SD.Components.ServiceCalls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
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
    using SD.Components.ServiceDeskMonitorMigratedIncidents;
    using System.Drawing.Design;
    using Brareza.ServiceDesk.Data;

    #region Component Description
    // These attributes file the component under its category. The PropertyPageOrder and
    // PropertyPageJoin attributes further down group the Category names used by the properties
    // into editor pages. For example, properties in "inputs" land on the Configuration page,
    // "input params" on Params Usage, and "Others" on Advanced.
    [Serializable]
    [LogicBase.Core.ComponentCategory("ServiceDesk.MigratedIncidents")]

    #endregion Component Description

     [PropertyPageOrder("Configuration", "Advanced", "Settings")]
	 [ServiceContext("ServiceDesk")]
	[PropertyPageJoin("Configuration", "relative url", "headers", "inputs", "outputs")]
    [PropertyPageJoin("Advanced", "Others")]
    [PropertyPageJoin("Directory Service", "Session")]
    [PropertyPageJoin("Security", "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security")]
    [PropertyPageJoin("Params Usage", "input params", "output params")]
    public class ExecuteComponent : AbstractSinglePathProcessComponent
    {
        /// <summary>
        /// Field initializers run before this body, so _Url already exists when its DefaultValue is
        /// set here. Nothing else is initialized in the constructor.
        /// </summary>
        public ExecuteComponent()
        {
            #region Default Values
            // Only the designer gets a prefilled endpoint. A component created outside design mode
            // keeps an empty Url until it is configured, and that empty Url is subject to the
            // VariableOrValueNotEmptyRule on the Url property.
            if (DesignMode.IsInDesignMode)
            {
                this.Url.DefaultValue = @"http://localhost/SD.MonitorMigratedIncidents/MyService.asmx";
            }
            #endregion Default Values
        }
        #region <<properties>>

        #region INPUT PARAMS

        /// <summary>
        /// The literal default is 10000, which is ten seconds given the millisecond unit stated in
        /// the summary below. Run unboxes the resolved value with a direct int cast, so a variable
        /// bound here must hold an int, not for example a long or a string.
        /// </summary>
        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);

        #region <<About - Timeout>>
        /// <summary>
        /// timeout in ms
        /// </summary>
        #endregion
        [VariableOrValueNotEmptyRule]
        [System.ComponentModel.Category("Others")]
        [VariableType(typeof(int))]
        public VariableOrValueDataType Timeout
        {
            get { return _Timeout; }
            set
            {
                _Timeout = value;
                // IsValid(true) follows the store so that validation sees the new value. Every
                // setter in this class repeats this pattern, and RunValidation below supplies the
                // rules.
                IsValid(true);
            }
        }

        /// Usage_Input_MigratedTicket Property
        #region <<About - Usage_Input_MigratedTicket>>
        /// <summary>
        /// migrated ticket
        /// </summary>
        #endregion
        [DisplayName("MigratedTicket")]
        [System.ComponentModel.Category("input params")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_MigratedTicket
        {
            get { return _usage_Input_MigratedTicket; }
            set
            {
                _usage_Input_MigratedTicket = value;
                IsValid(true);
            }
        }
        /// <summary>
        /// Usage modes start as OPTIONAL. An unfilled MigratedTicket therefore yields only a
        /// BreakLevel.Zero "is empty" reason in RunValidation, not the must-be-filled-in reason.
        /// </summary>
        private WebParamUsageType _usage_Input_MigratedTicket = WebParamUsageType.OPTIONAL;

        /// MigratedTicket Property
        #region <<About - MigratedTicket>>
        /// <summary>
        /// migrated ticket
        /// </summary>
        #endregion
        [VariableType(typeof(Brareza.ServiceDesk.Data.MigratedServiceDeskIncident))]
        [System.ComponentModel.Category("inputs")]
        [HideIfValueIs("Usage_Input_MigratedTicket", WebParamUsageType.REQUIRE_NULL)]
        public VariableOrValueDataType MigratedTicket
        {
            get { return _MigratedTicket; }
            set
            {
                _MigratedTicket = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// The binding is typed to the migrated incident class. Run casts the resolved value to
        /// that class before the call, so a non-null value of any other type fails with
        /// InvalidCastException, while null passes through.
        /// </summary>
        private VariableOrValueDataType _MigratedTicket = new VariableOrValueDataType(typeof(Brareza.ServiceDesk.Data.MigratedServiceDeskIncident));

        /// Usage_Input_NSAddress Property
        #region <<About - Usage_Input_NSAddress>>
        /// <summary>
        /// ns address
        /// </summary>
        #endregion
        [System.ComponentModel.Category("input params")]
        [DisplayName("NSAddress")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_NSAddress
        {
            get { return _usage_Input_NSAddress; }
            set
            {
                _usage_Input_NSAddress = value;
                IsValid(true);
            }
        }
        private WebParamUsageType _usage_Input_NSAddress = WebParamUsageType.OPTIONAL;

        /// NSAddress Property
        #region <<About - NSAddress>>
        /// <summary>
        /// ns address
        /// </summary>
        #endregion
        [VariableType(typeof(string))]
        [System.ComponentModel.Category("inputs")]
        [HideIfValueIs("Usage_Input_NSAddress", WebParamUsageType.REQUIRE_NULL)]
        public VariableOrValueDataType NSAddress
        {
            get { return _NSAddress; }
            set
            {
                _NSAddress = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// A null resolved value passes through the string cast in Run unchanged, so the service
        /// receives null for the address.
        /// </summary>
        private VariableOrValueDataType _NSAddress = new VariableOrValueDataType(typeof(string));

        /// Usage_Input_NSUseHTTPS Property
        #region <<About - Usage_Input_NSUseHTTPS>>
        /// <summary>
        /// use https
        /// </summary>
        #endregion
        [System.ComponentModel.Category("input params")]
        [DisplayName("NSUseHTTPS")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_NSUseHTTPS
        {
            get { return _usage_Input_NSUseHTTPS; }
            set
            {
                _usage_Input_NSUseHTTPS = value;
                IsValid(true);
            }
        }
        private WebParamUsageType _usage_Input_NSUseHTTPS = WebParamUsageType.OPTIONAL;

        /// NSUseHTTPS Property
        #region <<About - NSUseHTTPS>>
        /// <summary>
        /// use https
        /// </summary>
        #endregion
        [System.ComponentModel.Category("inputs")]
        [VariableType(typeof(bool))]
        [HideIfValueIs("Usage_Input_NSUseHTTPS", WebParamUsageType.REQUIRE_NULL)]
        public VariableOrValueDataType NSUseHTTPS
        {
            get { return _NSUseHTTPS; }
            set
            {
                _NSUseHTTPS = value;
                IsValid(true);
            }
        }

        private VariableOrValueDataType _NSUseHTTPS = new VariableOrValueDataType(typeof(bool));

        /// Usage_Input_NSUserName Property
        #region <<About - Usage_Input_NSUserName>>
        /// <summary>
        /// ns user name
        /// </summary>
        #endregion
        [System.ComponentModel.Category("input params")]
        [DisplayName("NSUserName")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_NSUserName
        {
            get { return _usage_Input_NSUserName; }
            set
            {
                _usage_Input_NSUserName = value;
                IsValid(true);
            }
        }
        private WebParamUsageType _usage_Input_NSUserName = WebParamUsageType.OPTIONAL;

        /// NSUserName Property
        #region <<About - NSUserName>>
        /// <summary>
        /// ns user name
        /// </summary>
        #endregion
        [HideIfValueIs("Usage_Input_NSUserName", WebParamUsageType.REQUIRE_NULL)]
        [System.ComponentModel.Category("inputs")]
        [VariableType(typeof(string))]
        public VariableOrValueDataType NSUserName
        {
            get { return _NSUserName; }
            set
            {
                _NSUserName = value;
                IsValid(true);
            }
        }

        private VariableOrValueDataType _NSUserName = new VariableOrValueDataType(typeof(string));

        /// Usage_Input_NSPassword Property
        #region <<About - Usage_Input_NSPassword>>
        /// <summary>
        /// ns password
        /// </summary>
        #endregion
        [System.ComponentModel.Category("input params")]
        [DisplayName("NSPassword")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_NSPassword
        {
            get { return _usage_Input_NSPassword; }
            set
            {
                _usage_Input_NSPassword = value;
                IsValid(true);
            }
        }
        private WebParamUsageType _usage_Input_NSPassword = WebParamUsageType.OPTIONAL;

        /// NSPassword Property
        #region <<About - NSPassword>>
        /// <summary>
        /// ns password
        /// </summary>
        #endregion
        [VariableType(typeof(string))]
        [System.ComponentModel.Category("inputs")]
        [HideIfValueIs("Usage_Input_NSPassword", WebParamUsageType.REQUIRE_NULL)]
        public VariableOrValueDataType NSPassword
        {
            get { return _NSPassword; }
            set
            {
                _NSPassword = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Run's debug output for this parameter reports only whether a value is set, never its
        /// content, unlike the other string inputs.
        /// </summary>
        private VariableOrValueDataType _NSPassword = new VariableOrValueDataType(typeof(string));

        /// Usage_Input_NSDomain Property
        #region <<About - Usage_Input_NSDomain>>
        /// <summary>
        /// ns domain
        /// </summary>
        #endregion
        [System.ComponentModel.Category("input params")]
        [DisplayName("NSDomain")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_NSDomain
        {
            get { return _usage_Input_NSDomain; }
            set
            {
                _usage_Input_NSDomain = value;
                IsValid(true);
            }
        }
        private WebParamUsageType _usage_Input_NSDomain = WebParamUsageType.OPTIONAL;

        /// NSDomain Property
        #region <<About - NSDomain>>
        /// <summary>
        /// ns domain
        /// </summary>
        #endregion
        [VariableType(typeof(string))]
        [System.ComponentModel.Category("inputs")]
        [HideIfValueIs("Usage_Input_NSDomain", WebParamUsageType.REQUIRE_NULL)]
        public VariableOrValueDataType NSDomain
        {
            get { return _NSDomain; }
            set
            {
                _NSDomain = value;
                IsValid(true);
            }
        }

        private VariableOrValueDataType _NSDomain = new VariableOrValueDataType(typeof(string));

        /// Usage_Input_CloseCodes Property
        #region <<About - Usage_Input_CloseCodes>>
        /// <summary>
        /// close codes
        /// </summary>
        #endregion
        [System.ComponentModel.Category("input params")]
        [DisplayName("CloseCodes")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_CloseCodes
        {
            get { return _usage_Input_CloseCodes; }
            set
            {
                _usage_Input_CloseCodes = value;
                IsValid(true);
            }
        }
        private WebParamUsageType _usage_Input_CloseCodes = WebParamUsageType.OPTIONAL;

        /// CloseCodes Property
        #region <<About - CloseCodes>>
        /// <summary>
        /// close codes
        /// </summary>
        #endregion
        [VariableType(typeof(string))]
        [System.ComponentModel.Category("inputs")]
        [HideIfValueIs("Usage_Input_CloseCodes", WebParamUsageType.REQUIRE_NULL)]
        public VariableOrValueDataType CloseCodes
        {
            get { return _CloseCodes; }
            set
            {
                _CloseCodes = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// This is the last of the seven service arguments. RunValidation, Run and both stream
        /// methods handle the pairs in the order they are declared, MigratedTicket first and
        /// CloseCodes last.
        /// </summary>
        private VariableOrValueDataType _CloseCodes = new VariableOrValueDataType(typeof(string));

        /// <summary>
        /// URl to a Web Service that implements MyService.Execute
        /// </summary>
        [VariableType(typeof(string))]
        [System.ComponentModel.Category("relative url")]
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

        /// <summary>
        /// Url has no usage mode, because VariableOrValueNotEmptyRule makes it mandatory. Run casts
        /// its value to string and assigns it to the proxy before the call.
        /// </summary>
        private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));

        /// <summary>
        /// Security token will be used to request credentials assigned to a specific proxy
        /// </summary>
        [VariableType(typeof(ProxySecurityToken))]
        [System.ComponentModel.Category("Security")]
        public VariableOrValueDataType SecurityToken
        {
            get
            {
                return _securityToken;
            }

            set
            {
                _securityToken = value;
                IsValid(true);
            }
        }
        /// <summary>
        /// This binding is optional. Run reads it only when it is filled in, and otherwise hands a
        /// null provider to ProxyFactory.GetProxy.
        /// </summary>
        private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));

        #endregion

        #region OUTPUT PARAMS

        /// <summary>
        /// The default is false, so a null reply from the service makes Run log and throw.
        /// GetAddedData also reports this flag as the nullability of the output variable.
        /// </summary>
        private bool _canReturnNull = false;

        /// setting to false will make the run fail if null is returned
        [PropertyIndex(0)]
        [System.ComponentModel.Category("outputs")]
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
        /// component result
        /// </summary>
        [System.ComponentModel.Category("outputs")]
        [VariableType(typeof(string), false, true)]
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        [StringNotEmptyRule]
        public string Result
        {
            get { return _Result; }
            set
            {
                _Result = value;
                IsValid(true);
            }
        }
        /// <summary>
        /// Result holds the name of the workflow variable that Run writes the reply into.
        /// StringNotEmptyRule marks an empty name invalid, and GetAddedData declares nothing when
        /// the name is empty.
        /// </summary>
        private string _Result = "ExecuteComponentResult";
        #endregion

        #endregion
        #region <<Methods>>
        #region Component Validation

        /// <summary>
        /// Builds the design-time reason list from each input's binding and usage mode, one block
        /// per input in declaration order. Only an unfilled binding is judged. REQUIRED adds a
        /// reason with no break level given, and OPTIONAL adds an "is empty" reason at
        /// BreakLevel.Zero. Url, Timeout, Result and SecurityToken are not checked here; the first
        /// three carry attribute rules instead.
        /// </summary>
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList invalidReasons = new InvalidReasonsList();

            // Example: an empty MigratedTicket with mode REQUIRED gives "'MigratedTicket' must be
            // filled in". The same empty binding under OPTIONAL gives "'MigratedTicket' is empty"
            // at BreakLevel.Zero.
            if (!_MigratedTicket.IsFilledIn())
            {
                // Only REQUIRED and OPTIONAL are tested, so an unfilled binding under REQUIRE_NULL
                // adds no reason. A filled binding adds none under any mode.
                if (_usage_Input_MigratedTicket == WebParamUsageType.REQUIRED)
                {
                    invalidReasons.Add(new InvalidReason(this, "'MigratedTicket' must be filled in", "MigratedTicket"));
                }
                else if (_usage_Input_MigratedTicket == WebParamUsageType.OPTIONAL)
                {
                    invalidReasons.Add(new InvalidReason(this, "'MigratedTicket' is empty", BreakLevel.Zero, "MigratedTicket"));
                }
            }
            if (!_NSAddress.IsFilledIn())
            {
                if (_usage_Input_NSAddress == WebParamUsageType.REQUIRED)
                {
                    invalidReasons.Add(new InvalidReason(this, "'NSAddress' must be filled in", "NSAddress"));
                }
                else if (_usage_Input_NSAddress == WebParamUsageType.OPTIONAL)
                {
                    invalidReasons.Add(new InvalidReason(this, "'NSAddress' is empty", BreakLevel.Zero, "NSAddress"));
                }
            }
            if (!_NSUseHTTPS.IsFilledIn())
            {
                if (_usage_Input_NSUseHTTPS == WebParamUsageType.REQUIRED)
                {
                    invalidReasons.Add(new InvalidReason(this, "'NSUseHTTPS' must be filled in", "NSUseHTTPS"));
                }
                else if (_usage_Input_NSUseHTTPS == WebParamUsageType.OPTIONAL)
                {
                    invalidReasons.Add(new InvalidReason(this, "'NSUseHTTPS' is empty", BreakLevel.Zero, "NSUseHTTPS"));
                }
            }
            if (!_NSUserName.IsFilledIn())
            {
                if (_usage_Input_NSUserName == WebParamUsageType.REQUIRED)
                {
                    invalidReasons.Add(new InvalidReason(this, "'NSUserName' must be filled in", "NSUserName"));
                }
                else if (_usage_Input_NSUserName == WebParamUsageType.OPTIONAL)
                {
                    invalidReasons.Add(new InvalidReason(this, "'NSUserName' is empty", BreakLevel.Zero, "NSUserName"));
                }
            }
            if (!_NSPassword.IsFilledIn())
            {
                if (_usage_Input_NSPassword == WebParamUsageType.REQUIRED)
                {
                    invalidReasons.Add(new InvalidReason(this, "'NSPassword' must be filled in", "NSPassword"));
                }
                else if (_usage_Input_NSPassword == WebParamUsageType.OPTIONAL)
                {
                    invalidReasons.Add(new InvalidReason(this, "'NSPassword' is empty", BreakLevel.Zero, "NSPassword"));
                }
            }
            if (!_NSDomain.IsFilledIn())
            {
                if (_usage_Input_NSDomain == WebParamUsageType.REQUIRED)
                {
                    invalidReasons.Add(new InvalidReason(this, "'NSDomain' must be filled in", "NSDomain"));
                }
                else if (_usage_Input_NSDomain == WebParamUsageType.OPTIONAL)
                {
                    invalidReasons.Add(new InvalidReason(this, "'NSDomain' is empty", BreakLevel.Zero, "NSDomain"));
                }
            }
            if (!_CloseCodes.IsFilledIn())
            {
                if (_usage_Input_CloseCodes == WebParamUsageType.REQUIRED)
                {
                    invalidReasons.Add(new InvalidReason(this, "'CloseCodes' must be filled in", "CloseCodes"));
                }
                else if (_usage_Input_CloseCodes == WebParamUsageType.OPTIONAL)
                {
                    invalidReasons.Add(new InvalidReason(this, "'CloseCodes' is empty", BreakLevel.Zero, "CloseCodes"));
                }
            }

            // Returns the collected reasons. When every binding is filled in, or every unfilled
            // one is set to REQUIRE_NULL, this method has added nothing to the list.
            return invalidReasons.GetInvalidReasons();
        }

        #endregion

        #region IStorable Implementation
        /// <summary>
        ///				Allows The Component to Persist itself
        ///				If it has custom members or the framework can't persist it you will have to
        ///				Implement this method
        /// </summary>
        /// <param name="stream">The write stream (storage)</param>
        public override void WriteToStream(ObjectWriteStream stream)
        {
            // The base state is written first, then this component's fields under keys equal to
            // the field names. ReadFromStream looks up the same strings, so both methods must keep
            // identical keys.
            base.WriteToStream(stream);

            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("_canReturnNull", _canReturnNull);
            stream.AddValue("_Result", _Result);

            // Each input's usage mode and binding are written as a pair on one line, seven lines
            // in all.
            stream.AddValue("_usage_Input_MigratedTicket", _usage_Input_MigratedTicket); stream.AddValue("_MigratedTicket", _MigratedTicket);
            stream.AddValue("_usage_Input_NSAddress", _usage_Input_NSAddress); stream.AddValue("_NSAddress", _NSAddress);
            stream.AddValue("_usage_Input_NSUseHTTPS", _usage_Input_NSUseHTTPS); stream.AddValue("_NSUseHTTPS", _NSUseHTTPS);
            stream.AddValue("_usage_Input_NSUserName", _usage_Input_NSUserName); stream.AddValue("_NSUserName", _NSUserName);
            stream.AddValue("_usage_Input_NSPassword", _usage_Input_NSPassword); stream.AddValue("_NSPassword", _NSPassword);
            stream.AddValue("_usage_Input_NSDomain", _usage_Input_NSDomain); stream.AddValue("_NSDomain", _NSDomain);
            stream.AddValue("_usage_Input_CloseCodes", _usage_Input_CloseCodes); stream.AddValue("_CloseCodes", _CloseCodes);
            // The token is written last, and ReadFromStream reads it back only if the key exists.
            stream.AddValue("_securityToken", _securityToken);
        }
        /// <summary>
        ///				Allows the Component To LoadItself from A persisted location
        ///				If it has custom members or the framework can't perist it you will have to
        ///				Implement this method
        /// </summary>
        /// <param name="stream">The read stream (storage)</param>
        public override void ReadFromStream(ObjectReadStream stream)
        {
            // Base state is restored first, mirroring the order in WriteToStream.
            base.ReadFromStream(stream);

            // Url, Timeout and Result are read without a ContainsValue check. CanReturnNull, every
            // usage mode, every input binding and the security token are read only when their key
            // is present. A stream missing one of those keys leaves that field at its initializer
            // default, such as OPTIONAL or an empty typed binding.
            _Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
            _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            // CanReturnNull is read with GetBoolean rather than GetValue plus a cast. If the key
            // is absent, the flag stays false.
            if (stream.ContainsValue("_canReturnNull")) _canReturnNull = stream.GetBoolean("_canReturnNull");
            // Result is read unconditionally and cast to string, replacing the
            // "ExecuteComponentResult" default with the stored name.
            _Result = (string)stream.GetValue("_Result", typeof(string));

            // Each usage mode and its binding are restored by separate guarded reads. A stream
            // that holds a binding but not its mode therefore keeps that input at OPTIONAL.
            if (stream.ContainsValue("_usage_Input_MigratedTicket"))
            {
                _usage_Input_MigratedTicket = (WebParamUsageType)stream.GetValue("_usage_Input_MigratedTicket", typeof(WebParamUsageType));
            }

            if (stream.ContainsValue("_MigratedTicket"))
            {
                _MigratedTicket = (VariableOrValueDataType)stream.GetValue("_MigratedTicket", typeof(VariableOrValueDataType));
            }
            if (stream.ContainsValue("_usage_Input_NSAddress"))
            {
                _usage_Input_NSAddress = (WebParamUsageType)stream.GetValue("_usage_Input_NSAddress", typeof(WebParamUsageType));
            }

            if (stream.ContainsValue("_NSAddress"))
            {
                _NSAddress = (VariableOrValueDataType)stream.GetValue("_NSAddress", typeof(VariableOrValueDataType));
            }
            if (stream.ContainsValue("_usage_Input_NSUseHTTPS"))
            {
                _usage_Input_NSUseHTTPS = (WebParamUsageType)stream.GetValue("_usage_Input_NSUseHTTPS", typeof(WebParamUsageType));
            }

            if (stream.ContainsValue("_NSUseHTTPS"))
            {
                _NSUseHTTPS = (VariableOrValueDataType)stream.GetValue("_NSUseHTTPS", typeof(VariableOrValueDataType));
            }
            if (stream.ContainsValue("_usage_Input_NSUserName"))
            {
                _usage_Input_NSUserName = (WebParamUsageType)stream.GetValue("_usage_Input_NSUserName", typeof(WebParamUsageType));
            }

            if (stream.ContainsValue("_NSUserName"))
            {
                _NSUserName = (VariableOrValueDataType)stream.GetValue("_NSUserName", typeof(VariableOrValueDataType));
            }
            if (stream.ContainsValue("_usage_Input_NSPassword"))
            {
                _usage_Input_NSPassword = (WebParamUsageType)stream.GetValue("_usage_Input_NSPassword", typeof(WebParamUsageType));
            }

            if (stream.ContainsValue("_NSPassword"))
            {
                _NSPassword = (VariableOrValueDataType)stream.GetValue("_NSPassword", typeof(VariableOrValueDataType));
            }
            if (stream.ContainsValue("_usage_Input_NSDomain"))
            {
                _usage_Input_NSDomain = (WebParamUsageType)stream.GetValue("_usage_Input_NSDomain", typeof(WebParamUsageType));
            }

            if (stream.ContainsValue("_NSDomain"))
            {
                _NSDomain = (VariableOrValueDataType)stream.GetValue("_NSDomain", typeof(VariableOrValueDataType));
            }
            if (stream.ContainsValue("_usage_Input_CloseCodes"))
            {
                _usage_Input_CloseCodes = (WebParamUsageType)stream.GetValue("_usage_Input_CloseCodes", typeof(WebParamUsageType));
            }

            if (stream.ContainsValue("_CloseCodes"))
            {
                _CloseCodes = (VariableOrValueDataType)stream.GetValue("_CloseCodes", typeof(VariableOrValueDataType));
            }

            if (stream.ContainsValue("_securityToken")) _securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
        }
        #endregion IStorable Implementation

        #region ISinglePathDataAdded

        /// <summary>
        /// Declares the single variable that Run adds to the process data, so later steps can bind
        /// to it. Example: with Result "ExecuteComponentResult" and CanReturnNull false, it returns
        /// one string definition named ExecuteComponentResult with false as the nullability
        /// argument. With Result null or "", it returns an empty array.
        /// </summary>
        public DataDefinition[] GetAddedData()
        {
            List<DataDefinition> datatypes = new List<DataDefinition>();
            if (Result != null && Result != "")
            {
                datatypes.Add(new DataDefinition(Result, typeof(string), false, CanReturnNull));
            }
            return datatypes.ToArray();
        }

        #endregion ISinglePathDataAdded

        #region Component.Run
        /// <summary>
        /// Component.Run is called each time the componet is Ran.
        /// </summary>
        /// <param name="data">The Data thats passed to the WorkItemInstance (via SinglePath Or process)</param>
        public override void Run(IData data)
        {
            // Run resolves every input against the process data and substitutes null for any input
            // whose mode is REQUIRE_NULL. It then resolves Url, Timeout and the optional security
            // token, builds the proxy and makes one Execute call. Any exception, including the
            // ones thrown in this block, is logged by message in the catch block and rethrown.
            try
            {
                object MigratedTicket_value;
            #pragma warning disable 0219
            Brareza.ServiceDesk.Data.MigratedServiceDeskIncident value__MigratedTicket = null;
            #pragma warning restore 0219
                        object NSAddress_value;
            #pragma warning disable 0219
            string value__NSAddress = null;
            #pragma warning restore 0219
                        object NSUseHTTPS_value;
            #pragma warning disable 0219
            bool value__NSUseHTTPS = false;
            #pragma warning restore 0219
                        object NSUserName_value;
            #pragma warning disable 0219
            string value__NSUserName = null;
            #pragma warning restore 0219
                        object NSPassword_value;
            #pragma warning disable 0219
            string value__NSPassword = null;
            #pragma warning restore 0219
                        object NSDomain_value;
            #pragma warning disable 0219
            string value__NSDomain = null;
            #pragma warning restore 0219
                        object CloseCodes_value;
            #pragma warning disable 0219
            string value__CloseCodes = null;
            #pragma warning restore 0219
            



                // The binding is resolved before the mode is checked. With REQUIRE_NULL, the value
                // is still read from data and then replaced.
                MigratedTicket_value = MigratedTicket.GetValue(data);
                // Under REQUIRED or OPTIONAL, the resolved value is used as it is, even when null.
                // These two modes only change design-time validation, not this run.
                if (_usage_Input_MigratedTicket != WebParamUsageType.REQUIRE_NULL)
                {
                    if (IsDebugEnabled)
                    {
                        if (MigratedTicket_value != null)
                        {
                            // Non-null values are logged in their text form through String.Format,
                            // which calls ToString on the incident object.
                            LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "MigratedTicket", typeof(Brareza.ServiceDesk.Data.MigratedServiceDeskIncident), MigratedTicket_value));
                        }
                        else
                        {
                            LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "MigratedTicket", typeof(Brareza.ServiceDesk.Data.MigratedServiceDeskIncident)));
                        }
                    }
                }
                else
                {
                    // The incident type is a reference type, since its typed local is initialized
                    // to null. This guard is therefore false, and null is passed in place of the
                    // bound value.
                    if (typeof(Brareza.ServiceDesk.Data.MigratedServiceDeskIncident).IsValueType)
                        throw new Exception("ValueType webparam cannot be ignored");
                    MigratedTicket_value = value__MigratedTicket;
                }
                // The remaining inputs repeat the same steps: resolve, log at debug level, or
                // substitute the typed default under REQUIRE_NULL.
                NSAddress_value = NSAddress.GetValue(data);
                if (_usage_Input_NSAddress != WebParamUsageType.REQUIRE_NULL)
                {
                    if (IsDebugEnabled)
                    {
                        if (NSAddress_value != null)
                        {
                            LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "NSAddress", typeof(string), NSAddress_value));
                        }
                        else
                        {
                            LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "NSAddress", typeof(string)));
                        }
                    }
                }
                else
                {
                    if (typeof(string).IsValueType)
                        throw new Exception("ValueType webparam cannot be ignored");
                    NSAddress_value = value__NSAddress;
                }
                // Unlike the string inputs, this debug log has no separate null branch. A null
                // value is formatted as an empty string in the message.
                NSUseHTTPS_value = NSUseHTTPS.GetValue(data);
                if (_usage_Input_NSUseHTTPS != WebParamUsageType.REQUIRE_NULL)
                {
                    if (IsDebugEnabled)
                    {
                        LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "NSUseHTTPS", typeof(bool), NSUseHTTPS_value));
                    }
                }
                else
                {
                    // typeof(bool).IsValueType is always true, so this branch always throws.
                    // Selecting REQUIRE_NULL for NSUseHTTPS makes every run fail here, before the
                    // service call, and value__NSUseHTTPS is not read.
                    if (typeof(bool).IsValueType)
                        throw new Exception("ValueType webparam cannot be ignored");
                    NSUseHTTPS_value = value__NSUseHTTPS;
                }
                NSUserName_value = NSUserName.GetValue(data);
                if (_usage_Input_NSUserName != WebParamUsageType.REQUIRE_NULL)
                {
                    if (IsDebugEnabled)
                    {
                        if (NSUserName_value != null)
                        {
                            LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "NSUserName", typeof(string), NSUserName_value));
                        }
                        else
                        {
                            LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "NSUserName", typeof(string)));
                        }
                    }
                }
                else
                {
                    if (typeof(string).IsValueType)
                        throw new Exception("ValueType webparam cannot be ignored");
                    NSUserName_value = value__NSUserName;
                }
                NSPassword_value = NSPassword.GetValue(data);
                if (_usage_Input_NSPassword != WebParamUsageType.REQUIRE_NULL)
                {
                    if (IsDebugEnabled)
                    {
                        if (NSPassword_value != null)
                        {
                            // The password value itself is not written to the log, only whether it
                            // is set.
                            LogDebug(data, String.Format("Param {0} of type = {1} and value is set", "NSPassword", typeof(string)));
                        }
                        else
                        {
                            LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "NSPassword", typeof(string)));
                        }
                    }
                }
                else
                {
                    if (typeof(string).IsValueType)
                        throw new Exception("ValueType webparam cannot be ignored");
                    NSPassword_value = value__NSPassword;
                }
                NSDomain_value = NSDomain.GetValue(data);
                if (_usage_Input_NSDomain != WebParamUsageType.REQUIRE_NULL)
                {
                    if (IsDebugEnabled)
                    {
                        if (NSDomain_value != null)
                        {
                            LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "NSDomain", typeof(string), NSDomain_value));
                        }
                        else
                        {
                            LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "NSDomain", typeof(string)));
                        }
                    }
                }
                else
                {
                    if (typeof(string).IsValueType)
                        throw new Exception("ValueType webparam cannot be ignored");
                    NSDomain_value = value__NSDomain;
                }
                CloseCodes_value = CloseCodes.GetValue(data);
                if (_usage_Input_CloseCodes != WebParamUsageType.REQUIRE_NULL)
                {
                    if (IsDebugEnabled)
                    {
                        if (CloseCodes_value != null)
                        {
                            LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "CloseCodes", typeof(string), CloseCodes_value));
                        }
                        else
                        {
                            LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "CloseCodes", typeof(string)));
                        }
                    }
                }
                else
                {
                    if (typeof(string).IsValueType)
                        throw new Exception("ValueType webparam cannot be ignored");
                    CloseCodes_value = value__CloseCodes;
                }



                // Url and Timeout have no usage mode; they are always resolved and cast directly.
                // A null Url becomes a null string. A null Timeout makes the int unboxing throw
                // NullReferenceException, and a non-int value throws InvalidCastException.
                string urlValue = (string)Url.GetValue(data);
                if (IsDebugEnabled)
                {
                    LogDebug(data, "Url = " + urlValue);
                }
                int timeout = (int)Timeout.GetValue(data);
                if (IsDebugEnabled)
                {
                    LogDebug(data, "Timeout = " + timeout.ToString());
                }

                // The token stays null unless the SecurityToken binding is filled in. In that case
                // the interface cast in the GetProxy call passes null through unchanged.
                ProxySecurityToken token = null;
                if (_securityToken.IsFilledIn())
                {
                    token = (ProxySecurityToken)_securityToken.GetValue(data);
                }

                // A proxy is obtained from ProxyFactory on every run. Url and Timeout are set on
                // it before Execute, so each call uses the values resolved above.
                SD.Components.ServiceDeskMonitorMigratedIncidents.MyService serviceClient = (SD.Components.ServiceDeskMonitorMigratedIncidents.MyService)ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskMonitorMigratedIncidents.MyService), (IProxySecurityProvider)token);
                serviceClient.Url = urlValue;
                serviceClient.Timeout = timeout;
                // All seven arguments are cast from object. The reference-type casts let null
                // through, while the (bool) unboxing throws NullReferenceException if NSUseHTTPS
                // resolved to null.
                var Result_value = serviceClient.Execute((Brareza.ServiceDesk.Data.MigratedServiceDeskIncident)MigratedTicket_value, (string)NSAddress_value, (bool)NSUseHTTPS_value, (string)NSUserName_value, (string)NSPassword_value, (string)NSDomain_value, (string)CloseCodes_value);
                // Only a non-null reply is stored. Example: with CanReturnNull true and a null
                // reply, data[Result] is not assigned, so the variable keeps whatever it held
                // before this step, if anything.
                if (Result_value != null)
                {
                    // The reply is stored under the name held in Result, the same name
                    // GetAddedData declared.
                    data[Result] = Result_value;
                }
                else
                {
                        // With CanReturnNull false, the run fails here, after the call has already
                        // reached the service and returned.
                        if (!CanReturnNull)
                        {
                        // This exception is logged here, and the catch block below logs its
                        // message again before rethrowing.
                        Exception exception = new Exception("Null return is not allowed");
                        if (IsErrorEnabled) LogError(data, exception);
                            throw exception;
                        }
                }

                if (IsDebugEnabled)
                {
                    LogDebug(data, "done!");
                }
            }
            catch (Exception ex)
            {
                // The catch block logs only ex.Message. Callers still get the original stack
                // trace, because the bare throw rethrows the same exception object.
                if (IsErrorEnabled)
                {
                    LogError(data, "Exception at Run method with message :" + ex.Message);
                }
                throw;
            }
        }
        #endregion Component.Run

        #endregion <<Methods>>
    }
}
