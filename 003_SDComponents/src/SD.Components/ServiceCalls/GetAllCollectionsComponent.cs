/*
 * Calls the service desk data service's GetAllCollections operation during a workflow step and
 * stores the returned string array in the process data. Run resolves Url, Timeout and
 * SecurityToken against the run's data, gets a proxy from ProxyFactory, configures it, and writes
 * the reply under the variable named by Result. WriteToStream and ReadFromStream persist the same
 * five fields under matching keys. GetAddedData declares the output variable so later steps can
 * see it. CanReturnNull decides whether a null reply is accepted or raised as an error.
 */
#pragma warning disable 1591
using System;
using LogicBase.Core;
using System.ComponentModel;
using System.Xml.Serialization;
using LogicBase.Framework;
using System.Collections.Generic;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Data;
using LogicBase.Core.Utilities;
using LogicBase.Core.Data.DataTypes;
namespace SD.Components.ServiceCalls {
[Serializable]
[PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
[PropertyPageJoin("Advanced", new string[] { "Others" })]
[PropertyPageOrder(new string[] { "Configuration", "Advanced", "Settings" })]
[PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" })]
[PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
[PropertyPageJoin("Directory Service", new string[] { "Session" })]
[BrarezaPublisher()]
[ComponentCategory("ServiceDesk.Data.DataServices")]
public class GetAllCollectionsComponent : AbstractSinglePathProcessComponent {
		// The default of 10000 is handed unchanged to the proxy's Timeout in Run. Whatever this
		// resolves to must be a boxed Int32, or the unboxing cast in Run throws
		// InvalidCastException.
		private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);
[Category("relative url")]
		[VariableType(typeof (System.String), false, false )]
		[VariableOrValueNotEmptyRule()]
		public VariableOrValueDataType Url { 
				get { return _Url; }
				// Each setter calls IsValid(true) right after the assignment, so every property
				// edit goes through the component's validity check.
				set { _Url = value; this.IsValid(true);}
		}
		private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof( System.String));
[Category("Others")]
		[VariableType(typeof(System.Int32), false, false )]
		[VariableOrValueNotEmptyRule()]
		public VariableOrValueDataType Timeout {
				get { return _Timeout; }
				set { _Timeout = value; IsValid(true);}
		}
		[Category("Security")]
		[VariableType(typeof (LogicBase.Components.Default.Security.ProxySecurityToken))]
		public VariableOrValueDataType SecurityToken {
						get {return _securityToken;}
						set {_securityToken = value; this.IsValid(true);}
		}
		private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof (LogicBase.Components.Default.Security.ProxySecurityToken));
		// When false, a null reply from the service makes Run throw. When true, a null reply
		// leaves the output variable unwritten.
		private bool _canReturnNull = false;
[Category("outputs")]
		[PropertyIndex(0)]
		public bool CanReturnNull {
			get{return _canReturnNull;}
			set{_canReturnNull = value; this.IsValid(true);}
		}
		// Name of the process variable that Run writes and GetAddedData declares. If it is null or
		// empty, GetAddedData declares nothing.
		private string _Result = "GetAllCollectionsComponentResult";
[Category("outputs")]
		[VariableType(typeof(string), true, true)]
		[StringNotEmptyRule()]
		[System.ComponentModel.Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string Result { get{return _Result;} set{_Result = value; this.IsValid(true);} }

		
		protected override InvalidReason[] RunValidation() {
			InvalidReasonsList invalidReasons = new InvalidReasonsList();

			return invalidReasons.GetInvalidReasons();
		}
		
		/// <summary>
		///	Writes the current state of the component into the stream
		/// </summary>
		/// <param name="stream">an <see cref="ObjectWriteStream"/> in which this component should be store</param>
		public override void WriteToStream(ObjectWriteStream stream) {
			base.WriteToStream(stream);
            
			// These keys must match the ones read back in ReadFromStream, or a saved component
			// loses the value when it is reloaded.
			stream.AddValue("_Url", _Url);
			stream.AddValue("_Timeout", _Timeout);
			stream.AddValue("_canReturnNull", _canReturnNull);
			stream.AddValue("_Result", _Result);
            stream.AddValue("_securityToken", _securityToken);
		}
            
		/// <summary>
		///	Constructs the component from the stream
		/// </summary>
		/// <param name="stream">an <see cref="ObjectReadStream"/> from which this component should be read</param>
		public override void ReadFromStream(ObjectReadStream stream) {
			base.ReadFromStream(stream);
            
			_Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
			_Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
			// Only _canReturnNull and _securityToken are guarded by ContainsValue. When those keys
			// are absent, the fields keep their initializer values (false and an empty token).
			// _Url, _Timeout and _Result are read without a check.
			if(stream.ContainsValue("_canReturnNull")) _canReturnNull = stream.GetBoolean("_canReturnNull");
			_Result = (string)stream.GetValue("_Result", typeof(string));
            if (stream.ContainsValue("_securityToken")) _securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
		}

		#region ISinglePathDataAdded Members

		public DataDefinition[] GetAddedData() 
		{
			List<DataDefinition> defs = new List<DataDefinition>();

			if(Result != null && Result != "")
			{
				// The flag after the type repeats the first flag of Result's VariableType
				// attribute, and CanReturnNull becomes the definition's last argument.
				defs.Add(new DataDefinition(Result, typeof(System.String), true, CanReturnNull));
			}
			
			return defs.ToArray();		}

		#endregion

		#region ISinglePathComponent Members

		public override void Run(LogicBase.Core.Data.IData data) 
		{
			try 
			{
				String Url_Value = (String)Url.GetValue(data);
				if (base.IsDebugEnabled) 
				{
					this.LogDebug(data, "Url = " + Url_Value);
				}
				Int32 Timeout_Value = (Int32)Timeout.GetValue(data);
				if (base.IsDebugEnabled) 
				{
					this.LogDebug(data, "Timeout = " + Timeout_Value.ToString());
				}

                LogicBase.Components.Default.Security.ProxySecurityToken proxySecurityToken = null;
                // With no token configured, proxySecurityToken stays null, and that null is what
                // ProxyFactory receives.
                if (_securityToken.IsFilledIn())
                {
                    proxySecurityToken = (LogicBase.Components.Default.Security.ProxySecurityToken)_securityToken.GetValue(data);
                }

                SD.Components.ServiceDeskDataServices.ServiceDeskDataServices _proxy = (SD.Components.ServiceDeskDataServices.ServiceDeskDataServices)LogicBase.Core.Utilities.ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskDataServices.ServiceDeskDataServices), proxySecurityToken);

                _proxy.Url = Url_Value;
                _proxy.Timeout = Timeout_Value;
                
				// A non-null array, for example one with three names, is stored as-is under the
				// Result variable. A null reply falls to the CanReturnNull check below.
				String[] _GetAllCollectionsResult = _proxy.GetAllCollections();

				if(_GetAllCollectionsResult != null) 
				{
					data[Result] = _GetAllCollectionsResult;
				}
				else 
				{
					if (CanReturnNull == false) 
					{
						// This exception is logged here and then also passes through the catch
						// below, which logs its message again before rethrowing.
						Exception e = new Exception("Null return is not allowed");
						if (base.IsErrorEnabled) { this.LogError(data, e); }
						throw e;
					}
				}

				if (base.IsDebugEnabled) 
				{
					this.LogDebug(data, "done!");
				}
			}
			catch (Exception e) 
			{
				if (base.IsErrorEnabled) 
				{
					this.LogError(data, "Exception at Run method with message :" + e.Message);
				}
				// The bare throw keeps the original stack trace, so the caller sees the service,
				// cast or null-return exception unchanged.
				throw;
			}
		}
		#endregion
	}
}
