/*
 * Workflow component that calls the SearchForUser operation of the ServiceDeskDataServices web
 * service and puts the results into the process data. Run resolves the search text, URL, timeout
 * and optional security token from the process data and sets up a ProxyFactory proxy with them. It
 * stores a non-null reply under the variable name held in Result, and GetAddedData declares that
 * same name to the designer. RunValidation checks the search text against its usage setting, and
 * WriteToStream and ReadFromStream persist every setting under matching keys.
 */
using System;
using System.Collections.Generic;

using System.Drawing.Design;

using System.ComponentModel;

using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities;
using LogicBase.Core.Utilities.PropertySheets;

using LogicBase.Framework;

using LogicBase.Components.Default.Security;
using SD.Components.ServiceDeskDataServices;
using SD.DataTypesCore.Data.Common;

namespace SD.Components.ServiceCalls
{
	[ComponentCategoryAttribute("ServiceDesk.Data.DataServices")]
	[PropertyPageJoinAttribute("Params Usage", new string[] { "input params", "output params" })]
	[PropertyPageJoinAttribute("Directory Service", new string[] { "Session" })]
    [PropertyPageOrder(new string[] { "Configuration", "Advanced", "Settings" })]
    [Serializable]
    [LogicBase.Core.Licensing.New.Attributes.ServiceContext("ServiceDesk")]
        [PropertyPageJoin("Advanced", new string[] { "Others" }), PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" }), PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
    public class SearchForUserComponent : AbstractSinglePathProcessComponent, IStorable, ISinglePathDataAdded, ISinglePathComponent, IOrchestrationComponent, IValidWithNofication, IValid
	{
		// Resolved as an int in Run and copied straight to the proxy's Timeout; the default from
		// _Timeout is 10000.
		[VariableOrValueNotEmptyRuleAttribute, VariableType(typeof(int), false, false), Category("Others")]
		public VariableOrValueDataType Timeout
		{
			get => _Timeout; set { _Timeout = value; IsValid(true); }
		}
		[PropertyEditorAttribute(typeof(RadioButtonGroup)), Category("input params"), DisplayName("SearchText")]
		public WebParamUsageType Usage_Input_SearchText
		{
			get => _usage_Input_SearchText; set { _usage_Input_SearchText = value; IsValid(true); }
		}
		[HideIfValueIs("Usage_Input_SearchText", WebParamUsageType.Ignored), VariableType(typeof(string), false, false), Category("inputs")]
		public VariableOrValueDataType SearchText
		{
			get => _SearchText; set { _SearchText = value; IsValid(true); }
		}
		[Category("relative url"), VariableOrValueNotEmptyRuleAttribute, VariableType(typeof(string), false, false)]
		public VariableOrValueDataType Url
		{
			get => _Url; set { _Url = value; IsValid(true); }
		}
		[VariableType(typeof(LogicBase.Components.Default.Security.ProxySecurityToken)), Category("Security")]
		public VariableOrValueDataType SecurityToken
		{
			get => _securityToken; set { _securityToken = value; IsValid(true); }
		}
		// Decides in Run whether a null service reply is accepted, and is passed to the
		// DataDefinition built in GetAddedData.
		[Category("outputs"), PropertyIndex(0)]
		public bool CanReturnNull
		{
			get => _canReturnNull; set { _canReturnNull = value; IsValid(true); }
		}
		// Names the process variable that receives the search results. An empty name fails
		// StringNotEmptyRule and makes GetAddedData declare nothing.
		[Category("outputs"), StringNotEmptyRule, Editor(typeof(VariableTypeEditor), typeof(UITypeEditor)), VariableType(typeof(UserSearchResult), true, true)]
		public string Result
		{
			get => _Result; set { _Result = value; IsValid(true); }
		}

		protected override LogicBase.Framework.InvalidReason[] RunValidation()
		{
			InvalidReasonsList b = new InvalidReasonsList();
			// Ignored usage skips the check entirely. Mandatory adds a reason using the
			// constructor's default break level, and Simple adds a Verge-level warning.
			if (_SearchText.IsFilledIn() == false &&
				_usage_Input_SearchText != WebParamUsageType.Ignored)
				if (_usage_Input_SearchText == WebParamUsageType.Mandatory)
					b.Add(new InvalidReason(this, "'SearchText' must be filled in", new string[] { "SearchText" }));
				else if (_usage_Input_SearchText == WebParamUsageType.Simple)
					b.Add(new InvalidReason(this, "'SearchText' is empty", BreakLevel.Verge, new string[] { "SearchText" }));

			return b.GetInvalidReasons();
		}

		public override void WriteToStream(ObjectWriteStream stream)
		{
			base.WriteToStream(stream);
			stream.AddValue("_Url", this._Url);
			stream.AddValue("_Timeout", this._Timeout);
			stream.AddValue("_canReturnNull", this._canReturnNull);
			stream.AddValue("_Result", this._Result);
			stream.AddValue("_usage_Input_SearchText", this._usage_Input_SearchText);
			stream.AddValue("_SearchText", this._SearchText);
			stream.AddValue("_securityToken", this._securityToken);
		}

		public override void ReadFromStream(ObjectReadStream stream)
		{
			base.ReadFromStream(stream);
			// _Url, _Timeout and _Result are read without checking for their keys. Keys checked
			// with ContainsValue may be missing, and the fields then keep their initial values:
			// CanReturnNull false, Simple usage, and newly constructed search text and token.
			this._Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
			this._Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
			if (stream.ContainsValue("_canReturnNull"))
				this._canReturnNull = stream.GetBoolean("_canReturnNull");
			this._Result = (string)stream.GetValue("_Result", typeof(string));
			if (stream.ContainsValue("_usage_Input_SearchText"))
			{
				this._usage_Input_SearchText = (WebParamUsageType)stream.GetValue("_usage_Input_SearchText", typeof(WebParamUsageType));
			}

			if (stream.ContainsValue("_SearchText"))
			{
				this._SearchText = (VariableOrValueDataType)stream.GetValue("_SearchText", typeof(VariableOrValueDataType));
			}
			if (stream.ContainsValue("_securityToken"))
				this._securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
		}

		public DataDefinition[] GetAddedData()
		{
			List<DataDefinition> ls = new List<DataDefinition>();
			// A null or empty Result name declares no variable; otherwise one variable of type
			// UserSearchResult is declared under that name.
			if (this.Result != null && this.Result != string.Empty)
			{
				ls.Add(new DataDefinition(this.Result, typeof(UserSearchResult), true, CanReturnNull));
			}
			return ls.ToArray();
		}

		public override void Run(IData data)
		{
			try
			{
				object o = null;
				// The search text is resolved before the usage check, so it is read from the
				// process data even under Ignored usage and is then replaced.
				string __SearchText = (string)this.SearchText.GetValue(data);
				if (_usage_Input_SearchText != WebParamUsageType.Ignored) {
					if (IsDebugEnabled)
					{
						if (__SearchText != null)
						{
							LogDebug(data, string.Format("Param {0} of type = {1} and value = {2}", "SearchText", typeof(string), __SearchText));
						}
						else
						{
							LogDebug(data, string.Format("Param {0} of type = {1} and value is NULL", "SearchText", typeof(string)));
						}
					}
				}
				else
				{
					// string is a reference type, so this guard never throws here, and the Ignored
					// case sends a null search text to the service.
					if (typeof(string).IsValueType)
					throw new Exception("ValueType webparam cannot be ignored");
					__SearchText = (string)o;
				}
			string __url = (string)this.Url.GetValue(data);
				if (IsDebugEnabled)
				{
					this.LogDebug(data, "Url = " + __url);
				}
			// The unboxing cast needs the resolved value to be an int; the default gives a timeout
			// of 10000.
			int __timeout = (int)this.Timeout.GetValue(data);
				if (IsDebugEnabled)
				{
					this.LogDebug(data, "Timeout = " + __timeout.ToString());
				}
			// If the token is not filled in, securityToken stays null and GetProxy is called with
			// that null token.
			LogicBase.Components.Default.Security.ProxySecurityToken securityToken = null;
				if (_securityToken.IsFilledIn())
					securityToken = (LogicBase.Components.Default.Security.ProxySecurityToken)_securityToken.GetValue(data);

				ServiceDeskDataServices.ServiceDeskDataServices proxy = (ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(ServiceDeskDataServices.ServiceDeskDataServices), securityToken);
				proxy.Url = __url;
				proxy.Timeout = __timeout;
				// The service returns an array of UserSearchResult, which is stored unchanged
				// under the Result variable name.
				SD.DataTypesCore.Data.Common.UserSearchResult[] result = proxy.SearchForUser(__SearchText);
				if (result != null)
				{
					data[this.Result] = result;
				}
				else if (!this.CanReturnNull)
				{
					// A null reply with CanReturnNull false is an error. With CanReturnNull true,
					// nothing is written, so this run does not set the Result variable.
					Exception e = new Exception("Null return is not allowed");
					// The throw below is caught by the outer catch, so with error logging enabled
					// this failure is logged here and again there before it is rethrown.
					if (this.IsErrorEnabled) LogError(data, e);
					throw e;
				}

				if (IsDebugEnabled)
				{
					this.LogDebug(data, "done!");
				}
		    }
			catch (Exception ex)
			{
				if (IsErrorEnabled)
				{
					this.LogError(data, "Exception at Run method with message :" + ex.Message);
				}
				// throw; passes the original service, cast or null-reply exception on to the
				// caller unchanged.
				throw;
			}
		}

		// These initial values are also what the fields keep when ReadFromStream finds no saved
		// key for them.
		VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);
		WebParamUsageType _usage_Input_SearchText = WebParamUsageType.Simple;
		VariableOrValueDataType _SearchText = new VariableOrValueDataType(typeof(string));

		VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));
		VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(LogicBase.Components.Default.Security.ProxySecurityToken));

		bool _canReturnNull = false;
		// Default name of the output variable, used unless the designer changes Result.
		string _Result = "SearchForUserComponentResult";
	}
}
