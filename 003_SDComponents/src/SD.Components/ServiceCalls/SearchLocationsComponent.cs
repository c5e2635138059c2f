using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Web.Services.Protocols;

using LogicBase.Components.Default.Security;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Security;
using LogicBase.Core.Utilities;
using LogicBase.Framework;

namespace SD.Components.ServiceCalls
{
	/// <summary>
	/// This component wraps the web service call to SearchLocations on the deployed ServicedeskDataServices web service
	/// </summary>
	[ComponentCategory("ServiceDesk.Data.DataServices")]
	[PropertyPageJoin("Directory Service", new string[] { "Session" })]
	[PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
	[PropertyPageJoin("Advanced", new string[] { "Others" })]
	[PropertyPageJoin("Security", new string[] { "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security" })]
	[PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
	[PropertyPageOrder(new string[] { "Configuration", "Advanced", "Settings" })]
	[Serializable]
	public class SearchLocationsComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded
	{
		// Global Variables
        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(System.Int32), (Object)System.Int32.Parse("10000"));
        private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(System.String));
        // The search text is stored in streams under the key "_searchText", not under this field
        // name.
        private VariableOrValueDataType textToFind = new VariableOrValueDataType(typeof(System.String));
        private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));
        // Stays false unless set or read from a stream. While false, a null search reply makes Run
        // fail.
        private bool _canReturnNull = false;
        // Outputs
        private string _Result = "SearchResult";
		/// <summary>
		/// Initializes a new class of type SearchLocationsComponent
		/// </summary>
		public SearchLocationsComponent() : base()
		{

		}

		#region Properties

		/// <summary>
		/// This attribute specifies the time in milliseconds for the communication with the web service 
		/// </summary>
		/// 
		[VariableOrValueNotEmptyRule()]
		[VariableType(typeof(System.Int32), false, false)]
		[System.ComponentModel.Category("Others")]
		public VariableOrValueDataType Timeout 
		{
			get 
			{
				return _Timeout; 
			}

			set 
			{
				_Timeout = value; 
				IsValid(true);
			}
		}
		
		// Inputs

		/// <summary>
		/// This attribute specifies the url of the web service, used while performing the communication with the web service.
		/// </summary>
	
		[System.ComponentModel.Category("relative url")]
		[VariableType(typeof (System.String), false, false)]
		[VariableOrValueNotEmptyRule()]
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

		/// <summary>
		/// This column specifies the name of the DataItem that holds the credential to be uesd under the session.
		/// </summary>
		
		[System.ComponentModel.Category("Security")]
		[VariableType(typeof(ProxySecurityToken))]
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


		// Outputs


		/// <summary>
		/// This attribute specifies if the no results should be added as data or not
		/// </summary> 
		/// 
		[System.ComponentModel.Category("outputs")]
		[PropertyIndex(0)]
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

		/// <summary>
		/// This attribute specifies the text to be used during the search 
		/// </summary>
	
		[System.ComponentModel.Category("inputs")]
		[VariableType(typeof (System.String), false, false)]
		[VariableOrValueNotEmptyRule()]
		public VariableOrValueDataType TextToFind 
		{
			get 
			{
				return textToFind;
			}
			
			set 
			{
				textToFind = value;
			}
		}

		/// <summary>
		/// This attribute specifies the name of the DataItem where the output of the web service will be saved
		/// </summary> 
		/// 
		[System.ComponentModel.Category("outputs")]
		[StringNotEmptyRule()]
		[VariableType(typeof(SD.DataTypesCore.Data.Common.BusinessLocationSearchResult), true, true)]
		[System.ComponentModel.Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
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

		#region Public Methods

		/// <summary>
		/// RunValidation runs the registered validation CheckRules
		/// </summary>
		protected override InvalidReason[] RunValidation()
		{
			// No reasons of its own are added here, so the result is whatever InvalidReasonsList
			// holds when first created.
			InvalidReasonsList invalidReason = new InvalidReasonsList();
			
			return invalidReason.GetInvalidReasons();

		}
		/// <summary>
		/// WriteToStream serializes each of the properties of the component to a stream that can be later resurrected by ReadToStream
		/// </summary>
		/// <param name="stream"></param>
		public override void WriteToStream(ObjectWriteStream stream) 
		{
			// The keys written here must match those read in ReadFromStream. Renaming a key on one
			// side only loses that property on load.
			base.WriteToStream (stream);
			
			stream.AddValue("_Url", _Url);
			stream.AddValue("_Timeout", _Timeout);
			stream.AddValue("_canReturnNull", _canReturnNull);
			stream.AddValue("_Result", _Result);
			// The key differs from the field name. ReadFromStream reads the same "_searchText"
			// key, so both must change together.
			stream.AddValue("_searchText", this.textToFind);
			stream.AddValue("_securityToken", _securityToken);
		}
		/// <summary>
		/// ReadFromStream deserializes the properties of the components from a stream into the class
		/// </summary>
		/// <param name="stream"></param>
		public override void ReadFromStream(ObjectReadStream stream) 
		{
			base.ReadFromStream (stream);
			
			// Url, Timeout and Result are read without a ContainsValue check, so every stream is
			// expected to hold them.
			_Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
			_Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));

			// A stream without this key keeps the field default of false.
			if (stream.ContainsValue("_canReturnNull"))
				_canReturnNull = stream.GetBoolean("_canReturnNull");
			
			_Result = (string)stream.GetValue("_Result", typeof(string));
			// This is read without a ContainsValue check, unlike the optional keys, so
			// "_searchText" is expected in every stream.
			textToFind = stream.GetValue<VariableOrValueDataType>("_searchText");

			// A stream without this key keeps the empty token from the field initializer, so Run
			// then passes a null token to the proxy.
			if (stream.ContainsValue("_securityToken"))
				_securityToken = (VariableOrValueDataType) stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
			}
		#endregion

		#region ISinglePathActivityWithDataAdded Members

		/// <summary>
		/// This method returns an array of the DataDefinition
		/// </summary>
		/// <returns></returns>
		public DataDefinition[] GetAddedData()
		{
			List<DataDefinition> addedData = new List<DataDefinition>();
			
			// A null or empty Result name declares no output. The nullable flag of the declared
			// item follows CanReturnNull.
			if (! ((Result == null) || (Result == "")))
			{
				addedData.Add(new DataDefinition(Result, typeof(SD.DataTypesCore.Data.Common.BusinessLocationSearchResult), true, CanReturnNull));
			}
			
			return addedData.ToArray();

		}

		#endregion

		#region Private Methods
		public override void Run(IData data)
		{
			try
			{	
					#region Process Input Param Url

					string url = (string)Url.GetValue(data);

					if (IsDebugEnabled)
					{
						LogDebug(data, "Url = " + url);
					}

					#endregion

					#region Process Input Param Timeout

					// The default is 10000. Read as milliseconds, as the property describes, that
					// is 10 seconds.
					int timeout = (int)Timeout.GetValue(data);

					if (IsDebugEnabled)
					{
						LogDebug(data, "Timeout = " + timeout);
					}

					#endregion

                    #region Process Input Param securityToken
                    // This stays null when no token is configured, and the proxy is then requested
                    // with a null token.
                    ProxySecurityToken securityToken = null;

                    if (_securityToken.IsFilledIn())
					{
						securityToken = (ProxySecurityToken)_securityToken.GetValue(data);  
					}

					#endregion
					#region Process Input Param Text To find

					// The text is passed to SearchLocations as it is, with no trimming and no
					// empty check done here.
					string searchText = (string)this.textToFind.GetValue(data);

					#endregion


					SD.Components.ServiceDeskDataServices.ServiceDeskDataServices svc = (SD.Components.ServiceDeskDataServices.ServiceDeskDataServices)ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskDataServices.ServiceDeskDataServices), securityToken);

					// Both values must be set before SearchLocations below, since they govern that
					// request.
					svc.Url = url;
					svc.Timeout = timeout;
					
					SD.DataTypesCore.Data.Common.BusinessLocationSearchResult[] searchLocationsResult = svc.SearchLocations(searchText);
					
					// An empty array of matches is not null and is stored as it is. With
					// CanReturnNull true, a null reply leaves the Result item unassigned and Run
					// still completes.
					if (searchLocationsResult != null)
					{
						data[Result] = searchLocationsResult;
					}
					else if (!CanReturnNull)
					{
						// This is reached only for a null reply while CanReturnNull is false. The
						// catch below logs it a second time before rethrowing.
						Exception exc = new Exception("Null return is not allowed");

						if (IsErrorEnabled)
							LogError (data, exc);
						throw exc;
					}
				
				    if (IsDebugEnabled)
					{
						LogDebug (data, "done!");
					}
            }
			catch(Exception exc)
			{
				if (IsErrorEnabled)
				{
					LogError( data, "Exception at Run method with message :" + exc.Message);
				}
				
				// A bare throw keeps the original stack trace, and every failure in Run leaves
				// through here.
				throw;
			}
		}
	

		
		#endregion

	}
}
