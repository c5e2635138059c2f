/*
 * Wraps the ServiceDesk data service's GetAllSoftwareTypes call as a single-path workflow
 * component. A designer sets the service URL, a timeout and an optional proxy security token, each
 * as a fixed value or a variable resolved from the running workflow's IData. WriteToStream and
 * ReadFromStream persist these settings under fixed string keys. At run time, Run resolves the
 * settings, builds a proxy through ProxyFactory, calls the service and stores the returned string
 * array in the data under the name held in Result. GetAddedData declares that same name, which
 * must stay in step with what Run writes.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;

using LogicBase.Core;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Framework;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Attributes.Security;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Components.Default.Security;

using LogicBase.Core.Data;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Utilities;
namespace SD.Components.ServiceCalls
{
	[Serializable]
	[ComponentCategory("ServiceDesk.Data.DataServices")]
	[PropertyPageJoin("Security", new String[] {"Client Credentials","Service Credentials", "Request", "Response", "Fault", "More Security"} )]
	[PropertyPageJoin("Params Usage", new String[] { "input params", "output params" })]
	[ServiceContext("ServiceDesk")]
	[PropertyPageJoin("Configuration", new String[] {"relative url", "headers", "inputs", "outputs"} )]
	[PropertyPageJoin("Advanced", new String[] {"Others"} )]
	[PropertyPageJoin("Directory Service", new string[] {"Session"} )]
	[PropertyPageOrder(new string[] {"Configuration", "Advanced", "Settings"})]
	public class GetAllSoftwareTypesComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded, ISinglePathComponent
	{
		// Holds either a literal Int32 or a variable reference, and Run resolves it with GetValue
		// before assigning it to proxy.Timeout. The 10000 given here is the value the proxy
		// receives unless the designer changes it.
		private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof (Int32), 10000);

		[VariableOrValueNotEmptyRule]
		[Category("Others")]
		[VariableType(typeof(Int32) )]
		
		public VariableOrValueDataType Timeout
		{
			get { return _Timeout; }
			set
			{
				_Timeout = value;		
				// Each setter in this class stores the new value and then calls IsValid(true), so
				// the component's validity is rechecked after every property edit.
				IsValid(true);
			}
		}
		
		private VariableOrValueDataType _Url =  new VariableOrValueDataType(typeof(String));

		[VariableType(typeof(String) )]
		[VariableOrValueNotEmptyRule]
		[Category("relative url")]
		public VariableOrValueDataType Url
		{
			get { return _Url; }
			set { _Url = value; IsValid(true);}
		}
		
		// This token is optional. Run reads it only when IsFilledIn() is true, and otherwise hands
		// a null token to ProxyFactory.GetProxy.
		private VariableOrValueDataType _securityToken =  new VariableOrValueDataType(typeof(LogicBase.Components.Default.Security.ProxySecurityToken));

		[VariableType(typeof(LogicBase.Components.Default.Security.ProxySecurityToken) )]
		[Category("Security")]
		public VariableOrValueDataType SecurityToken
		{
			get { return _securityToken; }
			set { _securityToken = value; IsValid(true);}
		}
		
		// When false, a null reply from the service makes Run throw instead of leaving the output
		// unset. The flag is also passed to the DataDefinition built in GetAddedData.
		private bool _canReturnNull = false;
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
		
		// Name of the workflow variable that Run writes the service result into. GetAddedData
		// declares it only when it is non-null and non-empty.
		private string _Result = "AllSoftwareTypes";
		[VariableType(typeof(String), true, true)]
		[Category("outputs")]
		[StringNotEmptyRule]
		[System.ComponentModel.Editor( typeof(VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor) )]
		public string Result
		{
			get { return _Result; }
			set
			{
				_Result = value;		
				IsValid(true);
			}
		}
		
		// This override adds no reasons of its own, so the list it returns is always empty.
		protected override InvalidReason[] RunValidation()
		{
			InvalidReasonsList invalidReasons = new InvalidReasonsList();
			
			return invalidReasons.GetInvalidReasons();
		}
		
		// The keys written here must match the ones ReadFromStream looks up. Renaming one would
		// stop saved components from loading that setting.
		public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
		{
			base.WriteToStream(stream);
			stream.AddValue("_Url", _Url);
			stream.AddValue("_Timeout", _Timeout);
			stream.AddValue("_canReturnNull", _canReturnNull);
			stream.AddValue("_Result", _Result);
			stream.AddValue("_securityToken", _securityToken);
		}
		
		public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
		{
			base.ReadFromStream(stream);
			_Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
			_Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
			// _canReturnNull and _securityToken are read only when their keys are present, so a
			// stream without them keeps the field defaults: false and an unfilled token. _Url,
			// _Timeout and _Result are read without that check.
			if (stream.ContainsValue("_canReturnNull"))
				_canReturnNull = stream.GetBoolean("_canReturnNull");
			_Result = (string)stream.GetValue("_Result", typeof(string));
			if (stream.ContainsValue("_securityToken"))
				_securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
		}
		
		public DataDefinition[] GetAddedData()
		{
			List<DataDefinition> dataDefinitions = new List<DataDefinition>();
			
			// A null or empty Result yields an empty array, so no output variable is declared.
			if (Result != null && Result != "")
			{
				dataDefinitions.Add(new DataDefinition(Result, typeof(String), true, CanReturnNull));
			}
			
			return dataDefinitions.ToArray();
		}
		
		public override void Run(IData data)
		{
			try
			{
				string UrlValue = (string)Url.GetValue(data);
				if (IsDebugEnabled)
				{
					LogDebug(data, "Url = " + UrlValue);
				}
				int TimeoutValue = (Int32)Timeout.GetValue(data);
				if (IsDebugEnabled)
				{
					LogDebug(data, "Timeout = " + TimeoutValue.ToString());
				}
				LogicBase.Components.Default.Security.ProxySecurityToken SecurityTokenLocal = null;
				if (_securityToken.IsFilledIn())
				{
					SecurityTokenLocal = (LogicBase.Components.Default.Security.ProxySecurityToken)_securityToken.GetValue(data);
					
				}
				
				
				
				// The proxy is created with the possibly null token and then given the resolved
				// URL and timeout before the service call is made.
				SD.Components.ServiceDeskDataServices.ServiceDeskDataServices proxy = (SD.Components.ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskDataServices.ServiceDeskDataServices), SecurityTokenLocal);
				proxy.Url = UrlValue;
				proxy.Timeout = TimeoutValue;
				
				string[] result = proxy.GetAllSoftwareTypes();
				
				// A non-null array is stored under the Result name. A null reply leaves the data
				// untouched when CanReturnNull is true. Otherwise an exception is logged and
				// thrown, and the catch block below then logs it a second time and rethrows it.
				if (result != null)
				{
					data[Result] = result;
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
				return;
			}
			catch (Exception ex)
			{
				if (IsErrorEnabled)
				{
					LogError(data, "Exception at Run method with message :" + ex.Message);
				}
				// The bare throw rethrows the caught exception with its original stack trace, so
				// callers see the service or proxy failure itself.
				throw;
			}
		}
		
	}
}
