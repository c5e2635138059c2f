/*
 * Wraps a call to a routing web service's DetermineEscalation operation as a workflow component:
 * it takes an incident and stores the returned array of assignment targets in a named workflow
 * variable. The designer edits the properties, and each setter re-runs validation through
 * IsValid(true). WriteToStream and ReadFromStream persist the same seven fields under matching
 * keys. GetAddedData announces the output variable to the workflow. Run resolves each input
 * against the live data, configures a proxy with URL, timeout and optional security token, calls
 * the service and writes the reply back under the Result name.
 */
using System;
using LogicBase.Framework;
using LogicBase.Core;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections.Generic;
using System.Linq;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities;
using LogicBase.Core.Utilities.DynamicType;
using LogicBase.Core.Licensing.New.Attributes;
using SD.DataTypesCore.Data.Common;

namespace SD.Components.ServiceCalls
{
	/// <summary>
	/// These attributes gather the property categories used below into designer pages; for example
	/// the "relative url", "inputs" and "outputs" categories all land on the Configuration page,
	/// and "Others" holding Timeout lands on Advanced.
	/// </summary>
	[ComponentCategory("Servicedesk.Data.Incidents")]
	[PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
	[PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" })]
	[PropertyPageJoin("Advanced", new string[] { "Others" })]
	[PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
	[PropertyPageJoin("Directory Service", new string[] { "Session" })]
        [PropertyPageOrder(new string[] { "Configuration", "Advanced", "Settings" })]
    [BrarezaPublisher()]
    [System.Serializable()]
    [ServiceContext("ServiceDesk")]
	public class DetermineEscalationComponent : AbstractSinglePathProcessComponent, IOrchestrationComponent, ISinglePathDataAdded
    {
		#region ctor
		// The default service address is assigned only in design mode, so a newly placed component
		// starts with an endpoint; outside design mode this constructor sets no default, and Url
		// keeps whatever it is given or read from a stream.
		public DetermineEscalationComponent(): base()
		{
			if (LogicBase.Core.DesignMode.IsInDesignMode)
			{
				Url.DefaultValue = "http://203.0.113.191/SD.RoutingRules/Routing.asmx";
			}
		}
		#endregion

		#region Parameters
		// Holds the call timeout, which Run resolves and copies onto the proxy's Timeout; it
		// starts at the value 10000 and must not be left empty.
		private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(Int32), Int32.Parse("10000"));
		[VariableType(typeof(Int32), false, false)]
		[VariableOrValueNotEmptyRule()]
		[Category("Others")]
		public VariableOrValueDataType Timeout
 		{
			get { return _Timeout; }
			set { _Timeout = value; IsValid(true); }
		}

		// Sets how Incident is treated. Under Parameter or Ignore, Run sends the resolved value
		// and RunValidation reports it when unfilled. Under Disable, the Incident property is
		// hidden in the editor and Run sends null instead.
		private WebParamUsageType _usage_Input_Incident = WebParamUsageType.Ignore;
		[Category("input params")]
		[PropertyEditor(typeof(LogicBase.Core.Utilities.PropertySheets.RadioButtonGroup))]
		[System.ComponentModel.DisplayName("Incident")]
		public WebParamUsageType Usage_Input_Incident
 		{
			get { return _usage_Input_Incident; }
			set { _usage_Input_Incident = value; IsValid(true); }
		}

		private VariableOrValueDataType _Incident = new VariableOrValueDataType(typeof(Brareza.ServiceDesk.Data.ServiceDeskIncident));
		[Category("inputs")]
		[VariableType(typeof(Brareza.ServiceDesk.Data.ServiceDeskIncident), false, false)]
		[LogicBase.Core.Utilities.PropertySheets.HideIfValueIs("Usage_Input_Incident", WebParamUsageType.Disable)]
		public VariableOrValueDataType Incident
 		{
			get { return _Incident; }
			set { _Incident = value; IsValid(true); }
		}

		private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(String));
		[Category("relative url")]
		[VariableType(typeof(String), false, false)]
		[VariableOrValueNotEmptyRule()]
		public VariableOrValueDataType Url
 		{
			get { return _Url; }
			set { _Url = value; IsValid(true); }
		}

		private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(LogicBase.Components.Default.Security.ProxySecurityToken));
		[Category("Security")]
        [VariableType(typeof(LogicBase.Components.Default.Security.ProxySecurityToken))]
		public VariableOrValueDataType SecurityToken
		{
			get { return _securityToken; }
			set { _securityToken = value; IsValid(true); }
		}

		// When false, a null reply from the service makes Run log and throw; when true, a null
		// reply is accepted and nothing is written to the Result variable. The value is also
		// passed into the DataDefinition built by GetAddedData.
		private bool _canReturnNull = false;
		[Category("outputs")]
		[PropertyIndex(0)]
		public bool CanReturnNull
 		{
			get { return _canReturnNull; }
			set { _canReturnNull = value; IsValid(true); }
		}

		// Names the workflow variable that receives the service's reply; GetAddedData declares
		// nothing for a null or empty name.
		private String _Result = "DetermineEscalationComponentResult";
		[Category("outputs")]
		[Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(UITypeEditor))]
		[VariableType(typeof(SD.DataTypesCore.Data.Common.AssignmentTarget), true, true)]
		[StringNotEmptyRule()]
		public String Result
 		{
			get { return _Result; }
			set { _Result = value; IsValid(true); }
		}
		#endregion
		
        // Checks only the Incident input. An unfilled Incident yields a reason with the default
        // level under Parameter and an error-level reason under Ignore, while Disable adds no
        // reason at all.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList reasons = new InvalidReasonsList();
            if (!_Incident.IsFilledIn())
                if (_usage_Input_Incident == WebParamUsageType.Parameter)
                    reasons.Add(new InvalidReason(this, "\'Incident\' must be filled in", "Incident"));
                else if (_usage_Input_Incident == WebParamUsageType.Ignore)
                    reasons.Add(new InvalidReason(this, "\'Incident\' is empty", BreakLevel.Error, "Incident"));

            return reasons.GetInvalidReasons();
        }
        // Every key written here must match the key ReadFromStream looks up, so a new persisted
        // field has to be added to both methods with the same name.
        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("_canReturnNull", _canReturnNull);
            stream.AddValue("_Result", _Result);
            stream.AddValue("_usage_Input_Incident", _usage_Input_Incident);
            stream.AddValue("_Incident", _Incident);
            stream.AddValue("_securityToken", _securityToken);
        }
        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            _Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
            _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            // Url, Timeout and Result are read unconditionally, but these four keys are checked
            // first. A stream without them keeps the field initializers, for example usage stays
            // Ignore and CanReturnNull stays false.
            if (stream.ContainsValue("_canReturnNull"))
                _canReturnNull = stream.GetBoolean("_canReturnNull");
            _Result = (String)stream.GetValue("_Result", typeof(String));
            if (stream.ContainsValue("_usage_Input_Incident"))
                _usage_Input_Incident = (WebParamUsageType)stream.GetValue("_usage_Input_Incident", typeof(WebParamUsageType));
            if (stream.ContainsValue("_Incident"))
                _Incident = (VariableOrValueDataType)stream.GetValue("_Incident", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("_securityToken"))
                _securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
        }

        // Builds at most one output definition, named after Result and typed as AssignmentTarget,
        // passing CanReturnNull along; a null or empty Result gives an empty array.
        public DataDefinition[] GetAddedData()
        {
            List<DataDefinition> arr = new List<DataDefinition>();
            if (!(Result == null) && Result != "")
                arr.Add(new DataDefinition(Result, typeof(SD.DataTypesCore.Data.Common.AssignmentTarget), true, CanReturnNull));
            return arr.ToArray();
            
        }
        public override void Run(LogicBase.Core.Data.IData data)
        {
            try
            {
                Object objComponentResult = null;


                // The incident is resolved from data before the usage mode is examined. Under
                // Disable it is then overwritten with objComponentResult, which is still null
                // here, so the service is called with null. A value type could not hold that null,
                // hence the throwing branch.
                Brareza.ServiceDesk.Data.ServiceDeskIncident _Incident_value = (Brareza.ServiceDesk.Data.ServiceDeskIncident)Incident.GetValue(data);
                if (_usage_Input_Incident != WebParamUsageType.Disable)
                {
                    if (IsDebugEnabled)
                        if (_Incident_value != null)
                            LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "Incident", typeof(Brareza.ServiceDesk.Data.ServiceDeskIncident), _Incident_value));
                        else
                            LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "Incident", typeof(Brareza.ServiceDesk.Data.ServiceDeskIncident)));
                }
                else if (typeof(Brareza.ServiceDesk.Data.ServiceDeskIncident).IsValueType)
                    throw new Exception("ValueType webparam cannot be ignored");
                else
                    _Incident_value = (Brareza.ServiceDesk.Data.ServiceDeskIncident)objComponentResult;

                
                String Url_value = (String)Url.GetValue(data); 
                if(IsDebugEnabled)
                    LogDebug(data,"Url = " + Url_value);
                Int32 Timeout_value = (Int32)Timeout.GetValue(data);
                 if(IsDebugEnabled)
                    LogDebug(data,"Timeout = " + Timeout_value);

                

                // The token stays null unless the SecurityToken property is filled in, and the
                // proxy factory receives it either way.
                LogicBase.Components.Default.Security.ProxySecurityToken _securityTokenValue = null;
                if (_securityToken.IsFilledIn())
                    _securityTokenValue = (LogicBase.Components.Default.Security.ProxySecurityToken)_securityToken.GetValue(data);



                SD.Components.ServiceDeskRoutingRules.Routing  serviceObject = (SD.Components.ServiceDeskRoutingRules.Routing)ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskRoutingRules.Routing), _securityTokenValue);
                
                // URL and timeout are resolved per run from the workflow data, so they must be
                // copied onto the proxy before DetermineEscalation is called.
                serviceObject.Url = Url_value;
                serviceObject.Timeout = Timeout_value;
                
                SD.DataTypesCore.Data.Common.AssignmentTarget[] componentResult = serviceObject.DetermineEscalation(_Incident_value);

                // A non-null array is stored under the Result name. A null array either throws
                // when CanReturnNull is false or is skipped when it is true, leaving data
                // unchanged.
                if (componentResult != null)
                    data[Result] = componentResult;
                else
				{
					if(!CanReturnNull)
					{
						Exception nullException = new Exception("Null return is not allowed");
						if (IsErrorEnabled) LogError(data, nullException);
						throw nullException;
					}
				}
                if (IsDebugEnabled)
                    LogDebug(data, "done!");
            }
            catch (Exception ex)
            {
                // Any failure, including the null-result exception above, is logged with its
                // message and then rethrown with a bare throw, which keeps the original exception
                // and stack trace for the caller.
                if (IsErrorEnabled)
                {
                    LogError(data, "Exception at Run method with message :" + ex.Message);
                }
                throw;
            }
            
        }
    }
}
