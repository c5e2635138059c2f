using System;
using System.IO;
using System.ComponentModel;
using System.Drawing.Design; 
using LogicBase.Core;
using LogicBase.Core.ManagerServiceProxies;
using LogicBase.Framework;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Components.Default.Security;
using LogicBase.Core.Utilities;

namespace SD.Components.ServiceCalls
{
  /// <summary>
  /// Implements functinality for http request type controls.
  /// </summary>
  [Serializable]
	[LogicBase.Core.PropertySheets.PropertyPageJoin("Directory Service", new string[] { "Session" })]
	[LogicBase.Core.PropertySheets.PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
	[LogicBase.Core.PropertySheets.PropertyPageOrder(new string[] { "Configuration", "Advanced", "Settings" })]
	[BrarezaPublisher]
	[ComponentCategory("ServiceDesk.Processconnectors")]
	[ComponentName("Get Department for User")]
	[LogicBase.Core.PropertySheets.PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
	[LogicBase.Core.PropertySheets.PropertyPageJoin("Advanced", new string[] { "Others" })]
	[LogicBase.Core.PropertySheets.PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" })]
	public class GetDepartmentforUserComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded
	{
	
#pragma warning disable 0109
	public override void WriteToStream(ObjectWriteStream stream)
	{
			base.WriteToStream(stream);
			stream.AddValue("_Url", _Url);
			stream.AddValue("_Timeout", _Timeout);
			stream.AddValue("_canReturnNull", _canReturnNull);
			stream.AddValue("_Result", _Result);
				stream.AddValue("_usage_Input_UserID", _usage_Input_UserID);
			stream.AddValue("_UserID", _UserID);
				stream.AddValue("_securityToken", _securityToken);


	}
	// _Url, _Timeout and _Result must be present in the stream. The other keys are optional; a
	// missing one keeps the field initializer, for example UseForceExplicit for the UserID usage.
	public override void ReadFromStream(ObjectReadStream stream)
	{
		base.ReadFromStream(stream);
		_Url = (VariableOrValueDataType) stream.GetValue("_Url", typeof(VariableOrValueDataType));
		_Timeout = (VariableOrValueDataType) stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
		if (stream.ContainsValue("_canReturnNull"))
			_canReturnNull = stream.GetBoolean("_canReturnNull");
		_Result = (string)stream.GetValue("_Result", typeof(string));
		if(stream.ContainsValue("_usage_Input_UserID"))
		{	_usage_Input_UserID = (WebParamUsageType)stream.GetValue("_usage_Input_UserID", typeof(WebParamUsageType));;}
		if(stream.ContainsValue("_UserID"))
		{	_UserID = (VariableOrValueDataType)stream.GetValue("_UserID", typeof(VariableOrValueDataType));; ;}
		if (stream.ContainsValue("_securityToken"))
			_securityToken = (VariableOrValueDataType) stream.GetValue("_securityToken", typeof(VariableOrValueDataType));

	}
#pragma warning restore 0109	
	
	
	#region Private members
	/// <summary>
	/// Timeout backing variable.
	/// </summary>
	VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);

	/// <summary>
	/// Usage of input param UserID value.
	/// </summary>
    WebParamUsageType _usage_Input_UserID = WebParamUsageType.UseForceExplicit;
	/// <summary>
	/// Type of parameter is string. Input parameter.
	/// Ac string specifying the empolyee user id.
	///
	/// Optional: Yes
	/// </summary>
	VariableOrValueDataType _UserID = new VariableOrValueDataType(typeof(string));

	
	/// <summary>
	/// Url backing variable.
	/// </summary>
	VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));

	
	/// <summary>
	/// Security token backing variable
	/// </summary>
	VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));

	/// <summary>
	/// True if function can return null
	/// </summary>
	bool _canReturnNull = false;
    
	/// <summary>
	/// Type of parameter is SD.DataTypesCore.Data.Common.DepartmentSearchResult. Output parameter.
	/// The department found for the user
	/// </summary>
	string _Result = "GetDepartmentforUserComponentResult";
    #endregion
	

	// The sample URL is applied only in the designer. At run time Url comes from stored settings.
	public GetDepartmentforUserComponent() : base()
	{
	
		        
		// Check IsInDesignMode
		if( DesignMode.IsInDesignMode )
		{
							Url.DefaultValue = @"http://203.0.113.10/SD.DataServices/ServiceDeskDataServices.asmx";
					}


		
	}

			/// <summary>
		/// Timeout value. Type = VariableOrValueDataType. 
		/// </summary>

		[Category("Others")]
		[VariableType(typeof(int), false, false)]
		[LogicBase.Core.Data.DataTypes.VariableOrValueNotEmptyRule]
		public VariableOrValueDataType Timeout
		{
			get
			{
				
				return this._Timeout;
			}
			set
			{
				this._Timeout = value;
				IsValid(true);
			}
		}

			/// <summary>
		/// Usage of param UserID 
		/// </summary>

		[System.ComponentModel.DisplayName("UserID")]
		[Category("input params")]
		[LogicBase.Core.PropertySheets.PropertyEditor(typeof(LogicBase.Core.Utilities.PropertySheets.RadioButtonGroup))]
		public WebParamUsageType Usage_Input_UserID
		{
			get
			{
				return _usage_Input_UserID;
			}
			set
			{
				this._usage_Input_UserID = value;
				IsValid(true);
			}
		}
	
	 
		// UserID
		/// <summary>
		/// Parameter can only be hidden if not required.
		/// </summary>

		[VariableType(typeof(string), false, false)]
		[LogicBase.Core.Utilities.PropertySheets.HideIfValueIs("Usage_Input_UserID", WebParamUsageType.UseHidden)]
		[Category("inputs")]
		public VariableOrValueDataType UserID
		{
			get
			{	
				
				return this._UserID;
			}
			set
			{
				this._UserID = value;
				IsValid(true);
			}
		}

	
		/// <summary>
		/// Url . Type = VariableOrValueDataType. Final Url value when making the request.
		/// </summary>

		[Category("relative url")]
		[VariableType(typeof(string), false, false)]
		[LogicBase.Core.Data.DataTypes.VariableOrValueNotEmptyRule()]
		public VariableOrValueDataType Url
		{
			get
			{
				
				return this._Url;
			}
			set
			{
				this._Url = value;
				IsValid(true);
			}
		}

		
		[VariableType(typeof(LogicBase.Components.Default.Security.ProxySecurityToken))]
        [Category("Security")]
        public VariableOrValueDataType SecurityToken 
		{
			get 
			{ 
				return _securityToken; 
			}
			set 
			{ 
				_securityToken = value; 
				IsValid(true); 
			}
		}
		/// <summary>
		/// Handles if the framework supports a null return value for this component.
		/// This code implementation return not null result generally, but if the backend
		/// component support null return value, things works
		/// differently.
		/// </summary>
		[Category("outputs")]
		[LogicBase.Core.PropertySheets.PropertyIndex(0)]
		// IMPORTANT: CanReturnNull should alway be indexed in Output category!!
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
	
		// Result
		[Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(UITypeEditor))]
        [VariableType(typeof(SD.DataTypesCore.Data.Common.DepartmentSearchResult), false, true)]
        [Category("outputs")]
		[StringNotEmptyRule()]
		public string Result
		{
			get
			{
								
				return this._Result;
			}
			set
			{
				this._Result = value;
				IsValid(true);
			}
		}
		

	#region Overrided method RunValidation
		// Only UserID is checked, and only when it is not filled in. UseForce adds a reason with
		// the default break level, UseForceExplicit adds a NoBreak message, and UseHidden adds
		// nothing.
		protected override InvalidReason[] RunValidation()
		{	
			InvalidReasonsList reasons = new InvalidReasonsList();

				// UserID
		 
		
		if(!(_UserID.IsFilledIn()))
		{
		 	
		if( _usage_Input_UserID == WebParamUsageType.UseForce)
		{
			reasons.Add(new
				InvalidReason(this,
					"'UserID' must be filled in",
					new string[] {"UserID"}));

		}
		else if( _usage_Input_UserID == WebParamUsageType.UseForceExplicit)
		{// Must show message!
			reasons.Add(new
				InvalidReason(this,
					"'UserID' is empty",
					BreakLevel.NoBreak,
					new string[] {"UserID"}));

		}
		
		
		}

		

		
						
			return reasons.GetInvalidReasons();
		}
		#endregion
	
	
		#region Storable implementation
		public LogicBase.Core.Data.DataDefinition[] GetAddedData()
		{	
			System.Collections.Generic.List<LogicBase.Core.Data.DataDefinition> list = new System.Collections.Generic.List<LogicBase.Core.Data.DataDefinition>();
			
		
		
			// No output is declared when Result is null or empty.
			if(Result != null && Result != "")
			{
                list.Add(new LogicBase.Core.Data.DataDefinition(this.Result, typeof(SD.DataTypesCore.Data.Common.DepartmentSearchResult), false, CanReturnNull));
			}
						return list.ToArray();
		}
		#endregion
	
	
	
	#region Run
		// Reads UserID, Url, Timeout and the token from this run's data, calls
		// GetDepartmentforUser, and stores the DepartmentSearchResult under Result.
		public override void Run(IData data)
		{
			try 
			{
		object UserIDValue = UserID.GetValue(data);
		// A filled value that is not a string throws InvalidCastException here. An unset value
		// gives null.
		string UserIDParam = (string)UserIDValue;
		// With UseHidden the service receives null, whatever UserID holds; the value is still read
		// above.
		if(_usage_Input_UserID == WebParamUsageType.UseHidden )
		{
			// constructor should never have loaded UseHidden if 
			// UserID is Required!
			if(typeof(string).IsValueType)
				throw new Exception("ValueType webparam cannot be ignored");
			UserIDParam = null;
			
		}
		else
		{
			if(base.IsDebugEnabled)
			{
				if(UserIDParam != null)
					base.LogDebug(data, String.Format("Param {0} of type = {1} and value = {2}", "UserID", typeof(string), UserIDParam));
				else
					base.LogDebug(data, String.Format("Param {0} of type = {1} and value is NULL", "UserID", typeof(string) ));
			}
		}

		string UrlParam = (string)Url.GetValue(data);

		if(base.IsDebugEnabled)
		{
			
			base.LogDebug(data, "Url = " +  UrlParam);
		}

		
		

		int TimeoutParam = (int)Timeout.GetValue(data);

		if(base.IsDebugEnabled)
		{
			
			base.LogDebug(data, "Timeout = " +  TimeoutParam.ToString());
		}

		
		// An unfilled security token leaves null, and that null is handed to ProxyFactory as is.
		ProxySecurityToken proxySecurityToken = null;
		if(_securityToken.IsFilledIn())
			proxySecurityToken = (ProxySecurityToken)_securityToken.GetValue(data);

		// Make an instance of the required webservice
		SD.Components.ServiceDeskDataServices.ServiceDeskDataServices myWebService =
			(SD.Components.ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskDataServices.ServiceDeskDataServices), proxySecurityToken);

		// Configure the instance with the url and timeout settings
		myWebService.Url = UrlParam;
		myWebService.Timeout = TimeoutParam;
		// 
		// The actual call to the webservice made gere.
		//
		
		SD.DataTypesCore.Data.Common.DepartmentSearchResult OperationResult =
			myWebService.GetDepartmentforUser(UserIDParam);
		// All the returned objects in the out-params and the
		// return value, are passed to the SingleDataManager
		// for storage.
		if(OperationResult != null)
		{
			data[Result] = OperationResult;
		}
		else
		{	// Service returned NULL
			// When CanReturnNull is on, a null answer writes nothing and the variable keeps its
			// earlier value. Otherwise the run fails, and the exception is logged here and again
			// in the catch below.
			if(!CanReturnNull)
			{
				Exception exception = new Exception("Null return is not allowed");
				if(IsErrorEnabled)
					base.LogError(data, exception);
				throw exception;
			}
		}
		

		if(base.IsDebugEnabled)
		{
			
			base.LogDebug(data, "done!");
		}
		
			}
			catch(Exception exc)
			{
				if(IsErrorEnabled)
				{
					base.LogError(data,  "Exception at Run method with message :" + exc.Message);
				}
				// Rethrows the original exception after logging, so its stack trace is kept.
				throw;
			}
		}
	#endregion
	
	
	
	
	}
	
}
