/*
 * Wraps a call to an inbound mail web service's ProcessInboundEmail operation as a workflow
 * component: it passes an email message and stores the returned string in a named workflow
 * variable. Property setters re-run validation through IsValid(true), and WriteToStream and
 * ReadFromStream persist seven fields under matching keys. GetAddedData tells the workflow which
 * string variable the component adds. Run resolves the email, URL, timeout and optional token from
 * the live data, sets them on a proxy from ProxyFactory, calls the service and stores the reply
 * under the Result name.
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
using LogicBase.Components.Email;

namespace SD.Components.ServiceCalls
{
	/// <summary>
	/// These attributes map the property categories below onto designer pages; for instance
	/// "inputs" and "outputs" join the Configuration page, while "input params" holding the usage
	/// radio buttons joins Params Usage.
	/// </summary>
	[ComponentCategory("InboundMailManagement")]
	[PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
	[PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" })]
	[PropertyPageJoin("Advanced", new string[] { "Others" })]
	[PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
	[PropertyPageJoin("Directory Service", new string[] { "Session" })]
        [PropertyPageOrder(new string[] { "Configuration", "Advanced", "Settings" })]
    [BrarezaPublisher()]
    [System.Serializable()]
    [VirtuosoComponentDescription()]
    [ServiceContext("ServiceDesk")]
	public class ProcessInboundEmailComponent : AbstractSinglePathProcessComponent, IOrchestrationComponent, ISinglePathDataAdded
    {
		#region ctor
		// The design-mode branch is empty, so unlike a component with a preset endpoint, Url here
		// starts without a default and has to be set before validation passes.
		public ProcessInboundEmailComponent(): base()
		{
			if (LogicBase.Core.DesignMode.IsInDesignMode)
			{
				
			}
		}
		#endregion

		#region Parameters
		// Holds the call timeout, copied onto the proxy's Timeout in Run; it starts at the value
		// 10000 and its not-empty rule keeps it required.
		private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(Int32), Int32.Parse("10000"));
		[VariableType(typeof(Int32), false, false)]
		[VariableOrValueNotEmptyRule()]
		[Category("Others")]
		public VariableOrValueDataType Timeout
 		{
			get { return _Timeout; }
			set { _Timeout = value; IsValid(true); }
		}

		// Decides how EmailMessage is used. Parameter and Ignore both send the resolved value and
		// make RunValidation report an unfilled input. Disable hides the EmailMessage property and
		// makes Run send null.
		private WebParamUsageType _usage_Input_EmailMessage = WebParamUsageType.Ignore;
		[Category("input params")]
		[PropertyEditor(typeof(LogicBase.Core.Utilities.PropertySheets.RadioButtonGroup))]
		[System.ComponentModel.DisplayName("EmailMessage")]
		public WebParamUsageType Usage_Input_EmailMessage
 		{
			get { return _usage_Input_EmailMessage; }
			set { _usage_Input_EmailMessage = value; IsValid(true); }
		}

		private VariableOrValueDataType _EmailMessage = new VariableOrValueDataType(typeof(EmailDataType));
		[Category("inputs")]
        [VariableType(typeof(EmailDataType), false, false)]
		[LogicBase.Core.Utilities.PropertySheets.HideIfValueIs("Usage_Input_EmailMessage", WebParamUsageType.Disable)]
		public VariableOrValueDataType EmailMessage
 		{
			get { return _EmailMessage; }
			set { _EmailMessage = value; IsValid(true); }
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

		// When false, a null string from the service makes Run log and throw; when true, the null
		// reply is accepted and the Result variable is left unwritten.
		private bool _canReturnNull = false;
		[Category("outputs")]
		[PropertyIndex(0)]
		public bool CanReturnNull
 		{
			get { return _canReturnNull; }
			set { _canReturnNull = value; IsValid(true); }
		}

		// Names the workflow variable that receives the returned string; with a null or empty name
		// GetAddedData declares no output.
		private String _Result = "ProcessInboundEmailComponentResult";
		[Category("outputs")]
		[Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(UITypeEditor))]
		[VariableType(typeof(String), false, true)]
		[StringNotEmptyRule()]
		public String Result
 		{
			get { return _Result; }
			set { _Result = value; IsValid(true); }
		}
		#endregion
		
        // Validates only EmailMessage. When it is unfilled, Parameter gives a reason at the
        // default level and Ignore gives an error-level reason, while Disable gives none.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList reasons = new InvalidReasonsList();
            if (!_EmailMessage.IsFilledIn())
                if (_usage_Input_EmailMessage == WebParamUsageType.Parameter)
                    reasons.Add(new InvalidReason(this, "\'EmailMessage\' must be filled in", "EmailMessage"));
                else if (_usage_Input_EmailMessage == WebParamUsageType.Ignore)
                    reasons.Add(new InvalidReason(this, "\'EmailMessage\' is empty", BreakLevel.Error, "EmailMessage"));

            return reasons.GetInvalidReasons();
        }
        // The keys written here are the ones ReadFromStream expects, so renaming or adding a field
        // means changing both methods together.
        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_Url", _Url);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("_canReturnNull", _canReturnNull);
            stream.AddValue("_Result", _Result);
            stream.AddValue("_usage_Input_EmailMessage", _usage_Input_EmailMessage);
            stream.AddValue("_EmailMessage", _EmailMessage);
            stream.AddValue("_securityToken", _securityToken);
        }
        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            _Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
            _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            // Url, Timeout and Result are read without a presence check, whereas these four keys
            // are optional. A stream missing them leaves the initial values, e.g. usage Ignore,
            // CanReturnNull false and an empty token.
            if (stream.ContainsValue("_canReturnNull"))
                _canReturnNull = stream.GetBoolean("_canReturnNull");
            _Result = (String)stream.GetValue("_Result", typeof(String));
            if (stream.ContainsValue("_usage_Input_EmailMessage"))
                _usage_Input_EmailMessage = (WebParamUsageType)stream.GetValue("_usage_Input_EmailMessage", typeof(WebParamUsageType));
            if (stream.ContainsValue("_EmailMessage"))
                _EmailMessage = (VariableOrValueDataType)stream.GetValue("_EmailMessage", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("_securityToken"))
                _securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
        }

        // Returns one String output definition named after Result, carrying CanReturnNull, or an
        // empty array when Result is null or empty.
        public DataDefinition[] GetAddedData()
        {
            List<DataDefinition> arr = new List<DataDefinition>();
            if (!(Result == null) && Result != "")
                arr.Add(new DataDefinition(Result, typeof(String), false, CanReturnNull));
            return arr.ToArray();
            
        }
        public override void Run(LogicBase.Core.Data.IData data)
        {
            try
            {
                Object objComponentResult = null;


                // The email is resolved before the usage mode is checked. Under Disable it is
                // replaced by objComponentResult, which is null at this point, so
                // ProcessInboundEmail receives null. The value-type check guards a type that could
                // not hold that null.
                LogicBase.Components.Email.EmailDataType _EmailMessage_value = (LogicBase.Components.Email.EmailDataType)EmailMessage.GetValue(data);
                if (_usage_Input_EmailMessage != WebParamUsageType.Disable)
                {
                    if (IsDebugEnabled)
                        if (_EmailMessage_value != null)
                            LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "EmailMessage", typeof(LogicBase.Components.Email.EmailDataType), _EmailMessage_value));
                        else
                            LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "EmailMessage", typeof(LogicBase.Components.Email.EmailDataType)));
                }
                else if (typeof(LogicBase.Components.Email.EmailDataType).IsValueType)
                    throw new Exception("ValueType webparam cannot be ignored");
                else
                    _EmailMessage_value = (LogicBase.Components.Email.EmailDataType)objComponentResult;

                
                String Url_value = (String)Url.GetValue(data); 
                if(IsDebugEnabled)
                    LogDebug(data,"Url = " + Url_value);

                Int32 Timeout_value = (Int32)Timeout.GetValue(data);
                 if(IsDebugEnabled)
                    LogDebug(data,"Timeout = " + Timeout_value);

                

                // The token remains null unless SecurityToken is filled in; the factory is called
                // with it in both cases.
                LogicBase.Components.Default.Security.ProxySecurityToken _securityTokenValue = null;
                if (_securityToken.IsFilledIn())
                    _securityTokenValue = (LogicBase.Components.Default.Security.ProxySecurityToken)_securityToken.GetValue(data);

                SD.Components.ServiceDeskEmailProcessing.InboundMailManagement  serviceObject = (SD.Components.ServiceDeskEmailProcessing.InboundMailManagement)ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskEmailProcessing.InboundMailManagement), _securityTokenValue);
                
                // The proxy's URL and timeout come from this run's data, so they are set before
                // ProcessInboundEmail is invoked.
                serviceObject.Url = Url_value;
                serviceObject.Timeout = Timeout_value;
                
                string componentResult = serviceObject.ProcessInboundEmail(_EmailMessage_value);

                // A non-null string is written to data under the Result name. A null string throws
                // when CanReturnNull is false and is otherwise ignored, so the variable keeps its
                // prior state.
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
                // Every exception, including the null-reply one, has its message logged and is
                // rethrown with a bare throw, so the original stack trace reaches the caller.
                if (IsErrorEnabled)
                {
                    LogError(data, "Exception at Run method with message :" + ex.Message);
                }
                throw;
            }
            
        }
    }
}
