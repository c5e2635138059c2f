/*
 * Workflow component that asks the ServiceDeskDataServices web service to trigger an inventory for
 * the references of a process, identified by a tracking ID resolved from the process data. Run
 * resolves the URL, timeout and optional security token, sets up a ProxyFactory proxy with them
 * and calls TriggerInventoryForReferences. Nothing from the call is written back to the process
 * data. WriteToStream and ReadFromStream persist the four settings under matching keys.
 */
using System;

using System.Drawing.Design;

using System.ComponentModel;

using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities;

using LogicBase.Framework;

using LogicBase.Components.Default.Security;
using SD.Components.ServiceDeskDataServices;

namespace SD.Components.ServiceCalls
{
	[ComponentCategoryAttribute("ServiceDesk.Data.DataServices")]
    [PropertyPageJoinAttribute("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" }), PropertyPageJoinAttribute("Advanced", new string[] { "Others" }), PropertyPageJoinAttribute("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" }), PropertyPageJoinAttribute("Params Usage", new string[] { "input params", "output params" }), PropertyPageJoinAttribute("Directory Service", new string[] { "Session" })]
    [PropertyPageOrder(new string[] { "Configuration", "Advanced", "Settings" })]
    [Serializable]
    [LogicBase.Core.Licensing.New.Attributes.ServiceContext("ServiceDesk")]
    public class TriggerInventoryForMyProcessReferences : AbstractSinglePathProcessComponent, IStorable
	{
		[VariableOrValueNotEmptyRuleAttribute, VariableType(typeof(int), false, false), Category("Others")]
		public VariableOrValueDataType Timeout
		{
			get { return _Timeout; }
			set { _Timeout = value; IsValid(true); }
		}

		[Category("relative url")]
		[VariableOrValueNotEmptyRuleAttribute, VariableType(typeof(string), false, false)]
		public VariableOrValueDataType Url
		{
			get { return _Url; }
			set { _Url = value; IsValid(true); }
		}

		// Unlike the other setters, this one does not call IsValid, so changing the tracking ID
		// does not trigger validation again; the property also has no Category.
		[VariableType(typeof(string))]
		public LogicBase.Core.Data.DataTypes.VariableOrValueDataType MyProcessTrackingID
		{
			get { return _myProcessTrackingID; }
			set { _myProcessTrackingID = value; }
		}

		[VariableType(typeof(LogicBase.Components.Default.Security.ProxySecurityToken)), Category("Security")]
		public VariableOrValueDataType SecurityToken
		{
			get { return _securityToken; }
			set { _securityToken = value; IsValid(true); }
		}

		// Initial values: a timeout of 10000 and newly constructed URL, tracking ID and token
		// values. ReadFromStream keeps the last two when their keys are absent.
		VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);
		VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));
		LogicBase.Core.Data.DataTypes.VariableOrValueDataType _myProcessTrackingID = new VariableOrValueDataType(typeof(string));

		VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(LogicBase.Components.Default.Security.ProxySecurityToken));

		protected override LogicBase.Framework.InvalidReason[] RunValidation()
		{
			// No checks are made here, so RunValidation always returns an empty set of reasons.
			InvalidReasonsList b = new InvalidReasonsList();
			return b.GetInvalidReasons();
		}

		public override void WriteToStream(ObjectWriteStream stream)
		{
			base.WriteToStream(stream);
			stream.AddValue("_Url", this._Url);
			stream.AddValue("_Timeout", this._Timeout);
			stream.AddValue("_myProcessTrackingID", this._myProcessTrackingID);
			stream.AddValue("_securityToken", this._securityToken);
		}

		public override void ReadFromStream(ObjectReadStream stream)
		{
			base.ReadFromStream(stream);
			this._Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
			this._Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
			// The tracking ID and token keys may be missing from saved data, while Url and Timeout
			// are read without a key check.
			if (stream.ContainsValue("_myProcessTrackingID"))
				this._myProcessTrackingID = stream.GetValue<LogicBase.Core.Data.DataTypes.VariableOrValueDataType>("_myProcessTrackingID");
			if (stream.ContainsValue("_securityToken"))
				this._securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
		}

		public override void Run(IData data)
		{
			try
			{
				string __url = (string)this.Url.GetValue(data);
				if (IsDebugEnabled)
				{
					this.LogDebug(data, "Url = " + __url);
				}
				// The resolved timeout must unbox to int; the default is 10000.
				int __timeout = (int)this.Timeout.GetValue(data);
				if (IsDebugEnabled)
				{
					this.LogDebug(data, "Timeout = " + __timeout.ToString());
				}
				LogicBase.Components.Default.Security.ProxySecurityToken securityToken = null;
				// If the token is not filled in, a null token is passed to ProxyFactory.GetProxy.
				if (_securityToken.IsFilledIn())
					securityToken = (LogicBase.Components.Default.Security.ProxySecurityToken)_securityToken.GetValue(data);

				ServiceDeskDataServices.ServiceDeskDataServices proxy = (ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(ServiceDeskDataServices.ServiceDeskDataServices), securityToken);
				proxy.Url = __url;
				proxy.Timeout = __timeout;
				// The tracking ID is resolved as a string and passed unchanged as the reference
				// ID; it is not checked for null or empty here.
				string referenceId = (string)_myProcessTrackingID.GetValue(data);
				// Nothing from this call is stored in the process data, and the single outgoing
				// path follows.
				proxy.TriggerInventoryForReferences(referenceId);
				if (IsDebugEnabled)
				{
					this.LogDebug(data, "done!");
				}
			}
			catch (Exception ex)
			{
				// Errors are logged only when error logging is enabled, but they are always
				// rethrown to the caller.
				if (IsErrorEnabled)
				{
					this.LogError(data, "Exception at Run method with message :" + ex.Message);
				}
				throw;
			}
		}
	}
}
