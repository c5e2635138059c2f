/*
 * Runs a fixed Notification Server report through the report management web service and turns its
 * XML result into an array of GetAllSoftwareTypesResult objects stored in a workflow variable. Run
 * resolves the configured inputs, builds a comma-separated parameter string, calls the service,
 * loads the returned XML into a DataTable, and copies each column onto the result property whose
 * name matches the cleaned column name. Settings persist through IStorable. GetAddedData announces
 * the output variable, and a data handler lets the framework recognize and create the result type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Design;
using System.DirectoryServices;
using System.ComponentModel;
using System.Text;
using System.Reflection;
using System.IO;

using System.Text.RegularExpressions;

using LogicBase.Core;
using LogicBase.Core.Component;
using LogicBase.Core.ConfigurableComponent;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.WSDL;
using LogicBase.Framework;

using Alvovio.Workflow.Core;
using Alvovio.Workflow.Core.ReportMgmtWS;

namespace SD.Components.NotificationServerReports
{
	/// <summary>
	/// Inputs are VariableOrValue values resolved against the workflow data at run time; the output
	/// is configured only as the name of the variable that receives the results.
	/// </summary>
	[ComponentCategory("Alvovio.Platform.Reporting.Search")]
	[ComponentImage("BrarezaComponent.png", typeof(BaseBrarezaSinglePathWSComponent))]
	[ServiceContext("ServiceDesk")]
	[PropertyPageJoin("Advanced", "Others")]
	[PropertyPageJoin("Configuration", "relative url", "headers", "inputs", "outputs")]
    [PropertyPageJoin("Params Usage", "input params", "output params")]
    [PropertyPageOrder("Configuration", "Advanced", "Params Usage", "Notification Server", "Settings")]
	public class GetAllSoftwareTypes : BaseBrarezaSinglePathWSComponent, IStorable, ISinglePathDataAdded
	{
		/// <summary>
		/// Identifies the report that Run executes; it is passed unchanged to both RunReport and
		/// RunReportWithParameters.
		/// </summary>
		private const string reportGuid = "6391aa43-8567-4c59-9224-ef1f30f05d87";
		/// <summary>
		/// Used only when overrideDefaultUrl is true; otherwise the service keeps the URL it got
		/// from GetWebService.
		/// </summary>
		private string reportWebserviceUrl = "http://203.0.113.10/brareza/asdk.ns/ReportManagementService.asmx";
		private bool overrideDefaultUrl = false;
		/// <summary>
		/// Matches every character outside ASCII letters, digits and underscore; GetDotNetName
		/// deletes these from column names.
		/// </summary>
		private Regex regex = new Regex("[^a-zA-Z0-9_]");
		/// <summary>
		/// When false, a failed property assignment in ConvertResult is logged and conversion goes
		/// on; when true the exception propagates out of Run.
		/// </summary>
		[Category("Error Handling")]
		private bool throwExceptionWhenValuesMismatch = false;
		private VariableOrValueDataType _ResourceType = new VariableOrValueDataType(typeof( string ) , "5ACDE8C3-A175-4718-9B61-CA94C0D0B2BA" );
		private VariableOrValueDataType _DataClassFilter = new VariableOrValueDataType(typeof( string ) , "43da31ab-9a28-4985-bfe6-15f33a6037d4" );
		private VariableOrValueDataType _SearchString = new VariableOrValueDataType(typeof( string ) , "" );
		/// <summary>
		/// MaxResults and QueryTimeout are held as strings and sent to the report as text, so no
		/// numeric check happens in this class.
		/// </summary>
		private VariableOrValueDataType _MaxResults = new VariableOrValueDataType(typeof( string ) , "100" );
		private VariableOrValueDataType _QueryTimeout = new VariableOrValueDataType(typeof( string ) , "0" );
		private string _GetAllSoftwareTypesResultVariableName = "GetAllSoftwareTypesResult";
		/// <summary>
		/// Typed int, unlike the report inputs, because Run casts its value directly to int for
		/// service.Timeout.
		/// </summary>
		private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof( int ) , 10000);

		public GetAllSoftwareTypes()
		{
		}

		#region relative url	

		[PropertyIndex(0)]
		[DefaultValue(false)]
		[Category("relative url")]
		public bool OverrideDefaultUrl
		{
			get
			{
				return overrideDefaultUrl;
			}
			set
			{
				overrideDefaultUrl = value;
			}
		}
		
		[Category("relative url")]
		[HideIfValueIs("OverrideDefaultUrl", false)]
		public string ReportWebserviceUrl
		{
			get
			{
				return reportWebserviceUrl;
			}
			set
			{
				reportWebserviceUrl = value;
			}
		}

	/// <summary>
	/// Exposed under a different name than its backing field; the storage key is
	/// _throwExceptionWhenValuesMismatch.
	/// </summary>
	public bool ThrowExceptionOnBadValues
	{
		get
		{
			return throwExceptionWhenValuesMismatch;
		}
		set
		{
			throwExceptionWhenValuesMismatch = value;
		}
	}
	#endregion

	#region inputs	

		[Category("inputs")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType ResourceType
		{
			get
			{
				return _ResourceType;
			}
			set
			{
				_ResourceType = value;
			}
		}
		[Category("inputs")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType DataClassFilter
		{
			get
			{
				return _DataClassFilter;
			}
			set
			{
				_DataClassFilter = value;
			}
		}
		[Category("inputs")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType SearchString
		{
			get
			{
				return _SearchString;
			}
			set
			{
				_SearchString = value;
			}
		}
		[Category("inputs")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType MaxResults
		{
			get
			{
				return _MaxResults;
			}
			set
			{
				_MaxResults = value;
			}
		}
		[Category("inputs")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType QueryTimeout
		{
			get
			{
				return _QueryTimeout;
			}
			set
			{
				_QueryTimeout = value;
			}
		}
	#endregion

	#region output	

		/// <summary>
		/// Run throws ArgumentException, and validation reports an error, if this name is empty.
		/// </summary>
		[Category("outputs")]
		[VariableType(typeof(GetAllSoftwareTypesResult), true, New = true)]
		[Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
		public string GetAllSoftwareTypesResultVariableName
		{
			get
			{
				return _GetAllSoftwareTypesResultVariableName;
			}
			set
			{
				_GetAllSoftwareTypesResultVariableName = value;
				// Re-runs validation right after the change so the empty-name rule in
				// RunValidation is rechecked.
				this.IsValid(true);
			}
		}
	#endregion


	[Category("Others")]
	[VariableTypeAttribute( typeof( System.Int32 ) , false , false)]
	[VariableOrValueNotEmptyRule]
	public VariableOrValueDataType Timeout
	{
		get
		{
			return _Timeout;
		}
		set
		{
			_Timeout = value;
			this.IsValid(true);
		}
	}
		#region Operation
		public override void Run(IData data)
		{
			// Checked first so no service call is made when there is nowhere to store the result.
			if (string.IsNullOrEmpty(GetAllSoftwareTypesResultVariableName))
			{
				throw new ArgumentException("GetAllSoftwareTypesResultVariableName cannot be empty");
			}

			// Within this method the server name is only written to the debug log.
			string nsName = NotificationServerName.GetValue(data) as string;
			if (IsDebugEnabled)
			{
				LogDebug(data, "nsName = " + nsName);
			}

			bool useSSL = (bool)UseHTTPS.GetValue(data);
			if (IsDebugEnabled)
			{
				LogDebug(data, "overrideDefaultUrl = " + overrideDefaultUrl);
			}
			if (IsDebugEnabled)
			{
				LogDebug(data, "Url = " + reportWebserviceUrl);
			}

			// The override is applied after the base class builds the proxy, so it replaces
			// whatever URL that proxy was given.
			ReportManagementService service = (ReportManagementService)this.GetWebService(Alvovio.Workflow.Core.Constants.ReportMgmtWS, data);
			if (overrideDefaultUrl)
			{
				service.Url = reportWebserviceUrl;
			}
		

			int timeout = (int)Timeout.GetValue(data);
			if (IsDebugEnabled)
			{
				LogDebug(data, "Timeout = " + timeout);
			}
			service.Timeout = timeout;

			if (IsDebugEnabled)
			{
				LogDebug(data, "Using Url = " + service.Url);
			}
			
			System.Xml.XmlNode resultNode = null;
			string reportParams = BuildReportParams(data);
			// BuildReportParams returns null only when all five inputs are null, and then the
			// report runs without parameters.
			if ( string.IsNullOrEmpty( reportParams) )
			{
				resultNode = service.RunReport(reportGuid);
			}
			else
			{
				resultNode = service.RunReportWithParameters(reportGuid, reportParams);
			}
	
			DataTable results = FillDataSet(resultNode);
	
			GetAllSoftwareTypesResult[] outResult = ConvertResult(results, data);
			// The array, empty when the table has no rows, replaces any earlier value of the
			// output variable.
			data[GetAllSoftwareTypesResultVariableName] = outResult;

		}

		/// <summary>
		/// Serializes the node back to XML text, encodes it as UTF-8 and lets DataSet.ReadXml infer
		/// a schema; only the first inferred table is returned, so any further tables are ignored.
		/// </summary>
		private DataTable FillDataSet(System.Xml.XmlNode node)
		{
			DataSet dataSet = new DataSet();

			//create a memory stream from the xml node
			byte[] buf = Encoding.UTF8.GetBytes(node.OuterXml);
			MemoryStream inputStream = new MemoryStream(buf);
			
			dataSet.ReadXml(inputStream);
			return dataSet.Tables[0];
		}

		/// <summary>
		/// Builds one result object per row, copying each column into the public instance property
		/// whose name equals the cleaned column name; columns with no matching property are
		/// skipped, so a row with no matches still yields an object with default values.
		/// </summary>
		private GetAllSoftwareTypesResult[] ConvertResult(DataTable result, IData data)
		{
			List<GetAllSoftwareTypesResult> list = new List<GetAllSoftwareTypesResult>();

			Type type = typeof(GetAllSoftwareTypesResult);

			if (IsDebugEnabled)
			{
				LogDebug(data, string.Format("Properties for type {0}:", "GetAllSoftwareTypesResult"));
				foreach (PropertyInfo prop in type.GetProperties())
				{
					LogDebug(data, string.Format("Property is {0}", prop.Name));
				}
			}

			foreach (DataRow row in result.Rows)
			{
				GetAllSoftwareTypesResult curr = new GetAllSoftwareTypesResult();
				foreach (DataColumn column in result.Columns)
				{
					// get a .Net friendly name that can appear in an interface
					string fieldName = GetDotNetName(column.ColumnName, column);

					if (IsDebugEnabled)
					{
						LogDebug(data, string.Format("Finding property {0} for column {1}.", fieldName, column.ColumnName));
					}
					PropertyInfo propInfo = type.GetProperty(fieldName, BindingFlags.Instance | BindingFlags.Public);
					
					if (propInfo != null)
					{
						
						object objVal = row[column];

						// DBNull becomes an empty string; the Guid property cannot take that
						// value, so SetValue throws and the flag below decides whether the error
						// is logged or rethrown.
						if (Convert.IsDBNull(objVal))
						{
							objVal = string.Empty;
							if (IsDebugEnabled) LogDebug(data, string.Format("Datacolumn {0} was DBNull-using string.Empty", column.ColumnName));
						}
						if (IsDebugEnabled)
						{
							LogDebug(data, string.Format("Setting property {0} from datacolumn {1} to value {2}", fieldName, column.ColumnName, objVal));
						}
						if (!throwExceptionWhenValuesMismatch)
						{
							try
							{
								propInfo.SetValue(curr, objVal, null);
							} catch (Exception e)
							{
								LogError(data, string.Format("Could not set value for column because of exception: {0}", e.Message));
							}
						}
						else
						{
							propInfo.SetValue(curr, objVal, null);
						}
					}
					else
					{
						if (IsDebugEnabled) LogDebug(data, string.Format("Unable to find PropertyInfo for field {0}", fieldName));
					}	
				}
				list.Add(curr);
			}

			return list.ToArray();
		}

		/// <summary>
		/// Example: column "_guid" keeps its underscore, then gets the Field prefix because '_' is
		/// not a letter, giving "Field_guid", which matches the Field_guid property. A column "3
		/// rd" becomes "3rd" and then "Field3rd". A name made only of stripped characters at
		/// ordinal 2 becomes "Result_2", which already starts with a letter.
		/// </summary>
		private string GetDotNetName(string name, DataColumn col)
		{
			//strip out any characters that wouldn't be valid in a .net property name
			string outName = regex.Replace(name, "");

			//if there is no name left- just use the column#
			if (string.IsNullOrEmpty(outName))
			{
				//ranging from 0 to count-1, not 1 to count
				outName = "Result_" + col.Ordinal;
			}

			//if the first character isn't a letter (ie: a number), add an arbitrary Field word infront of it so that it is a valid property name
			if (!char.IsLetter(outName[0]))
			{
				outName = "Field" + outName;
			}

			return outName;
		}

		/// <summary>
		/// Adds a Name=value pair for every input that is not null, in a fixed order, and joins
		/// them with commas; an empty value still yields its pair, so the default inputs end in
		/// "SearchString=,MaxResults=100,QueryTimeout=0".
		/// </summary>
		private string BuildReportParams(IData data)
		{
			List<string> paramList = new List<string>();
			if ( ResourceType != null ) 
				paramList.Add(string.Format("{0}={1}", "ResourceType", ResourceType.GetValue(data)));
			if ( DataClassFilter != null ) 
				paramList.Add(string.Format("{0}={1}", "DataClassFilter", DataClassFilter.GetValue(data)));
			if ( SearchString != null ) 
				paramList.Add(string.Format("{0}={1}", "SearchString", SearchString.GetValue(data)));
			if ( MaxResults != null ) 
				paramList.Add(string.Format("{0}={1}", "MaxResults", MaxResults.GetValue(data)));
			if ( QueryTimeout != null ) 
				paramList.Add(string.Format("{0}={1}", "QueryTimeout", QueryTimeout.GetValue(data)));

			if ( paramList.Count > 0 )
			{
				return string.Join(",", paramList.ToArray());
			}
			
			return null;
		}
		#endregion

		#region Validation
		/// <summary>
		/// Only the output variable name is checked here; Timeout carries its own rule attribute.
		/// </summary>
		protected override InvalidReason[] RunValidation()
		{
			InvalidReasonsList lst = new InvalidReasonsList();
		
			if (string.IsNullOrEmpty(GetAllSoftwareTypesResultVariableName)) 
				lst.Add(new InvalidReason(this, "GetAllSoftwareTypesResultVariableName cannot be empty"));
		
			return lst.GetInvalidReasons();

		}
		#endregion
		#region Override

		void IStorable.ReadFromStream(ObjectReadStream stream)
		{
			// Base state is read first, matching WriteToStream, which writes base state first.
			base.ReadFromStream(stream);
	
			// Each key is read only if present, so a missing entry keeps the field initializer
			// default.
			if (stream.ContainsValue("_Timeout")) _Timeout = (VariableOrValueDataType) stream.GetValue("_Timeout" , typeof( VariableOrValueDataType ));

			if (stream.ContainsValue("overrideDefaultUrl"))
				overrideDefaultUrl = stream.GetValue<bool>("overrideDefaultUrl");
			if (stream.ContainsValue("reportWebserviceUrl"))
				reportWebserviceUrl = stream.GetValue<string>("reportWebserviceUrl");
			if (stream.ContainsValue("_GetAllSoftwareTypesResultVariableName"))
				_GetAllSoftwareTypesResultVariableName = stream.GetValue<string>("_GetAllSoftwareTypesResultVariableName");

			if (stream.ContainsValue("_throwExceptionWhenValuesMismatch")) {
				throwExceptionWhenValuesMismatch = stream.GetBoolean("_throwExceptionWhenValuesMismatch");
			}

			// A single-underscore key holds a plain string that is wrapped as a string-typed
			// value; the double-underscore key holds a full VariableOrValueDataType and, being
			// read second, wins if both exist.
			if (stream.ContainsValue("_ResourceType")) {
				string val = stream.GetValue<string>("_ResourceType");
				_ResourceType= new VariableOrValueDataType(typeof( string ), val);
			}
			if (stream.ContainsValue("__ResourceType")) {
				_ResourceType= stream.GetValue<VariableOrValueDataType>("__ResourceType");
			}
			if (stream.ContainsValue("_DataClassFilter")) {
				string val = stream.GetValue<string>("_DataClassFilter");
				_DataClassFilter= new VariableOrValueDataType(typeof( string ), val);
			}
			if (stream.ContainsValue("__DataClassFilter")) {
				_DataClassFilter= stream.GetValue<VariableOrValueDataType>("__DataClassFilter");
			}
			if (stream.ContainsValue("_SearchString")) {
				string val = stream.GetValue<string>("_SearchString");
				_SearchString= new VariableOrValueDataType(typeof( string ), val);
			}
			if (stream.ContainsValue("__SearchString")) {
				_SearchString= stream.GetValue<VariableOrValueDataType>("__SearchString");
			}
			if (stream.ContainsValue("_MaxResults")) {
				string val = stream.GetValue<string>("_MaxResults");
				_MaxResults= new VariableOrValueDataType(typeof( string ), val);
			}
			if (stream.ContainsValue("__MaxResults")) {
				_MaxResults= stream.GetValue<VariableOrValueDataType>("__MaxResults");
			}
			if (stream.ContainsValue("_QueryTimeout")) {
				string val = stream.GetValue<string>("_QueryTimeout");
				_QueryTimeout= new VariableOrValueDataType(typeof( string ), val);
			}
			if (stream.ContainsValue("__QueryTimeout")) {
				_QueryTimeout= stream.GetValue<VariableOrValueDataType>("__QueryTimeout");
			}
		}

		/// <summary>
		/// Writes only the double-underscore keys for the inputs, so a component saved here is read
		/// back through the second branch of each pair in ReadFromStream.
		/// </summary>
		void IStorable.WriteToStream(ObjectWriteStream stream)
		{
			base.WriteToStream(stream);
			stream.AddValue("_Timeout", this._Timeout);

			stream.AddValue("reportWebserviceUrl", reportWebserviceUrl);
			stream.AddValue("overrideDefaultUrl", overrideDefaultUrl);
			stream.AddValue("_GetAllSoftwareTypesResultVariableName", _GetAllSoftwareTypesResultVariableName);
			stream.AddValue("_throwExceptionWhenValuesMismatch", throwExceptionWhenValuesMismatch);
			stream.AddValue("__ResourceType", _ResourceType);
			stream.AddValue("__DataClassFilter", _DataClassFilter);
			stream.AddValue("__SearchString", _SearchString);
			stream.AddValue("__MaxResults", _MaxResults);
			stream.AddValue("__QueryTimeout", _QueryTimeout);
		}

		/// <summary>
		/// Declares the output variable under the same name Run writes to, with the result type, so
		/// later workflow steps can see it.
		/// </summary>
		public DataDefinition[] GetAddedData()
		{
			DataDefinition[] returnData = new DataDefinition[1];
			returnData[0] = new DataDefinition(GetAllSoftwareTypesResultVariableName , typeof(GetAllSoftwareTypesResult) , true);
			return returnData;
		}
		#endregion
	}

	/// <summary>
	/// Plain holder filled by reflection in ConvertResult; its property names must equal the
	/// cleaned report column names, such as Field_guid for a column named _guid.
	/// </summary>
	[Serializable]
	public class GetAllSoftwareTypesResult
	{
		private System.Guid m_Field_guid;
		private string m_Name;

		public GetAllSoftwareTypesResult()
		{
		}
	
		public System.Guid Field_guid
		{
		get
		{
			return m_Field_guid;
		}
		set
		{
			m_Field_guid = value;
		}
		}
		public string Name
	{
		get
		{
			return m_Name;
		}
		set
		{
			m_Name = value;
		}
	}
		
		/// <summary>
		/// Lists every public property as "name = value" on its own line after a header line, using
		/// reflection so added properties appear without changes here.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("GetAllSoftwareTypesResult : ").AppendLine();
			Type thisType = this.GetType();

			foreach (PropertyInfo prop in thisType.GetProperties())
			{
				sb.AppendFormat("{0} = {1}", prop.Name, prop.GetValue(this, null)).AppendLine();
			}

			return sb.ToString();
		}
	}

	/// <summary>
	/// Registers GetAllSoftwareTypesResult with the data framework: it accepts only that exact type
	/// and creates either an empty array or a blank instance.
	/// </summary>
	public class GetAllSoftwareTypesResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
	{
		#region AbstractDataHandler Members

		protected override bool CanConvertFrom(Type type)
		{
			if (type.Equals(typeof(GetAllSoftwareTypesResult))) return true;
			return false;
		}

		public override object CreateNew(bool array)
		{
			if (array)
				return new GetAllSoftwareTypesResult[0];
			else
				return new GetAllSoftwareTypesResult();
		}

		public override Type DataType
		{
			get
			{
				return typeof(GetAllSoftwareTypesResult);
			}
		}

		#endregion
	}
} //namespace
