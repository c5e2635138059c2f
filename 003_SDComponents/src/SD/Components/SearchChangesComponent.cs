/*
 * Calls the ServiceDesk data web service's SearchChanges operation with one search string and
 * stores the returned ChangeRequestSearchResult array in a process variable. At run time it
 * resolves the search text, service URL, timeout and optional security token from the process
 * data. It then gets a proxy from ProxyFactory and assigns the result to the variable named by
 * Result. RunValidation checks the designer settings, and WriteToStream and ReadFromStream persist
 * them. GetAddedData announces the output variable to later components using the same Result name
 * and CanReturnNull flag that Run honours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LogicBase.Core;
using LogicBase.Core.PropertySheets;
using LogicBase.Framework;
using LogicBase.Core.Data;
using LogicBase.Core.Utilities;
using LogicBase.Core.Security;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.Data.DataTypes;
using System.ComponentModel;
using LogicBase.Components.Default.Security;
using LogicBase.Core.Licensing.New.Attributes;

namespace SD.Components.DB
{
    /// <summary>
    /// The PropertyPageJoin attributes group the categories used on the properties below, such as
    /// inputs, outputs, relative url and Others, onto named property pages, and PropertyPageOrder
    /// sets the order of those pages.
    /// </summary>
    [Serializable]
    [ServiceContext("ServiceDesk")]
    [PropertyPageJoin("Advanced", new string[] { "Others" })]
    [PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" })]
    [PropertyPageOrder(new string[] { "Configuration", "Advanced", "Settings" })]
    [LogicBase.Core.ComponentCategory("ServiceDesk.Data.Changes")]
    [PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
    [BrarezaPublisher]
    [PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
    [PropertyPageJoin("Directory Service", new string[] { "Session" })]
    public class SearchChangesComponent : LogicBase.Core.AbstractSinglePathProcessComponent, ISinglePathDataAdded
    {
        // Resolves to an int with a default of 10000; Run passes the resolved number unchanged to
        // the proxy's Timeout property.
        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);

        // UseNull makes Run discard the configured SearchFor and send null. UseWithValue and
        // UseWithDefault behave the same in Run and differ only in how strictly RunValidation
        // treats an empty SearchFor.
        private WebParamUsageType _usage_Input_SearchFor = WebParamUsageType.UseWithDefault;
        private VariableOrValueDataType _SearchFor = new VariableOrValueDataType(typeof(string));

        private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));
        private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));

        private bool _canReturnNull = false;
        // Name of the process variable that receives the results; a null or empty name makes
        // GetAddedData declare no output.
        private String _Result = "SearchChangesComponentResult";

        public SearchChangesComponent()
            : base()
        {
            // The default service URL is set only in design mode, so an instance created outside
            // the designer starts with an empty Url until ReadFromStream replaces the field.
            if (DesignMode.IsInDesignMode)
            {
                Url.DefaultValue = "http://sdserver.example/SD.DataServices/ServiceDeskDataServices.asmx";
            }
        }

        [VariableType(typeof(int), false, false)]
        [Category("Others")]
        [VariableOrValueNotEmptyRule()]
        public VariableOrValueDataType Timeout
        {
            get { return _Timeout; }
            set { _Timeout = value; IsValid(true); }
        }

        [Category("input params")]
        [DisplayName("SearchFor")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_SearchFor
        {
            get { return _usage_Input_SearchFor; }
            set { _usage_Input_SearchFor = value; IsValid(true); }
        }
        // Hidden in the editor when the usage is UseNull, because Run then ignores this value.
        [HideIfValueIs("Usage_Input_SearchFor", WebParamUsageType.UseNull)]
        [VariableType(typeof(string), false, false)]
        [Category("inputs")]
        public VariableOrValueDataType SearchFor
        {
            get { return _SearchFor; }
            set { _SearchFor = value; IsValid(true); }
        }

        [VariableOrValueNotEmptyRule()]
        [Category("relative url")]
        [VariableType(typeof(string), false, false)]
        public VariableOrValueDataType Url
        {
            get { return _Url; }
            set { _Url = value; IsValid(true); }
        }

        [VariableType(typeof(ProxySecurityToken))]
        [Category("Security")]
        public VariableOrValueDataType SecurityToken
        {
            get { return _securityToken; }
            set { _securityToken = value; IsValid(true); }
        }

        [Category("outputs")]
        [PropertyIndex(0)]
        public bool CanReturnNull
        {
            get { return _canReturnNull; }
            set { _canReturnNull = value; IsValid(true); }
        }

        [StringNotEmptyRule()]
        [VariableType(typeof(ChangeRequestSearchResult), true, true)]
        [Category("outputs")]
        [Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public String Result
        {
            get { return _Result; }
            set { _Result = value; IsValid(true); }
        }

        // Only SearchFor is checked. When it is not filled in, UseWithValue yields an error,
        // UseWithDefault only a regular warning, and UseNull nothing. Example: an empty SearchFor
        // with the initial UseWithDefault produces one warning.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList ret = new InvalidReasonsList();
            if (!_SearchFor.IsFilledIn())
            {
                if (_usage_Input_SearchFor == WebParamUsageType.UseWithValue)
                    ret.Add(new InvalidReason(this, "'SearchFor' must be filled in", "SearchFor"));
                else if (_usage_Input_SearchFor == WebParamUsageType.UseWithDefault)
                    ret.Add(new InvalidReason(this, "'SearchFor' is empty", BreakLevel.RegularWarning, "SearchFor"));
            }
            return ret.GetInvalidReasons();
        }

        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            // The keys written here are the names ReadFromStream looks up; renaming one on either
            // side stops stored components from loading that value.
            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("_canReturnNull", _canReturnNull);
            stream.AddValue("_Result", _Result);
            
            stream.AddValue("_usage_Input_SearchFor", _usage_Input_SearchFor);
            stream.AddValue("_SearchFor", _SearchFor);
            stream.AddValue("_securityToken", _securityToken);
        }

        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            _Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
            _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            // _canReturnNull, the usage setting, SearchFor and the security token are read only
            // when their keys are present, so a stream without them keeps the field initializer
            // values such as UseWithDefault. _Url, _Timeout and _Result are read unconditionally.
            if (stream.ContainsValue("_canReturnNull"))
                _canReturnNull = stream.GetBoolean("_canReturnNull");
            _Result = (String)stream.GetValue("_Result", typeof(String));

            if (stream.ContainsValue("_usage_Input_SearchFor"))
            {
                _usage_Input_SearchFor = (WebParamUsageType)stream.GetValue("_usage_Input_SearchFor", typeof(WebParamUsageType));
            }
            if (stream.ContainsValue("_SearchFor"))
            {
                _SearchFor = (VariableOrValueDataType)stream.GetValue("_SearchFor", typeof(VariableOrValueDataType));
            }
            if (stream.ContainsValue("_securityToken"))
                _securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
        }

        public DataDefinition[] GetAddedData()
        {
            List<DataDefinition> ret = new List<DataDefinition>();
            // Declares the output only when Result names a variable; its nullability follows
            // CanReturnNull, matching what Run may leave behind.
            if (Result != null && Result != "")
                ret.Add(new DataDefinition(Result, typeof(ChangeRequestSearchResult), true, CanReturnNull));
            return ret.ToArray();
        }

        public override void Run(IData data)
        {
            try
            {
                // SearchFor is evaluated even when its usage is UseNull; in that case the value is
                // replaced by null below.
                string searchFor = (string)SearchFor.GetValue(data);

                if (_usage_Input_SearchFor != WebParamUsageType.UseNull)
                {
                    if (IsDebugEnabled)
                    {
                        if (searchFor != null)
                        {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "SearchFor", typeof(string), searchFor));
                        }
                        else
                        {
                            LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "SearchFor", typeof(string)));
                        }
                    }
                }
                else
                {
                    // For string IsValueType is false, so this branch does not throw and the
                    // service is called with a null search term.
                    if (typeof(string).IsValueType)
                        throw new Exception("ValueType webparam cannot be ignored");
                    searchFor = default(string);
                }

                string url = (string)Url.GetValue(data);
                if (IsDebugEnabled)
                {
                    LogDebug(data, "Url = " + url);
                }


                int timeout_seconds = (int)(Timeout.GetValue(data));
                if (IsDebugEnabled)
                {
                    LogDebug(data, "Timeout = " + timeout_seconds.ToString());
                }

                // The token is optional; when it is not filled in, null is passed to
                // ProxyFactory.GetProxy.
                ProxySecurityToken secToken = null;
                if (_securityToken.IsFilledIn())
                {
                    secToken = (ProxySecurityToken)_securityToken.GetValue(data);
                }

                SD.Components.ServiceDeskDataServices.ServiceDeskDataServices _webService = (SD.Components.ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskDataServices.ServiceDeskDataServices), secToken);

                // URL and timeout are assigned on the proxy right before the call, replacing
                // whatever values it was created with.
                _webService.Url = url;
                _webService.Timeout = timeout_seconds;
                ChangeRequestSearchResult[] resultSet = _webService.SearchChanges(searchFor);

                // A null array is never stored. With CanReturnNull true the run completes and the
                // Result variable is left unchanged; otherwise an exception is logged and thrown.
                if (resultSet != null)
                {
                    data[Result] = resultSet;
                }
                else if (!CanReturnNull)
                {
                    Exception ex = new Exception("Null return is not allowed");
                    if (IsErrorEnabled)
                        LogError(data, ex);

                    throw ex;
                }

                if (IsDebugEnabled)
                {
                    LogDebug(data, "done!");
                }
            }
            catch (Exception ex)
            {
                if (IsErrorEnabled)
                {
                    LogError(data, "Exception at Run method with message :" + ex.Message);
                }
                // A bare throw rethrows the same exception with its stack trace. The null-return
                // exception above is therefore logged twice when error logging is on.
                throw;
            }

        }
    }
}
