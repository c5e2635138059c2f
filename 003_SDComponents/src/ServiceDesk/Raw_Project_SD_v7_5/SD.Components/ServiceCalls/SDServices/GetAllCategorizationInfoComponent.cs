/*
 * Wraps the ServiceDesk data service call GetAllCategorizationInfo as a workflow step that stores
 * the returned string array in a named workflow variable. The designer sets the service URL, the
 * timeout, an optional security token and the output variable name. WriteToStream and
 * ReadFromStream persist these settings under fixed keys, and GetAddedData declares the output
 * variable to the workflow. At run time, Run resolves the settings against the current data, gets
 * a proxy from ProxyFactory, calls the service, then either writes the result or throws when a
 * null reply is not allowed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.Services.Protocols;
using SD.DataTypesCore;
using LogicBase.Core.Data;
using LogicBase.Core.PropertySheets;
using LogicBase.Core;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Utilities;
using LogicBase.Components.Default.Security;
using LogicBase.Framework;

namespace SD.Components.ServiceCalls
{
	[ComponentCategory("ServiceDesk.Data.DataServices")]
	[PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
	[PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
	[PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" })]
	[PropertyPageJoin("Advanced", new string[] { "Others" })]
	[PropertyPageOrder(new string[] { "Configuration", "Advanced", "Settings" })]
	[PropertyPageJoin("Directory Service", new string[] { "Session" })]
	[Serializable]
	public class GetAllCategorizationInfoComponent : AbstractSinglePathProcessComponent, LogicBase.Core.ISinglePathDataAdded, LogicBase.Core.ISinglePathComponent, LogicBase.Core.IOrchestrationComponent, IValidWithNofication, IValid
	{
		// Holds either a literal int or a workflow variable, with 10000 as the literal default;
		// Run resolves it on each call and assigns it to the proxy's Timeout.
		private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);

		[VariableType(typeof(int), false, false)]
		[Category("Others")]
        [VariableOrValueNotEmptyRule]
		public VariableOrValueDataType Timeout
		{
			get { return _Timeout; }
			set { _Timeout = value; IsValid(true); }
		}

		private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));

		[VariableType(typeof(string), false, false)]
		[Category("relative url")]
        [VariableOrValueNotEmptyRule]
		public VariableOrValueDataType Url
		{
			get { return _Url; }
			set { _Url = value; IsValid(true); }
		}
		
		// Optional; when it is not filled in, Run passes a null token to ProxyFactory.GetProxy.
		private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));

		[VariableType(typeof(ProxySecurityToken))]
		[Category("Security")]
		public VariableOrValueDataType SecurityToken
		{
			get { return _securityToken; }
			set { _securityToken = value; IsValid(true); }
		}

		#region Outputs

		// When false, a null service reply makes Run throw; the value is also passed to the
		// DataDefinition built by GetAddedData.
		private bool _canReturnNull = false;

        [PropertyIndex(0)]
		[Category("outputs")]
		public bool CanReturnNull
		{
			get { return _canReturnNull; }
			set { _canReturnNull = value; IsValid(true); }
		}

		// Name of the workflow variable that receives the service result.
		private string _Result = "AllSystemTypes";

		[Category("outputs")]
		[VariableType(typeof(string), true, true)]
        [StringNotEmptyRule]
		[System.ComponentModel.Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string Result
		{
			get { return _Result; }
			set { _Result = value; IsValid(true); }
		}

		#endregion

		// Returns an empty array, so this override adds no invalid reasons of its own.
		protected override InvalidReason[] RunValidation()
		{
			InvalidReasonsList list = new InvalidReasonsList();

			return list.GetInvalidReasons();
		}

		public override void WriteToStream(ObjectWriteStream stream)
		{
			// Base fields are written first; each key below must match the key ReadFromStream
			// looks up.
			base.WriteToStream(stream);
			stream.AddValue("_Url", _Url);
			stream.AddValue("_Timeout", _Timeout);
			stream.AddValue("_canReturnNull", _canReturnNull);
			stream.AddValue("_Result", _Result);
			stream.AddValue("_securityToken", _securityToken);
		}

		public override void ReadFromStream(ObjectReadStream stream)
		{
			base.ReadFromStream(stream);
			_Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
			_Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
			// _canReturnNull and _securityToken are read only when the stream contains them, so an
			// older stream keeps the defaults: false and an unfilled token.
			if (stream.ContainsValue("_canReturnNull"))
				_canReturnNull = stream.GetBoolean("_canReturnNull");
			_Result = (string)stream.GetValue("_Result", typeof(string));
			if (stream.ContainsValue("_securityToken"))
				_securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
		}

		public DataDefinition[] GetAddedData()
		{
			List<DataDefinition> list = new List<DataDefinition>();
			// With Result set to "Categories", one string definition named "Categories" is
			// returned; a null or empty name yields an empty array, so no variable is declared.
			if (Result != null && Result != "")
				list.Add(new DataDefinition(Result, typeof(string), true, CanReturnNull));
			return list.ToArray();
		}

        public override void Run(IData data)
        {
            try
            {
                // A cast throws if the resolved value is not a string or an int; that exception
                // passes through the catch below and is logged there.
                string url = (string) Url.GetValue(data);

                if (base.IsDebugEnabled)
                {
                    base.LogDebug(data,"Url = " + url);
                }

                int timeout = (int) Timeout.GetValue(data);
               
                if (base.IsDebugEnabled)
                {
                    base.LogDebug(data,"Timeout = " + timeout.ToString());
                }

                ProxySecurityToken securityToken = null;
                if (_securityToken.IsFilledIn())
                {
                    securityToken = (ProxySecurityToken)_securityToken.GetValue(data);
                }

                ServiceDeskDataServices.ServiceDeskDataServices proxy = (ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(ServiceDeskDataServices.ServiceDeskDataServices), securityToken);
                proxy.Url = url;
                proxy.Timeout = timeout;


                String[] results = proxy.GetAllCategorizationInfo();

                // Any non-null array is stored under the Result name, even an empty one; a null
                // reply with CanReturnNull true writes nothing to data.
                if (results != null)
                {
                    data[Result] = results; 
                }
                else
                {
                    if (!CanReturnNull)
                    {
                        Exception nullException = new Exception("Null return is not allowed");
                        if (base.IsErrorEnabled)
                            base.LogError(data, nullException);
                        throw nullException;
                    }
                }
                if (base.IsDebugEnabled)
                {
                    base.LogDebug(data,"done!");
                }
            }
            catch (Exception ex)
            {
                if (base.IsErrorEnabled)
                {
                    base.LogError(data, "Exception at Run method with message :" + ex.Message);
                }
                // The exception is rethrown with its original stack trace, so the caller still
                // sees the failure after it is logged.
                throw;
            }
        }
	}
}
