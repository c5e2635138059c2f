/*
 * Calls SetupSLARequirements on a ServiceDeskDataServices web-service proxy and stores the
 * returned SLARequirements in an output variable. The incident sent comes from a variable or a
 * fixed value, or null is sent when the parameter is ignored. Properties hold the service URL, the
 * timeout, an optional security token, how the incident is supplied, and whether a null reply is
 * allowed; every setter re-runs validation. RunValidation checks the incident against its usage
 * mode, and GetAddedData advertises the output variable to the designer. WriteToStream and
 * ReadFromStream persist this configuration. Keys that may be absent are read only when the stream
 * contains them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.Services;
using Brareza.ServiceDesk.Data;
using LogicBase.Components.Default.Security;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.Utilities;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.PropertySheets;
using LogicBase.Framework;
using SD.Components.ServiceDeskDataServices;
using SD.DataTypesCore.Data.Incident;

namespace SD.Components.DB
{
	[LogicBase.Core.BrarezaPublisher]
	[ComponentCategory("ServiceDesk.Data.Incidents")]
	[PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
	[PropertyPageJoin("Advanced", new string[] { "Others" })]
	[PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" })]
	[PropertyPageJoin("Directory Service", new string[] { "Session" })]
	[PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
	[PropertyPageOrder(new string[] { "Configuration", "Advanced", "Settings" })]
	[ServiceContext("ServiceDesk")]
	[Serializable]
	public class GetSLARequirementsComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded
	{
		#region Constructor
		public GetSLARequirementsComponent()
		{
			// The default URL is set only in design mode, so it appears in the editor. At run time
			// Url has no default and must be filled in.
			if (DesignMode.IsInDesignMode)
			{
				Url.DefaultValue = "http://203.0.113.10/SD.DataServices/ServiceDeskDataServices.asmx";
			}
		}
		#endregion

		#region Fields
		// Its default of 10000 is resolved in Run and assigned unchanged to proxy.Timeout.
		private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);

		// AsVariable by default, meaning the incident is read from a process variable.
		private WebParamUsageType _usage_Input_Incident = WebParamUsageType.AsVariable;
		private VariableOrValueDataType _Incident = new VariableOrValueDataType(typeof(ServiceDeskIncident));
		private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));
		private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
		private bool _canReturnNull = false;

		// Default output variable name; the Result property also carries a StringNotEmptyRule.
		private string _Result = "SetupSLARequirementsComponentResult";
		#endregion

		#region Properties
		[VariableType(typeof(int), false, false)]
		[Category("Others")]
		[VariableOrValueNotEmptyRule]
		public VariableOrValueDataType Timeout
		{
			get { return _Timeout; }
			set { _Timeout = value; IsValid(true); }
		}

		#region Incident

		[Category("input params")]
		[DisplayName("Incident")]
		[PropertyEditor(typeof(RadioButtonGroup))]
		public WebParamUsageType Usage_Input_Incident
		{
			get { return _usage_Input_Incident; }
			set { _usage_Input_Incident = value; IsValid(true); }
		}

		[VariableType(typeof(ServiceDeskIncident), false, false)]
		[Category("inputs")]
		[HideIfValueIs("Usage_Input_Incident", WebParamUsageType.Ignore)]
		public VariableOrValueDataType Incident
		{
			get { return _Incident; }
			set { _Incident = value; IsValid(true); }
		}
		#endregion

		[VariableType(typeof(string), false, false)]
		[Category("relative url")]
		[VariableOrValueNotEmptyRule]
		public VariableOrValueDataType Url
		{
			get { return _Url; }
			set { _Url = value; IsValid(true); }
		}

		[Category("Security")]
		[VariableType(typeof(ProxySecurityToken))]
		public VariableOrValueDataType SecurityToken
		{
			get { return _securityToken; }
			set { _securityToken = value; IsValid(true); }
		}

		#region return

		[PropertyIndex(0), Category("outputs")]
		public bool CanReturnNull
		{
			// When false, a null reply makes Run throw. The value is also passed into the data
			// definition built by GetAddedData.
			get { return _canReturnNull; }
			set { _canReturnNull = value; IsValid(true); }
		}

		[VariableType(typeof(SLA), false, true)]
		[Category("outputs")]
		[StringNotEmptyRule]
		[System.ComponentModel.Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor),
		typeof(System.Drawing.Design.UITypeEditor))]
		public string Result
		{
			get { return _Result; }
			set { _Result = value; IsValid(true); }
		}
		#endregion
		#endregion

		#region Validation
		// An empty incident is a plain error when the usage is UseValue. With AsVariable it is
		// reported at BreakLevel.PublishByDefault. Ignore adds no reason at all.
		protected override InvalidReason[] RunValidation()
		{
			InvalidReasonsList list = new InvalidReasonsList();

			// this.Incident
			if (_Incident.IsFilledIn() == false &&
				_usage_Input_Incident == WebParamUsageType.UseValue)
			{
				list.Add(new InvalidReason(this, "'Incident' must be filled in", "Incident"));
			}
			else if (_Incident.IsFilledIn() == false &&
				_usage_Input_Incident == WebParamUsageType.AsVariable)
			{
				list.Add(new InvalidReason(this, "'Incident' is empty", BreakLevel.PublishByDefault, "Incident"));
			}

			return list.GetInvalidReasons();
		}
		#endregion

		#region Streaming
		public override void WriteToStream(ObjectWriteStream stream)
		{
			base.WriteToStream(stream);
			stream.AddValue("_Url", _Url);
			stream.AddValue("_Timeout", _Timeout);
			stream.AddValue("_canReturnNull", _canReturnNull);
			stream.AddValue("_Result", _Result);

			#region perperties
			stream.AddValue("_usage_Input_Incident", _usage_Input_Incident);
			stream.AddValue("_Incident", _Incident);
			stream.AddValue("_securityToken", _securityToken);
			#endregion
		}
		public override void ReadFromStream(ObjectReadStream stream)
		{
			base.ReadFromStream(stream);
			_Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
			_Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));

			// Optional keys are guarded with ContainsValue, so a stream without them keeps the
			// field defaults. _Url, _Timeout and _Result are read unconditionally and must be
			// present.
			if (stream.ContainsValue("_canReturnNull")) 
				_canReturnNull = stream.GetBoolean("_canReturnNull");

			_Result = (string)stream.GetValue("_Result", typeof(string));

			#region perperties
			if (stream.ContainsValue("_usage_Input_Incident"))
			{
				_usage_Input_Incident = (WebParamUsageType)stream.GetValue("_usage_Input_Incident", typeof(WebParamUsageType));
			}
			if (stream.ContainsValue("_Incident"))
			{
				_Incident = (VariableOrValueDataType)stream.GetValue("_Incident", typeof(VariableOrValueDataType));
			}
			if (stream.ContainsValue("_securityToken"))
				_securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
			#endregion
		}
		#endregion

		#region ISinglePathDataAdded members

		public DataDefinition[] GetAddedData()
		{
			List<DataDefinition> returnDefinitions = new List<DataDefinition>();

			// No output is declared when Result is empty. The declared type is SLARequirements,
			// and whether it may be null follows CanReturnNull.
			if (!string.IsNullOrEmpty(Result))
			{
				returnDefinitions.Add(new DataDefinition(Result,
					typeof(SLARequirements), false, CanReturnNull));
			}

			return returnDefinitions.ToArray();
		}
		#endregion

		#region AbstractProcessComponent members
		public override void Run(IData data)
		{
			try
			{
				// The incident is resolved before the usage check, even when it will be ignored;
				// the Ignore branch then replaces it with null.
				ServiceDeskIncident Incident_Computed = (ServiceDeskIncident)Incident.GetValue(data);
				if (_usage_Input_Incident != WebParamUsageType.Ignore)
				{
					if (IsDebugEnabled)
					{
						if (Incident_Computed != null)
						{
							LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "Incident", typeof(ServiceDeskIncident), Incident_Computed));
						}
						else
						{
							LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "Incident", typeof(ServiceDeskIncident)));
						}
					}
				}
				else
				{
					// A value type cannot carry null, so ignoring such a parameter throws instead.
					// For a reference type, null is what gets sent.
					if (typeof(ServiceDeskIncident).IsValueType) throw new Exception("ValueType webparam cannot be ignored");
					Incident_Computed = null;
				}

				string Url_Computed = (string)Url.GetValue(data);
				if (IsDebugEnabled)
				{
					LogDebug(data, "Url = " + Url_Computed);
				}
				int Timeout_Computed = (int)(Timeout.GetValue(data));
				if (IsDebugEnabled)
				{
					LogDebug(data, "Timeout = " + Timeout_Computed.ToString());
				}

				ProxySecurityToken securityToken = null;
				// The token is resolved only when filled in; otherwise ProxyFactory receives null.
				if (this._securityToken.IsFilledIn())
				{
					securityToken = (ProxySecurityToken)_securityToken.GetValue(data);
				}

				ServiceDeskDataServices.ServiceDeskDataServices proxy = (ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(ServiceDeskDataServices.ServiceDeskDataServices), securityToken);
				// URL and timeout are set on the proxy on every run, from values resolved against
				// this run's data.
				proxy.Url = Url_Computed;
				proxy.Timeout = Timeout_Computed;

				SLARequirements Result_sLARequirements = proxy.SetupSLARequirements(Incident_Computed);

				//get the return value
				if (Result_sLARequirements != null)
				{
					data[this.Result] = Result_sLARequirements;
				}
				else
				{
					if (!this.CanReturnNull)
					{
						Exception ex = new Exception("Null return is not allowed");
						// This error is logged here and then again, by message only, in the catch
						// block below.
						if (IsErrorEnabled) LogError(data, ex);
						throw ex;
					}
				}

				if (IsDebugEnabled)
				{
					LogDebug(data, "done!");
				}
			}
			catch (Exception exp)
			{
				if (IsErrorEnabled)
				{
					LogError(data, "Exception at Run method with message :" + exp.Message);
				}

				// The bare throw keeps the original stack trace after logging, so the caller sees
				// the real failure point.
				throw;
			}
		}
		#endregion

	}
}
