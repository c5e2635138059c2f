/*
 * Calls a remote SearchIncidents operation with a search string and stores the returned
 * IncidentSearchResult array in the workflow data, under the variable name held in Result. Every
 * property setter re-runs validation. RunValidation adds a check on SearchFor whose outcome
 * depends on how that parameter is sent. WriteToStream and ReadFromStream persist the same fields
 * by key. GetAddedData tells the designer which output variable the component adds, and Run
 * resolves each property against the runtime data, configures a proxy, makes the call and writes
 * the result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Framework;
using LogicBase.Core.Security;

namespace SD.Components.ServiceCalls
{
    [BrarezaPublisher]
    [Serializable]
    [PropertyPageOrder(new string[] { "Configuration", "Advanced", "Settings" })]
    [PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
    [PropertyPageJoin("Advanced", new string[] { "Others" })]
    [PropertyPageJoin("Directory Service", new string[] { "Session" })]
    [PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" })]
    [PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
    [ServiceContext("ServiceDesk")]
    [ComponentCategory("ServiceDesk.Data.Incidents")]
    public class SearchIncidentsComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded
    {
        // Defaults to 10000. Run copies the resolved value straight onto the proxy's Timeout
        // before the call.
        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(Int32), (Int32)10000);
        // The default mode is SOAP_Body. Under it, an empty SearchFor only produces a warning that
        // lets the flow continue.
        private WebParamUsageType _usage_Input_SearchFor = WebParamUsageType.SOAP_Body;
        private VariableOrValueDataType _SearchFor = new VariableOrValueDataType(typeof(String));
        private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(String));
        private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(LogicBase.Components.Default.Security.ProxySecurityToken));
        private bool _canReturnNull = false;
        // This is the name of the output variable, not its value. GetAddedData declares the
        // variable under this name, and Run writes the search results to it.
        private String _Result = "SearchIncidentsComponentResult";

        // The localhost service URL is filled in only in design mode. At runtime, Url keeps
        // whatever ReadFromStream loaded.
        public SearchIncidentsComponent()
		{
            if (DesignMode.IsInDesignMode)
            {
                this.Url.DefaultValue = "http://localhost/SD.DataServices/ServiceDeskDataServices.asmx";
            }
		}

        [Category("Others")]
        [VariableOrValueNotEmptyRule()]
        [VariableType(typeof(Int32), false, false)]
        public VariableOrValueDataType Timeout
        {
            get { return _Timeout; }
            // Each setter calls IsValid(true), so the designer's list of problems is refreshed
            // after every edit.
            set { _Timeout = value; IsValid(true); }
        }

        [PropertyEditor(typeof(RadioButtonGroup))]
        [Category("input params")]
        [DisplayName("SearchFor")]
        public WebParamUsageType Usage_Input_SearchFor
        {
            get { return _usage_Input_SearchFor; }
            set { _usage_Input_SearchFor = value; this.IsValid(true); }
        }

        // Hidden in the property sheet when its usage is Ignore, because Run then sends null
        // regardless of what is entered here.
        [Category("inputs")]
        [VariableType(typeof(String), false, false)]
        [HideIfValueIs("Usage_Input_SearchFor", WebParamUsageType.Ignore)]
        public VariableOrValueDataType SearchFor
        {
			get{ return _SearchFor; }
			set{ _SearchFor = value; IsValid(true); }
        }

        [Category("relative url")]
        [VariableOrValueNotEmptyRule()]
        [VariableType(typeof(String), false, false)]
        public VariableOrValueDataType Url
        {
            get { return _Url; }
            set { _Url = value; IsValid(true); }
        }

        [Category("Security")]
        [VariableType(typeof(LogicBase.Components.Default.Security.ProxySecurityToken))]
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

        // The VariableTypeEditor lets the user pick or name a variable. The VariableType attribute
        // ties that variable to the IncidentSearchResult type.
        [Category("outputs")]
        [StringNotEmptyRule()]
        [VariableType(typeof(SD.Components.DB.IncidentSearchResult), true, true)]
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        public String Result
        {			
			get{ return _Result; }			
			set{ _Result = value; IsValid(true);}
        }

        // Only SearchFor is checked here; the other properties rely on their rule attributes. An
        // empty SearchFor is a hard error in Url mode, a CanContinue warning in SOAP_Body mode,
        // and produces no entry in any other mode.
        protected override LogicBase.Framework.InvalidReason[] RunValidation()
        {
            LogicBase.Framework.InvalidReasonsList ret = new LogicBase.Framework.InvalidReasonsList();
            
            if (!this._SearchFor.IsFilledIn())
            {
                if (this._usage_Input_SearchFor == LogicBase.Framework.WebParamUsageType.Url)
                {
                    ret.Add(new LogicBase.Framework.InvalidReason(this, "'SearchFor' must be filled in", "SearchFor"));
                }
                else if (this._usage_Input_SearchFor == LogicBase.Framework.WebParamUsageType.SOAP_Body)
                {
                    ret.Add(new LogicBase.Framework.InvalidReason(this, "'SearchFor' is empty", LogicBase.Framework.BreakLevel.CanContinue, "SearchFor"));
                }
            }
            
            return ret.GetInvalidReasons();
        }

        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            // The base state is written first, and ReadFromStream reads it back in the same order.
            // The keys below must match the ones ReadFromStream looks up.
            base.WriteToStream(stream);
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
            // _Url, _Timeout and _Result are read without a presence check. Every later key is
            // optional and keeps its field default when absent.
            _Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
            _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            // If a stream has no "_canReturnNull" key, the field keeps its default of false, so
            // null results will be rejected.
            if (stream.ContainsValue("_canReturnNull")) _canReturnNull = stream.GetBoolean("_canReturnNull");
            _Result = (String)stream.GetValue("_Result", typeof(String));
            
            if (stream.ContainsValue("_usage_Input_SearchFor"))
            {
                _usage_Input_SearchFor = (WebParamUsageType)stream.GetValue("_usage_Input_SearchFor", typeof(WebParamUsageType));
            }
            
            if (stream.ContainsValue("_SearchFor"))
            {
                _SearchFor = (VariableOrValueDataType)stream.GetValue("_SearchFor", typeof(VariableOrValueDataType));
            }
            
            if (stream.ContainsValue("_securityToken")) _securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
        }

        #region ISinglePathDataAdded Members

        // If Result is null or empty, this returns an empty array and no variable is declared.
        // Otherwise it returns one definition of type IncidentSearchResult, passing CanReturnNull
        // along.
        public LogicBase.Core.Data.DataDefinition[] GetAddedData()
        {
            List<LogicBase.Core.Data.DataDefinition> ret = new List<LogicBase.Core.Data.DataDefinition>();		
            if (this.Result != null && this.Result != "")
            {
                ret.Add(new LogicBase.Core.Data.DataDefinition(this.Result, typeof(SD.Components.DB.IncidentSearchResult), true, this.CanReturnNull));
            }
            return ret.ToArray();
        }

        #endregion

        public override void Run(LogicBase.Core.Data.IData data)
        {
            try
            {
                // SearchFor is resolved against the data before the usage mode is checked, so it
                // is evaluated even when the parameter is ignored.
                String resultingVarible_SearchFor = (String)SearchFor.GetValue(data);
                if (_usage_Input_SearchFor != WebParamUsageType.Ignore)
                {
                    if (IsDebugEnabled)
                    {
                        if (resultingVarible_SearchFor != null)
                        {
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "SearchFor", typeof(String), resultingVarible_SearchFor));
                        }
                        else
                        {
                            base.LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "SearchFor", typeof(String)));
                        }
                    }
                }
                else // ignored parameter
                {
                    // String is a reference type, so this check does not throw here. An ignored
                    // SearchFor is simply sent as null.
                    if (typeof(String).IsValueType) throw new Exception("ValueType webparam cannot be ignored");
                    resultingVarible_SearchFor = null;
                }

                String Url_str = (String)Url.GetValue(data);
                if (IsDebugEnabled)
                {
                    base.LogDebug(data, "Url = " + Url_str);
                }
                Int32 Timeout_int = (Int32)Timeout.GetValue(data);
                if (IsDebugEnabled)
                {
                    base.LogDebug(data, "Timeout = " + Timeout_int.ToString());
                }

                // The token stays null when SecurityToken is not filled in. It is handed to
                // ProxyFactory.GetProxy either way.
                LogicBase.Components.Default.Security.ProxySecurityToken resultingSecurityToken_SecurityToken = null;
                if (this._securityToken.IsFilledIn())
                {
                    resultingSecurityToken_SecurityToken = (LogicBase.Components.Default.Security.ProxySecurityToken)_securityToken.GetValue(data);
                }

                SD.Components.ServiceDeskDataServices.ServiceDeskDataServices proxy = (SD.Components.ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskDataServices.ServiceDeskDataServices), resultingSecurityToken_SecurityToken);
                // Url and Timeout are applied to the proxy after it is obtained and before
                // SearchIncidents is called, so each run uses the values resolved from that run's
                // data.
                proxy.Url = Url_str;
                proxy.Timeout = Timeout_int;
                SD.Components.DB.IncidentSearchResult[] __retval = proxy.SearchIncidents(resultingVarible_SearchFor);
                
                // For example, if the service returns an array of three results, it is stored as
                // data["SearchIncidentsComponentResult"] under the default name. If it returns
                // null and CanReturnNull is true, nothing is written, so the variable keeps any
                // earlier value or stays unset.
                if (__retval != null)
                {
                    data[Result] = __retval;
                }
                else
                {
                    if (!CanReturnNull)
                    {
                        // Raised only when the service returns null and CanReturnNull is false. It
                        // is logged here and then passes through the outer catch, which logs its
                        // message again.
                        Exception exc = new Exception("Null return is not allowed");
                        if (IsErrorEnabled)
                            this.LogError(data, exc);
                        throw exc;
                    }
                }
                
                if (IsDebugEnabled)
                {
                    this.LogDebug(data, "done!");
                }
            }
            catch (Exception exc)
            {
                if (IsErrorEnabled)
                {
                    // Any failure, including proxy and conversion errors, is logged with its
                    // message only. The bare throw then rethrows the same exception with its
                    // original stack trace.
                    this.LogError(data, "Exception at Run method with message :" + exc.Message);
                }
                throw;
            }
        }
    }
}
