/*
 * Calls a data service's GetCurrencyTypes operation and stores the returned Currency array in the
 * workflow data under a configurable variable name. The designer-edited settings are persisted
 * through WriteToStream and ReadFromStream under matching keys. GetAddedData tells the framework
 * which variable Run will add. At run time, Run resolves the url, timeout and optional security
 * token from the current data, gets a proxy from ProxyFactory, makes the call, and either stores
 * the result or throws when a null return is not allowed. Any failure is logged and rethrown to
 * the caller.
 */
using System;
using System.Collections.Generic;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Framework;
using System.ComponentModel;
using LogicBase.Core.Data.DataTypes;
using System.Drawing.Design;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.PropertySheets;
using LogicBase.Components.Default.Security;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using LogicBase.Core.Utilities;

using System.Security.Cryptography.X509Certificates;

using SD.Components.ServiceDeskDataServices;
using SD.DataTypesCore.Data;
using SD.DataTypesCore.Data.Change;
namespace SD.Components.ServiceCalls
{	
	[Serializable,
	PropertyPageJoin("Configuration", "relative url", "headers", "inputs", "outputs"),
    PropertyPageJoin("Advanced", "Others"),
	BrarezaPublisher()
	, PropertyPageJoin("Params Usage", "input params", "output params")
    , PropertyPageJoin("Directory Service", "Session")
    , PropertyPageOrder("Configuration", "Advanced","Settings")
	, PropertyPageJoin("Security", "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security"),
    ComponentCategory("ServiceDesk.Data.DataServices")]
	public class GetCurrencyTypesComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded 
	{
		/// <summary>
		/// Defaults to 10000 and is passed unchanged to the proxy's Timeout property in Run.
		/// </summary>
		VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);
		VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));
		VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
		bool _canReturnNull = false;
		/// <summary>
		/// Default output variable name; GetAddedData declares nothing if it is null or empty.
		/// </summary>
		string _Result = "GetCurrencyTypesComponentResult";
		
		public GetCurrencyTypesComponent()
		{
			// The localhost default is applied only while designing, so a component created at run
			// time keeps whatever Url was configured or deserialized.
			if (DesignMode.IsInDesignMode)
			{
				this.Url.DefaultValue = "http://localhost/SD.DataServices/ServiceDeskDataServices.asmx";
			}
		}

		[Category("Others"),
		VariableOrValueNotEmptyRule(),
		VariableType(typeof(int), false, false)
		]
		public VariableOrValueDataType Timeout
		{
			get
			{
				return _Timeout;
            }
			set
			{
				// Each setter calls IsValid(true) so the component is revalidated as soon as a
				// setting changes.
				_Timeout = value;
				IsValid(true);
			}
		}
		
		[Category("relative url"),
		VariableOrValueNotEmptyRule(),
		VariableType(typeof(string), false, false)
		]
		public VariableOrValueDataType Url
		{
			get
			{
				return _Url;
			}
			set
			{
				_Url = value;
				IsValid(true);
			}
		}
        [Category("Security")
            , VariableType(typeof(ProxySecurityToken))
        ]
        public VariableOrValueDataType SecurityToken
        {
            get { return _securityToken; }
            set
            {
                _securityToken = value;
                this.IsValid(true);
            }
        }

		#region returning settings

		[Category("outputs"), PropertyIndex(0)]
		public bool CanReturnNull
		{
			get
			{
				return _canReturnNull;
			}
			set
			{
				_canReturnNull = value;
				IsValid(true);
			}
		}

		#endregion

		#region return values


		[Category("outputs"),
		 Editor(typeof(VariableTypeEditor), typeof(UITypeEditor)),
		 StringNotEmptyRule(),
         VariableType(typeof(Currency), true, true)
		 ]
		public string Result
		{
			get
			{
				return _Result;
			}
			set
			{
				_Result = value;
				IsValid(true);
			}
		}
		
		#endregion
		

		/// <summary>
		/// Adds no reasons of its own, so this method always returns an empty set.
		/// </summary>
		protected override InvalidReason[] RunValidation()
		{

			InvalidReasonsList invalidReasons = new InvalidReasonsList();
			
			
			return invalidReasons.GetInvalidReasons();
		}

        #region Serilization

		public override void WriteToStream(ObjectWriteStream stream)
		{
			base.WriteToStream(stream);
			stream.AddValue("_Url", _Url);
			stream.AddValue("_Timeout", _Timeout);
			stream.AddValue("_canReturnNull", _canReturnNull);
			stream.AddValue("_Result", _Result);
			stream.AddValue("_securityToken", _securityToken);
        }
		
		/// <summary>
		/// Keys must match those used in WriteToStream; _canReturnNull and _securityToken are read
		/// only when present, otherwise their field initializers stay in effect (false and an empty
		/// token holder).
		/// </summary>
		public override void ReadFromStream(ObjectReadStream stream)
		{
			base.ReadFromStream(stream);
			_Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
			_Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
			if (stream.ContainsValue("_canReturnNull"))
				this._canReturnNull = stream.GetBoolean("_canReturnNull");
			_Result = (string)stream.GetValue("_Result", typeof(string));
			if (stream.ContainsValue("_securityToken"))
				_securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
			
		}

        #endregion

        #region ISinglePathDataAdded Members

        public DataDefinition[] GetAddedData()
        {

           List<DataDefinition> dd = new List<DataDefinition>();
           // Only a non-empty name produces a declaration; with Result set to "" the returned
           // array is empty.
           if (this.Result != null && this.Result != "")
           {
               // The declared nullability follows CanReturnNull, matching Run, which leaves the
               // variable unset on a null result only when that flag is true.
               dd.Add(new DataDefinition(this.Result, typeof(Currency), true, this.CanReturnNull));
           }
           return dd.ToArray();
        }

        #endregion

		public override void Run(IData data)
		{
			try
			{

                #region Setting the timeout and url variables
                string url = (string)Url.GetValue(data);
                if (IsDebugEnabled) { base.LogDebug(data, "Url = " + url); }
                
                int timeout = (int)Timeout.GetValue(data);
                if (IsDebugEnabled) { base.LogDebug(data, "Timeout = " + timeout.ToString()); }

                #endregion

                #region Setting the security object
                ProxySecurityToken proxySecurityToken = null;
                // When no token is configured, null is passed to ProxyFactory.GetProxy.
                if (_securityToken.IsFilledIn())
                    proxySecurityToken = (ProxySecurityToken)_securityToken.GetValue(data);
                #endregion

				// make the call
				ServiceDeskDataServices.ServiceDeskDataServices svc = (ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(ServiceDeskDataServices.ServiceDeskDataServices), proxySecurityToken);

                
                // Url and timeout are set on the proxy for each call, so values resolved from the
                // current data are used every time Run executes.
                svc.Url = url;
                svc.Timeout = timeout;

                Currency[] resultObj = svc.GetCurrencyTypes();
                if (resultObj != null)
                {
                    data[Result] = resultObj;
                }
                else
                {
                    // With CanReturnNull true, a null result writes nothing, so data[Result] keeps
                    // any earlier value or stays absent.
                    if (!CanReturnNull)
                    {
                        Exception ex = new Exception("Null return is not allowed");
                        if (IsErrorEnabled) base.LogError(data, ex);
                        throw ex;
                    }
                }
                
				if (IsDebugEnabled) { base.LogDebug(data, "done!"); }
			}
			catch (Exception ex)
			{
				// Only the message is logged here, and the bare throw keeps the original stack
				// trace; the null-return exception is therefore logged twice, once above and once
				// here.
				if (IsErrorEnabled) base.LogError(data, "Exception at Run method with message :" + ex.Message);
				throw;
			}
		}
	}
	
}
