/*
 * Runs one fixed report on the Notification Server's report-management web service and turns its
 * rows into a GetAllSoftwareManufacturersResult array stored in a configurable workflow variable.
 * Run applies the optional URL override, proxy switch and timeout to the client obtained from the
 * base class. It then calls RunReport, because BuildReportParams yields null. FillDataSet parses
 * the returned XML into a DataTable, and ConvertResult fills one result per row by matching
 * cleaned column names to its public properties, of which CompanyName is the only one.
 * ReadFromStream and WriteToStream persist the settings under fixed keys, and GetAddedData
 * declares the output variable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Alvovio.Workflow.Core;
using Alvovio.Workflow.Core.ReportMgmtWS7;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Framework;
using LogicBase.Framework.ComponentAttributes;
using LogicBase.Core.PropertySheets;

namespace SD.Components.NotificationServer7Reports
{
	//This custom component has been created based on the SQl Query "Software - Manufacturers" located in Reports->7.Platform->Default Report Folder->Software->Software - General->Software - Manufacturers Query Report.
	[PropertyPageOrder("Configuration", "Advanced", "Params Usage", "Notification Server", "Settings")]
	[ComponentImage("BrarezaComponent.png", typeof(BaseBrarezaSinglePathWSComponent))]
	[ComponentCategory("Alvovio 7.Platform.Reporting.Reports")]
	[PropertyPageJoin("Configuration", "relative url","headers","inputs","outputs")]
	[PropertyPageJoin("Advanced", "Others")]
	[PropertyPageJoin("Params Usage", "input params","output params")]
	public class GetAllSoftwareManufacturers : BaseBrarezaSinglePathWSComponent, LogicBase.Framework.IStorable, ISinglePathDataAdded
	{
		#region Constructor/Overrided Methods
		public GetAllSoftwareManufacturers() {}
		#endregion


		#region Properties (PropertyGrid)

		/// <summary>
		/// Report identifier sent unchanged to the service in both RunReport branches.
		/// </summary>
		private const string reportGuid = "0532be5c-35d6-4fce-93cb-db94b9365dd7";

		/// <summary>
		/// Only when true does Run point the client at reportWebserviceUrl; otherwise the URL
		/// chosen by GetWebService is used.
		/// </summary>
		private bool overrideDefaultUrl = false;

		[PropertyIndex(0)]
		[DefaultValue(false)]
		[Category("relative url")]
		public bool OverrideDefaultUrl
		{
			get{ return overrideDefaultUrl;}
			set{ overrideDefaultUrl = value;}
		}


		[HideIfValueIs("OverrideDefaultUrl",false)]
		[Category("relative url")] 
		public string ReportWebserviceUrl
		{
			get{ return reportWebserviceUrl;}
			set{ reportWebserviceUrl = value;}
		}
		/// <summary>
		/// Initial value shown once the override is enabled; saved and restored under the key
		/// reportWebserviceUrl even while the override is off.
		/// </summary>
		string reportWebserviceUrl = "http://nsserver.example/brareza/asdk.ns/ReportManagementService.asmx";


		//Error Handling
		[Category("Error Handling")]
		bool throwExceptionWhenValuesMismatch;
		/// <summary>
		/// When true, exceptions from ConvertResult or from writing the output variable escape Run.
		/// When false, a failed property assignment is only logged and other failures are
		/// swallowed.
		/// </summary>
		public bool ThrowExceptionOnBadValues 
		{
			get { return throwExceptionWhenValuesMismatch;}
			set {throwExceptionWhenValuesMismatch = value;}
		}


		//Outputs
		[Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
		[VariableType(typeof(GetAllSoftwareManufacturersResult), true, New=true)]
		[Category("outputs")] 
		public string GetAllSoftwareManufacturersResultVariableName
		{
			get{ return _GetAllSoftwareManufacturersResultVariableName;}
			set
			{
				_GetAllSoftwareManufacturersResultVariableName = value; 
				// Revalidating on every change lets RunValidation report an empty output name
				// immediately.
				IsValid(true);
			}
		}
		string _GetAllSoftwareManufacturersResultVariableName = "GetAllSoftwareManufacturersResult";

		//Advanced
		[Category("Others")] 
		[VariableOrValueNotEmptyRule]
		[VariableType(typeof(int), false)]
		public VariableOrValueDataType Timeout
		{
			get{ return _Timeout;}
			set
			{
				_Timeout = value; 
				IsValid(true);
			}
		}
		/// <summary>
		/// The value, literal or taken from a variable, is cast to int in Run and given to the
		/// client's Timeout.
		/// </summary>
		VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);

		[Category("Others")] 
		[VariableOrValueNotEmptyRule]
		[VariableType(typeof(bool), false)]
		public VariableOrValueDataType DisableWebProxyDetection
		{
			get{ return _DisableWebProxyDetection;}
			set
			{
				_DisableWebProxyDetection = value; 
				IsValid(true);
			}
		}
		/// <summary>
		/// True by default, so Run clears the client proxy and the process-wide default proxy
		/// unless this is changed.
		/// </summary>
		VariableOrValueDataType _DisableWebProxyDetection = new VariableOrValueDataType(typeof(bool), true);

		#endregion

		#region Runtime methods

		public override void Run(LogicBase.Core.Data.IData data)
		{
			// Mirrors the RunValidation rule at run time, so results are never stored under an
			// empty name.
			if(string.IsNullOrEmpty(GetAllSoftwareManufacturersResultVariableName)) 
				throw new ArgumentException("GetAllSoftwareManufacturersResultVariableName cannot be empty");

			// Get the Notification Server name from the "NotificationServerName" key stored in the service mgmt.
			string nsName = NotificationServerName.GetValue(data) as string;
			if (IsDebugEnabled)
			{
				LogDebug(data, "nsName = " + nsName);
			}

			
			
			bool useHTTPS = (bool)UseHTTPS.GetValue(data);
			if (IsDebugEnabled)
			{
				LogDebug(data, "overrideDefaultUrl = " + overrideDefaultUrl);
			}
			
			if (IsDebugEnabled)
			{
				LogDebug(data, "Url = "+reportWebserviceUrl);
			}
			
			// Cast directly, so a client of any other type from the base class causes
			// InvalidCastException.
			ReportManagementService StagedPackageSvc = (ReportManagementService)GetWebService(Constants.ReportMgmtWS7, data);
			
			if(overrideDefaultUrl)
			{	
				StagedPackageSvc.Url = reportWebserviceUrl;
			}
			
			// WebRequest.DefaultWebProxy is static; setting it to null reaches every later
			// WebRequest in the process that relies on the default, not only this client.
			if(_DisableWebProxyDetection !=null && (bool)_DisableWebProxyDetection.GetValue(data))
			{
				StagedPackageSvc.Proxy = null;
				System.Net.WebRequest.DefaultWebProxy = null;
			}

			// Set the Web service timeout. Default to 10 seconds
			int timeout = (int)Timeout.GetValue(data);
			if (IsDebugEnabled)
			{
				LogDebug(data, "Timeout = " + timeout.ToString());
			}
			StagedPackageSvc.Timeout = timeout;

			if (IsDebugEnabled)
			{
				LogDebug(data, "Using Url = " + StagedPackageSvc.Url);
			}
			
			
         XmlNode node = null;
         
         string reportparams = BuildReportParams(data);
         // As written, BuildReportParams returns null, so RunReport is called with the report
         // identifier alone.
         if (string.IsNullOrEmpty(reportparams))
         {
            node = StagedPackageSvc.RunReport(reportGuid);
            
         }
         else
         {
         	node = StagedPackageSvc.RunReportWithParameters(reportGuid, reportparams);
         }

			// Parsing happens before the try block, so malformed XML or a response with no table
			// throws whatever the flag says.
			System.Data.DataTable result = FillDataSet(node);


         try
         {
            GetAllSoftwareManufacturersResult[] packages = ConvertResult(result, data);
            
            data[GetAllSoftwareManufacturersResultVariableName] = packages;
         }
         catch
         {
            // If swallowed, the output variable is not written and keeps its earlier value.
            if (throwExceptionWhenValuesMismatch)
               throw;
         }
      }

      /// <summary>
      /// Serializes the node to UTF-8 and lets DataSet.ReadXml infer tables from it; only the first
      /// table is returned, and Tables[0] throws when the response produces none.
      /// </summary>
      private DataTable FillDataSet(XmlNode node)
      {
         DataSet d = new DataSet();
         
         string originalXml = node.OuterXml;
			byte[] messageBytes = Encoding.UTF8.GetBytes(originalXml);  
			MemoryStream readStream = new MemoryStream(messageBytes);
			
			d.ReadXml(readStream);
			
			return d.Tables[0];
      }

		/// <summary>
		/// Every row yields one result object, which is added even if some assignments failed. Only
		/// a column whose cleaned name is exactly CompanyName, such as "Company Name", fills a
		/// property. GetProperty is case-sensitive here, so "company name" is skipped like any
		/// other column.
		/// </summary>
		private GetAllSoftwareManufacturersResult[] ConvertResult(DataTable result, LogicBase.Core.Data.IData data)
		{
			List<GetAllSoftwareManufacturersResult> list = new List<GetAllSoftwareManufacturersResult>();
			Type type = typeof(GetAllSoftwareManufacturersResult);

			if (IsDebugEnabled)
			{
				LogDebug(data, string.Format("Properties for type {0}:", "GetAllSoftwareManufacturersResult"));
				// Iterate over the properties of the object (debug only)
				foreach (PropertyInfo piTmp in type.GetProperties())
				{
					LogDebug(data, string.Format("Property is {0}", piTmp.Name));
				}
			}
			
			foreach (DataRow row in result.Rows)
			{
				// Create a new instance of the GetAllSoftwareManufacturersResult class
			  GetAllSoftwareManufacturersResult item =  new GetAllSoftwareManufacturersResult();
				foreach (DataColumn column in result.Columns)
				{
					// Determine the name of the Property on the GetAllSoftwareManufacturersResult class that matches the Data column
					// given the rules for translating the names.
					string propertyName = GetDotNetName( column.ColumnName, column );
					if (IsDebugEnabled)
					{
						LogDebug(data, string.Format("Finding property {0} for column {1}.", propertyName, column.ColumnName));
					}
					
					// If the property is found, attempt to set it on the object.
					PropertyInfo member = type.GetProperty(propertyName,BindingFlags.Instance | BindingFlags.Public);
					if (member != null)
					{
						object value = row[column];
						// DBNull becomes string.Empty, which CompanyName, being a string, accepts.
						if((System.Convert.IsDBNull(value))){
							value=string.Empty;
							if (IsDebugEnabled) LogDebug(data, string.Format("Datacolumn {0} was DBNull-using string.Empty", column.ColumnName));
						}
	
						
						if (IsDebugEnabled)
						{
							LogDebug(data, string.Format("Setting property {0} from datacolumn {1} to value {2}", propertyName, column.ColumnName, value));
						}
						
						
						// Unlike GetAllBusinessServices, the flag-on branch below has no
						// try/catch, so the exception propagates to Run without a LogError entry.
						if(!throwExceptionWhenValuesMismatch){
							try{
								member.SetValue(item, value, null);
							}
							catch(Exception ex){
								LogError(data, string.Format("Could not set value for column because of exception: {0}", ex.Message));
							}
						}
						else{
							member.SetValue(item, value, null);
						}	
					}
					else if (IsDebugEnabled) LogDebug(data, string.Format("Unable to find PropertyInfo for field {0}", propertyName));
				}	
				list.Add(item);
			}	
				return list.ToArray();
				
		}
		
		/// <summary>
			/// given the SQL column name and ordinal position
			/// figure out a name to use for the property.
			/// 
			/// If the cleaned name doesn't start with a letter, it'll get "Field" placed in front.
			/// 
			/// If we cannot construct a name, We'll just use Result_x, where x is the Ordinal position.
			/// </summary>
			private string GetDotNetName(string name, DataColumn col){
				
				// The name may contain characters that aren't legal, clean it up.
				string fieldName = regex.Replace(name, "");
				
				// Use some common sense rules to name the field name
				if(string.IsNullOrEmpty(fieldName)){
					// Example: a column "#" at ordinal 0 cleans to empty and becomes "Result_0".
					fieldName = "Result_" + col.Ordinal;
				}
				
				// if the first char in the field is not a letter, we need to prepend field onto it.
				if(!char.IsLetter(fieldName[0])){
					// Example: "1st Name" cleans to "1stName" and becomes "Field1stName".
					fieldName = "Field" + fieldName;
				}
				
				return fieldName;
			}
		/// <summary>
		/// Removes anything other than ASCII letters, digits and underscore before names are
		/// compared with properties.
		/// </summary>
		private readonly Regex regex = new Regex(@"[^a-zA-Z0-9_]");

        /// <summary>
        /// Returns null as written, because nothing is added to the list; any entries would be
        /// joined with commas.
        /// </summary>
        private string BuildReportParams(LogicBase.Core.Data.IData data)
        {
        	List<string> paramlist = new List<string>();

         string reportparams = (paramlist.Count > 0) ? string.Join(",", paramlist.ToArray()) : null;
         return reportparams;
      }

		#endregion

		#region Validation

		protected override InvalidReason[] RunValidation()
		{
			InvalidReasonsList invalidReasonsList = new InvalidReasonsList();

			// Make sure our output datatype variable isn't null
			if (string.IsNullOrEmpty(GetAllSoftwareManufacturersResultVariableName))
				invalidReasonsList.Add(new InvalidReason(this, "GetAllSoftwareManufacturersResultVariableName cannot be empty"));

			return invalidReasonsList.GetInvalidReasons();
		}
		#endregion

	#region IStorable Members
	
	/// <summary>
	/// Base settings load first; each field is then overwritten only when its key exists, otherwise
	/// it keeps its initializer.
	/// </summary>
	void LogicBase.Framework.IStorable.ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
	{
		base.ReadFromStream(stream);

		if (stream.ContainsValue("_Timeout"))
			this._Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout"

, typeof(VariableOrValueDataType));

		if (stream.ContainsValue("overrideDefaultUrl"))
			overrideDefaultUrl = stream.GetValue<bool>("overrideDefaultUrl");

		if (stream.ContainsValue("reportWebserviceUrl"))
			reportWebserviceUrl = stream.GetValue<string>("reportWebserviceUrl");
		

		if (stream.ContainsValue("_GetAllSoftwareManufacturersResultVariableName"))
			_GetAllSoftwareManufacturersResultVariableName = stream.GetValue<string>("_GetAllSoftwareManufacturersResultVariableName");

		
		// This key is spelled with a leading underscore, unlike the field; it must stay the same
		// as in WriteToStream.
		if(stream.ContainsValue("_throwExceptionWhenValuesMismatch")){
			throwExceptionWhenValuesMismatch = stream.GetBoolean("_throwExceptionWhenValuesMismatch");
		}
		
		if(stream.ContainsValue("_DisableWebProxyDetection")){
			_DisableWebProxyDetection = stream.GetValue<VariableOrValueDataType>("_DisableWebProxyDetection");
		}	
	}
	
	/// <summary>
	/// Writes the base settings, then six fields under the keys ReadFromStream looks for.
	/// </summary>
	void LogicBase.Framework.IStorable.WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
	{
		//Call the Parents Version
		base.WriteToStream(stream);

		stream.AddValue("_Timeout", _Timeout);
		stream.AddValue("reportWebserviceUrl", reportWebserviceUrl);
		stream.AddValue("overrideDefaultUrl", overrideDefaultUrl);
		stream.AddValue("_GetAllSoftwareManufacturersResultVariableName", _GetAllSoftwareManufacturersResultVariableName);
		stream.AddValue("_throwExceptionWhenValuesMismatch",throwExceptionWhenValuesMismatch);
		stream.AddValue("_DisableWebProxyDetection",_DisableWebProxyDetection);
	}
	
	#endregion
	
	#region ISinglePathDataAdded Members
	/// <summary>
	/// Declares the single output, using the current variable name and the result type named in the
	/// output property's VariableType attribute.
	/// </summary>
	public DataDefinition[] GetAddedData()
	{	
		DataDefinition[] data = new DataDefinition[1];

		
			data[0] = new DataDefinition(GetAllSoftwareManufacturersResultVariableName, typeof(GetAllSoftwareManufacturersResult), true);

		
		
		return data;
	}
	#endregion
}
}
