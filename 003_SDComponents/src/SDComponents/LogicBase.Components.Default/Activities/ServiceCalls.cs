/*
 * Two service desk workflow components. AddPermissionsToGroupComponent resolves a group name and
 * an array of permission names from the process data, then passes them with the session ID to the
 * user-management proxy provided by its base class, wrapping any failure in a new exception.
 * GetAssetsForLocation resolves a location ID, URL, timeout and optional security token, calls
 * GetAllAssetsforLocation on a ServiceDeskDataServices proxy obtained from ProxyFactory, and
 * stores the returned ReportProcessReference array in the process data under the variable name in
 * Result. Both persist their settings through WriteToStream/ReadFromStream. GetAssetsForLocation
 * also checks that LocationID is filled in and declares Result as added data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using LogicBase.Components.Ensemble;
using LogicBase.Components.Ensemble.Groups;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Ensemble.ReportingStorageGateway;
using LogicBase.Core.Exceptions;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities;
using LogicBase.Framework;
using SD.Components.ServiceDeskDataServices;
using LogicBase.Components.Default.Security;
using LogicBase.Core.Utilities.PropertySheets;
using System.ComponentModel;

namespace SD.Components.ServiceCalls
{
	[ServiceContext("ServiceDesk")]
	[ComponentCategory("ServiceDesk.PMExtensions")]
	[SetupEnsembleAttribute]
	[PropertyPageOrder("Inputs", "Advanced")]
	[PropertyPageJoin("Configuration", "Inputs", "Outputs", "service url", "headers", "parameters")]
	[PropertyPageJoin("Advanced", "Session", "others")]
	public class AddPermissionsToGroupComponent : AbstractSinglePathUsermanComponent
	{
		private VariableOrValueDataType _targetGroupName = new VariableOrValueDataType(typeof(string));
		/// <summary>
		/// Run casts this builder's resolved value to string[], so the element type must stay
		/// string.
		/// </summary>
		private ArrayBuilderDataType _permissionsToAdd = new ArrayBuilderDataType(typeof(string));

		[VariableType(typeof(string))]
		[Category("Inputs")]
		[PropertyIndex(0)]
		public VariableOrValueDataType TargetGroupName
		{
			get { return _targetGroupName; }
			set { _targetGroupName = value; }
		}

		[VariableType(typeof(string), true)]
		[Category("Inputs")]
		[PropertyIndex(1)]
		public ArrayBuilderDataType PermissionsToAdd
		{
			get
			{
				return _permissionsToAdd;
			}
			set
			{
				_permissionsToAdd = value;
			}
		}
		#region Serializable
		/// <summary>
		/// Assigning through the properties restores the fields under the same keys that
		/// WriteToStream uses.
		/// </summary>
		public override void ReadFromStream(ObjectReadStream stream)
		{
			base.ReadFromStream(stream);
			TargetGroupName = stream.GetValue<VariableOrValueDataType>("TargetGroupName");
			PermissionsToAdd = stream.GetValue<ArrayBuilderDataType>("PermissionsToAdd");
		}

		public override void WriteToStream(ObjectWriteStream stream)
		{
			base.WriteToStream(stream);
			stream.AddValue("TargetGroupName", TargetGroupName);
			stream.AddValue("PermissionsToAdd", PermissionsToAdd);
		}
		#endregion

		public override void Run(IData data)
		{
			// Both inputs are resolved outside the try block, so resolution errors surface as they
			// are and are not wrapped.
			string[] permsToAdd = (string[])PermissionsToAdd.GetValue(data);
			string groupName = TargetGroupName.GetString(data);
			try
			{
				// The proxy and session ID both come from the base class for this run's data.
				base.GetProxy(data).AddPermissionsToGroup(base.GetSessionID(data), permsToAdd, groupName);
			}
			catch (Exception ex)
			{
				// The original exception is kept as the inner exception, so its detail survives
				// the rethrow.
				throw new Exception("Failed invoking Userman web service to add permissions to group", ex);
			}
		}
	}

	[Serializable]
	[ServiceContext("ServiceDesk")]
	[ComponentCategory("ServiceDesk.Data.DataServices")]
	[PropertyPageOrder("Configuration", "Advanced", "Settings")]
	[PropertyPageJoin("Configuration", "relative url", "headers", "inputs", "outputs")]
	[PropertyPageJoin("Advanced", "Others")]
	[PropertyPageJoin("Params Usage", "input params", "output params")]
	[PropertyPageJoin("Directory Service", "Session")]
	[PropertyPageJoin("Security", "Client Credentials", "Service Credentials", "Request", "Response", "Fault", "More Security")]
	public class GetAssetsForLocation : AbstractSinglePathProcessComponent, IStorable, ISinglePathDataAdded
	{
		#region StorableMembers

		/// <summary>
		/// The default of 10000 is resolved at run time as an int and assigned directly to
		/// proxy.Timeout.
		/// </summary>
		private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);

		[Category("Others")]
		[VariableType(typeof(int), false, false)]
		[VariableOrValueNotEmptyRule]
		public VariableOrValueDataType Timeout
		{
			get { return _Timeout; }
			set
			{
				_Timeout = value;
				IsValid(true);
			}
		}

		private VariableOrValueDataType _locationId = new VariableOrValueDataType(typeof(string));
		/// <summary>
		/// Gets or sets the LocationID.
		/// </summary>
		[VariableType(typeof(string), false, false)]
		[Category("inputs")]
		public VariableOrValueDataType LocationID
		{
			get
			{
				return _locationId;
			}
			set
			{
				_locationId = value;
				IsValid(true); ;
			}
		}

		private VariableOrValueDataType _Url = new VariableOrValueDataType(typeof(string));
		/// <summary>
		/// Gets or sets the URL.
		/// </summary>
		[VariableType(typeof(string), false, false)]
		[Category("relative url")]
		[VariableOrValueNotEmptyRule]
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

		private VariableOrValueDataType _securityToken = new VariableOrValueDataType(typeof(ProxySecurityToken));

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
		/// Holds the name of the process variable that receives the asset array, not the data
		/// itself.
		/// </summary>
		private string _Result = "AssetDetailsFromCMDB";
		/// <summary>
		/// Gets or sets the Result.
		/// </summary>
		[VariableType(typeof(ReportProcessReference), true, true)]
		[StringNotEmptyRule]
		[Editor(typeof(VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("outputs")]
		public String Result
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

		#region ProcessMethods

		#region Validation
		/// <summary>
		/// RunValidation checks only LocationID here; Url, Timeout and Result carry their own
		/// not-empty rule attributes instead.
		/// </summary>
		protected override InvalidReason[] RunValidation()
		{
			InvalidReasonsList retList = new InvalidReasonsList();

			if (this._locationId.IsFilledIn() == false)
			{
				retList.Add(new InvalidReason(this, "'LocationID' must be filled in", new String[] { "LocationID" }));
			}
			return retList.GetInvalidReasons();
		}
		#endregion

		#region Serializable
		public override void WriteToStream(ObjectWriteStream stream)
		{
			base.WriteToStream(stream);
			stream.AddValue("_Url", this._Url);
			stream.AddValue("_Timeout", this._Timeout);
			stream.AddValue("_Result", this._Result);
			stream.AddValue("_locationId", this._locationId);
			stream.AddValue("_securityToken", this._securityToken);
		}
		public override void ReadFromStream(ObjectReadStream stream)
		{
			base.ReadFromStream(stream);
			_Url = (VariableOrValueDataType)stream.GetValue("_Url", typeof(VariableOrValueDataType));
			_Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
			_Result = (String)stream.GetValue("_Result", typeof(String));
			// _locationId and _securityToken are read only if present, so streams without them
			// keep the field initializers, while _Url, _Timeout and _Result are read
			// unconditionally.
			if (stream.ContainsValue("_locationId"))
			{
				_locationId = (VariableOrValueDataType)stream.GetValue("_locationId", typeof(VariableOrValueDataType));
			}
			if (stream.ContainsValue("_securityToken"))
				_securityToken = (VariableOrValueDataType)stream.GetValue("_securityToken", typeof(VariableOrValueDataType));
		}
		#endregion

		#region GetAddedData
		public DataDefinition[] GetAddedData()
		{
			List<DataDefinition> retList = new List<DataDefinition>();
			// A null or empty Result adds nothing; the default "AssetDetailsFromCMDB" yields one
			// ReportProcessReference definition with both flags true.
			if(Result != null && Result != "")
			{
				retList.Add(new DataDefinition(Result, typeof(ReportProcessReference),true,true));
			}
			return retList.ToArray();
		}
		#endregion

		#region Run



		public override void Run(IData data)
		{
			try
			{
				// Direct casts mean a non-string location or URL value, or a non-int timeout,
				// throws and reaches the catch below.
				String LocationIDStr = (String)this.LocationID.GetValue(data);
				String UrlStr = (String)this.Url.GetValue(data);

				if (base.IsDebugEnabled)
				{
					base.LogDebug(data, "Url = " + UrlStr);
				}

				int TimeoutVal = (int)this.Timeout.GetValue(data);

				if (base.IsDebugEnabled)
				{
					base.LogDebug(data, "Timeout = " + TimeoutVal.ToString());
				}

				// The token stays null when none is configured, and that null is passed to
				// ProxyFactory as is.
				ProxySecurityToken proxySecurityToken = null;
				if (this._securityToken.IsFilledIn())
				{
					proxySecurityToken = (ProxySecurityToken)_securityToken.GetValue(data);
				}

				SD.Components.ServiceDeskDataServices.ServiceDeskDataServices proxy = (SD.Components.ServiceDeskDataServices.ServiceDeskDataServices)LogicBase.Core.Utilities.ProxyFactory.GetProxy(typeof(SD.Components.ServiceDeskDataServices.ServiceDeskDataServices), proxySecurityToken);

				proxy.Url = UrlStr;
				proxy.Timeout = TimeoutVal;
				// If the service returns null, nothing is written, so the Result variable keeps
				// whatever value it had before.
				ReportProcessReference[] results = proxy.GetAllAssetsforLocation(LocationIDStr);
				if (results != null)
				{
					data[this.Result] = results;
				}

				if (base.IsDebugEnabled)
				{
					base.LogDebug(data, "done!");
				}
			}
			catch (Exception ex)
			{
				if (base.IsErrorEnabled)
				{
					base.LogError(data, "Exception at Run method with message :" + ex.Message);
				}
				// A bare throw rethrows the original exception with its stack trace after the
				// optional error log.
				throw;
			}
		}

		#endregion

		#endregion
	}
}
