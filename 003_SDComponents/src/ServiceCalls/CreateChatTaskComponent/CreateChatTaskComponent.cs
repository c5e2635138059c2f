/*
 * Calls the CreateChatTask operation of a ChatTask web service proxy from a process and stores the
 * returned string in the process data under a variable name the designer chooses. Four string
 * inputs each pair a value with a usage mode, and the service URL, timeout, optional security
 * token and output settings sit beside them; every setter stores its value and then calls
 * IsValid(true). RunValidation checks the inputs against their usage modes, and WriteToStream and
 * ReadFromStream persist the same fields under matching keys. GetAddedData declares the output
 * variable, and Run resolves all values from the data, calls the proxy, and then writes or rejects
 * the reply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Framework;
using LogicBase.Core.PropertySheets;
using LogicBase.Components.Default.Security;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Utilities;
using LogicBase.Core.Security;
using LogicBase.Core.Utilities.PropertySheets;


using SD.Components.ServiceDeskCreateChatTask;

namespace SD.Components.ServiceCalls
{
	/// <summary>
	/// Component for calling ChatTask.CreateChatTask method.
	/// </summary>
	[Serializable]
	[BrarezaPublisher]
	[PropertyPageJoin("Directory Service", "Session")]
	[PropertyPageOrder("Configuration", "Advanced", "Settings")]
	[ComponentCategory("ServiceDesk.Processconnectors")]
	[PropertyPageJoin("Configuration", "relative url", "headers", "inputs", "outputs")]
	[PropertyPageJoin("Advanced", "Others")]
	[PropertyPageJoin("Security", "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security")]
	[PropertyPageJoin("Params Usage", "input params", "output params")]
	public class CreateChatTaskComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded
	{

		/// <summary>
		/// Sets a default Url only when the component is created inside the designer; at runtime
		/// Url keeps whatever its initializer or ReadFromStream gives it.
		/// </summary>
		public CreateChatTaskComponent()
			: base()
		{
			if (DesignMode.IsInDesignMode)
			{
				Url.DefaultValue = "http://10.113.0.120/SD.CreateChatTask/ChatTask.asmx";
			}
		}


		/// <summary>
		/// Resolved to an int in Run and assigned to the proxy's Timeout; starts at 10000 until the
		/// designer or a stored stream replaces it.
		/// </summary>
		VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);
		[VariableType(typeof(int))]
		[Category("Others")]
		[VariableOrValueNotEmptyRule]
		public VariableOrValueDataType Timeout
		{
			get { return _Timeout; }
			set
			{
				_Timeout = value;
				// Each setter calls IsValid(true) right after storing, so validation always runs
				// against the new value rather than the old one.
				IsValid(true);
			}
		}
		/// <summary>
		/// Decides how ChatRoom is treated: Ignore hides the value field and makes Run pass null,
		/// Empty makes an unfilled value a validation error, and Variable makes it a Continue-level
		/// warning; the default is Variable.
		/// </summary>
		private WebParamUsageType _usage_Input_ChatRoom = WebParamUsageType.Variable;
		[Category("input params")]
		[DisplayName("ChatRoom")]
		[PropertyEditor(typeof(RadioButtonGroup))]
		public WebParamUsageType Usage_Input_ChatRoom
		{
			get { return _usage_Input_ChatRoom; }
			set
			{
				_usage_Input_ChatRoom = value;
				IsValid(true);
			}
		}
		VariableOrValueDataType _ChatRoom = new VariableOrValueDataType(typeof(string));
		[VariableType(typeof(string))]
		[HideIfValueIs("Usage_Input_ChatRoom", WebParamUsageType.Ignore)]
		[Category("inputs")]
		public VariableOrValueDataType ChatRoom
		{
			get { return _ChatRoom; }
			set
			{
				_ChatRoom = value;
				IsValid(true);
			}
		}
		/// <summary>
		/// Usage mode for ChatURL, following the same Ignore, Empty and Variable scheme as
		/// ChatRoom.
		/// </summary>
		private WebParamUsageType _usage_Input_ChatURL = WebParamUsageType.Variable;
		[Category("input params")]
		[DisplayName("ChatURL")]
		[PropertyEditor(typeof(RadioButtonGroup))]
		public WebParamUsageType Usage_Input_ChatURL
		{
			get { return _usage_Input_ChatURL; }
			set
			{
				_usage_Input_ChatURL = value;
				IsValid(true);
			}
		}
		VariableOrValueDataType _ChatURL = new VariableOrValueDataType(typeof(string));
		[VariableType(typeof(string))]
		[HideIfValueIs("Usage_Input_ChatURL", WebParamUsageType.Ignore)]
		[Category("inputs")]
		public VariableOrValueDataType ChatURL
		{
			get { return _ChatURL; }
			set
			{
				_ChatURL = value;
				IsValid(true);
			}
		}
		/// <summary>
		/// Usage mode for InvitedParticipant, with the same scheme as ChatRoom.
		/// </summary>
		private WebParamUsageType _usage_Input_InvitedParticipant = WebParamUsageType.Variable;
		[Category("input params")]
		[DisplayName("InvitedParticipant")]
		[PropertyEditor(typeof(RadioButtonGroup))]
		public WebParamUsageType Usage_Input_InvitedParticipant
		{
			get { return _usage_Input_InvitedParticipant; }
			set
			{
				_usage_Input_InvitedParticipant = value;
				IsValid(true);
			}
		}
		VariableOrValueDataType _InvitedParticipant = new VariableOrValueDataType(typeof(string));
		[VariableType(typeof(string))]
		[HideIfValueIs("Usage_Input_InvitedParticipant", WebParamUsageType.Ignore)]
		[Category("inputs")]
		public VariableOrValueDataType InvitedParticipant
		{
			get { return _InvitedParticipant; }
			set
			{
				_InvitedParticipant = value;
				IsValid(true);
			}
		}
		/// <summary>
		/// Usage mode for Requester, with the same scheme as ChatRoom.
		/// </summary>
		private WebParamUsageType _usage_Input_Requester = WebParamUsageType.Variable;
		[Category("input params")]
		[DisplayName("Requester")]
		[PropertyEditor(typeof(RadioButtonGroup))]
		public WebParamUsageType Usage_Input_Requester
		{
			get { return _usage_Input_Requester; }
			set
			{
				_usage_Input_Requester = value;
				IsValid(true);
			}
		}
		VariableOrValueDataType _Requester = new VariableOrValueDataType(typeof(string));
		[VariableType(typeof(string))]
		[HideIfValueIs("Usage_Input_Requester", WebParamUsageType.Ignore)]
		[Category("inputs")]
		public VariableOrValueDataType Requester
		{
			get { return _Requester; }
			set
			{
				_Requester = value;
				IsValid(true);
			}
		}
		/// <summary>
		/// Required by VariableOrValueNotEmptyRule; resolved again on every run, so the endpoint
		/// can come from a process variable.
		/// </summary>
		VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));
		[VariableType(typeof(string))]
		[Category("relative url")]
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
		/// Optional; Run resolves it only when it is filled in, otherwise the proxy is requested
		/// with a null token.
		/// </summary>
		VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
		[VariableType(typeof(ProxySecurityToken))]
		[Category("Security")]
		public VariableOrValueDataType SecurityToken
		{
			get { return _securityToken; }
			set
			{
				_securityToken = value;
				IsValid(true);
			}
		}
		/// <summary>
		/// Controls whether a null reply from the service is accepted, and is also passed as the
		/// nullable flag of the output declared in GetAddedData.
		/// </summary>
		bool _canReturnNull = false;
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
		/// Name of the data variable that receives the reply; GetAddedData declares the same name,
		/// so renaming it changes both.
		/// </summary>
		string _Result ="CreateChatTaskComponentResult";
		[Category("outputs")]
		[Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[VariableType(typeof(string), false, true)]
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
		/// Only an unfilled input produces a reason, and its usage mode picks the severity. For
		/// example, an unfilled ChatRoom with usage Empty adds "'ChatRoom' must be filled in" with
		/// no break level, with usage Variable adds "'ChatRoom' is empty" at BreakLevel.Continue,
		/// and with Ignore adds nothing. Url, Timeout and Result are not checked here; they depend
		/// on their attribute rules.
		/// </summary>
		protected override InvalidReason[] RunValidation()
		{
			InvalidReasonsList reasons = new InvalidReasonsList();
			if (!_ChatRoom.IsFilledIn())
			{
				if (_usage_Input_ChatRoom == WebParamUsageType.Empty)
				{
					reasons.Add(new InvalidReason(this, "'ChatRoom' must be filled in", new String[] { "ChatRoom" }));
				}
				else if (_usage_Input_ChatRoom == WebParamUsageType.Variable)
				{
					reasons.Add(new InvalidReason(this, "'ChatRoom' is empty", BreakLevel.Continue, new String[] { "ChatRoom" }));
				}
			}
			if (!_ChatURL.IsFilledIn())
			{
				if (_usage_Input_ChatURL == WebParamUsageType.Empty)
				{
					reasons.Add(new InvalidReason(this, "'ChatURL' must be filled in", new String[] { "ChatURL" }));
				}
				else if (_usage_Input_ChatURL == WebParamUsageType.Variable)
				{
					reasons.Add(new InvalidReason(this, "'ChatURL' is empty", BreakLevel.Continue, new String[] { "ChatURL" }));
				}
			}
			if (!_InvitedParticipant.IsFilledIn())
			{
				if (_usage_Input_InvitedParticipant == WebParamUsageType.Empty)
				{
					reasons.Add(new InvalidReason(this, "'InvitedParticipant' must be filled in", new String[] { "InvitedParticipant" }));
				}
				else if (_usage_Input_InvitedParticipant == WebParamUsageType.Variable)
				{
					reasons.Add(new InvalidReason(this, "'InvitedParticipant' is empty", BreakLevel.Continue, new String[] { "InvitedParticipant" }));
				}
			}
			if (!_Requester.IsFilledIn())
			{
				if (_usage_Input_Requester == WebParamUsageType.Empty)
				{
					reasons.Add(new InvalidReason(this, "'Requester' must be filled in", new String[] { "Requester" }));
				}
				else if (_usage_Input_Requester == WebParamUsageType.Variable)
				{
					reasons.Add(new InvalidReason(this, "'Requester' is empty", BreakLevel.Continue, new String[] { "Requester" }));
				}
			}
			return reasons.GetInvalidReasons();
		}
		/// <summary>
		/// Base state is written first and each field goes under its own key; these keys must match
		/// the ones ReadFromStream looks up, or stored components lose those values.
		/// </summary>
		public override void WriteToStream(ObjectWriteStream stream)
		{
			base.WriteToStream(stream);
			stream.AddValue("_Url", _Url);
			stream.AddValue("_Timeout", _Timeout);
			stream.AddValue("_canReturnNull", _canReturnNull);
			stream.AddValue("_Result", _Result);
			stream.AddValue("_usage_Input_ChatRoom", _usage_Input_ChatRoom);
			stream.AddValue("_ChatRoom", _ChatRoom);
			stream.AddValue("_usage_Input_ChatURL", _usage_Input_ChatURL);
			stream.AddValue("_ChatURL", _ChatURL);
			stream.AddValue("_usage_Input_InvitedParticipant", _usage_Input_InvitedParticipant);
			stream.AddValue("_InvitedParticipant", _InvitedParticipant);
			stream.AddValue("_usage_Input_Requester", _usage_Input_Requester);
			stream.AddValue("_Requester", _Requester);
			stream.AddValue("_securityToken", _securityToken);
		}
		/// <summary>
		/// _Url, _Timeout and _Result are read without a presence check, while the other keys are
		/// guarded by ContainsValue. A stream that lacks a guarded key keeps the field
		/// initializer's value, such as usage Variable or CanReturnNull false.
		/// </summary>
		public override void ReadFromStream(ObjectReadStream stream)
		{
			base.ReadFromStream(stream);
			_Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
			_Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
			if (stream.ContainsValue("_canReturnNull")) _canReturnNull = stream.GetBoolean("_canReturnNull");
			_Result = (string)stream.GetValue("_Result", typeof(string));
			if (stream.ContainsValue("_usage_Input_ChatRoom"))
			{
				_usage_Input_ChatRoom = (WebParamUsageType)stream.GetValue("_usage_Input_ChatRoom", typeof(WebParamUsageType));
			}
			if (stream.ContainsValue("_ChatRoom"))
			{
				_ChatRoom = (VariableOrValueDataType)stream.GetValue("_ChatRoom", typeof(VariableOrValueDataType));
			}
			if (stream.ContainsValue("_usage_Input_ChatURL"))
			{
				_usage_Input_ChatURL = (WebParamUsageType)stream.GetValue("_usage_Input_ChatURL", typeof(WebParamUsageType));
			}
			if (stream.ContainsValue("_ChatURL"))
			{
				_ChatURL = (VariableOrValueDataType)stream.GetValue("_ChatURL", typeof(VariableOrValueDataType));
			}
			if (stream.ContainsValue("_usage_Input_InvitedParticipant"))
			{
				_usage_Input_InvitedParticipant = (WebParamUsageType)stream.GetValue("_usage_Input_InvitedParticipant", typeof(WebParamUsageType));
			}
			if (stream.ContainsValue("_InvitedParticipant"))
			{
				_InvitedParticipant = (VariableOrValueDataType)stream.GetValue("_InvitedParticipant", typeof(VariableOrValueDataType));
			}
			if (stream.ContainsValue("_usage_Input_Requester"))
			{
				_usage_Input_Requester = (WebParamUsageType)stream.GetValue("_usage_Input_Requester", typeof(WebParamUsageType));
			}
			if (stream.ContainsValue("_Requester"))
			{
				_Requester = (VariableOrValueDataType)stream.GetValue("_Requester", typeof(VariableOrValueDataType));
			}
			if (stream.ContainsValue("_securityToken")) _securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
		}

		#region ISinglePathDataAdded Members

		/// <summary>
		/// Declares at most one output, the Result variable as a string that is nullable when
		/// CanReturnNull is set; a null or empty Result gives an empty array.
		/// </summary>
		public LogicBase.Core.Data.DataDefinition[] GetAddedData()
		{
			List<DataDefinition> addedData = new List<DataDefinition>();
			if (Result != null && Result != "")
			{
				addedData.Add(new DataDefinition(Result, typeof(string), false, CanReturnNull));
			}
			return addedData.ToArray();
		}
		#endregion

		/// <summary>
		/// Resolves each input, then the URL, timeout and token, configures a proxy and stores the
		/// reply. Any exception is logged and rethrown unchanged.
		/// </summary>
		public override void Run(LogicBase.Core.Data.IData data)
		{
			try
			{
				#region Get Input Params

				// default(object) is null, so every ignored parameter is sent to the service as
				// null.
				object ignoreValue = default(object);
				// The value is resolved from the data before the usage check, so an ignored
				// parameter is still read and then replaced.
				string ChatRoom = (string)this.ChatRoom.GetValue(data);
				if (_usage_Input_ChatRoom == WebParamUsageType.Ignore)
				{
					// string is a reference type, so this test is false and an ignored string
					// parameter simply becomes null.
					if (typeof(string).IsValueType) throw new Exception("ValueType webparam cannot be ignored");
					ChatRoom = (string)ignoreValue;
				}
				else
				{
					// Logging tells a null value apart from a real one, so a missing input shows
					// up plainly in the debug log.
					if (IsDebugEnabled)
					{
						if (ChatRoom != null)
						{
							LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "ChatRoom", typeof(string), ChatRoom));
						}
						else
						{
							LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "ChatRoom", typeof(string)));
						}
					}
				}
				string ChatURL = (string)this.ChatURL.GetValue(data);
				if (_usage_Input_ChatURL == WebParamUsageType.Ignore)
				{
					if (typeof(string).IsValueType) throw new Exception("ValueType webparam cannot be ignored");
					ChatURL = (string)ignoreValue;
				}
				else
				{
					if (IsDebugEnabled)
					{
						if (ChatURL != null)
						{
							LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "ChatURL", typeof(string), ChatURL));
						}
						else
						{
							LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "ChatURL", typeof(string)));
						}
					}
				}
				string InvitedParticipant = (string)this.InvitedParticipant.GetValue(data);
				if (_usage_Input_InvitedParticipant == WebParamUsageType.Ignore)
				{
					if (typeof(string).IsValueType) throw new Exception("ValueType webparam cannot be ignored");
					InvitedParticipant = (string)ignoreValue;
				}
				else
				{
					if (IsDebugEnabled)
					{
						if (InvitedParticipant != null)
						{
							LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "InvitedParticipant", typeof(string), InvitedParticipant));
						}
						else
						{
							LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "InvitedParticipant", typeof(string)));
						}
					}
				}
				string Requester = (string)this.Requester.GetValue(data);
				if (_usage_Input_Requester == WebParamUsageType.Ignore)
				{
					if (typeof(string).IsValueType) throw new Exception("ValueType webparam cannot be ignored");
					Requester = (string)ignoreValue;
				}
				else
				{
					if (IsDebugEnabled)
					{
						if (Requester != null)
						{
							LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "Requester", typeof(string), Requester));
						}
						else
						{
							LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "Requester", typeof(string)));
						}
					}
				}
				// Url and Timeout are resolved from the data on each run, so variable-bound values
				// can differ between executions.
				string WebURI = (string)Url.GetValue(data);
				if (IsDebugEnabled)
				{
					LogDebug(data, "Url = " + WebURI);
				}
				// The resolved value is cast straight to int, so it must resolve to an int or the
				// cast throws and the catch below logs it.
				int WebTimeout = (int)Timeout.GetValue(data);
				if (IsDebugEnabled)
				{
					LogDebug(data, "Timeout = " + WebTimeout);
				}
				ProxySecurityToken securityToken = null;
				// Leaving the token unset is allowed and results in a null token being handed to
				// ProxyFactory.
				if (_securityToken.IsFilledIn())
				{
					securityToken = (ProxySecurityToken)this._securityToken.GetValue(data);
				}

				#endregion

				// ProxyFactory supplies the ChatTask proxy; Url and Timeout are set before the
				// call so the request goes to the configured endpoint with the configured limit.
				ChatTask QSTask = (ChatTask)ProxyFactory.GetProxy(typeof(ChatTask), securityToken);
				QSTask.Url = WebURI;
				QSTask.Timeout = WebTimeout;

				// Arguments are passed in the order ChatRoom, ChatURL, InvitedParticipant,
				// Requester, matching the CreateChatTask signature.
				string res = QSTask.CreateChatTask(ChatRoom, ChatURL, InvitedParticipant, Requester);


				// A non-null reply is stored under Result. A null reply leaves the variable unset
				// when CanReturnNull is true and raises an exception otherwise.
				if (res != null)
				{
					data[Result] = res; ;
				}
				else
				{
					if (!CanReturnNull)
					{
						// This exception is logged here and again by the catch block below when
						// error logging is enabled.
						Exception ex = new Exception("Null return is not allowed");
						if (IsErrorEnabled) LogError(data, ex);
						throw ex;
					}
				}
				if (IsDebugEnabled)
				{
					LogDebug(data, "done!");
				}
			}
			catch (Exception e)
			{
				// Only the message is logged here; the bare throw then rethrows the same exception
				// with its stack trace to the caller.
				if (IsErrorEnabled)
				{
					LogError(data, "Exception at Run method with message :" + e.Message);
				}
				throw;
			}
		}
	}
}
