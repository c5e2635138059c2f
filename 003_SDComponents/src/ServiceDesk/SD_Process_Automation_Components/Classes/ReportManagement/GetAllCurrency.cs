/*
 * Runs one fixed report on a reporting web service and turns the XML rows it returns into an array
 * of typed result objects in workflow data. Run resolves the service proxy and its URL and
 * timeout, then BuildReportParams joins the input properties into a parameter string. FillDataSet
 * parses the reply into a DataTable, and ConvertResult maps each column onto a result property
 * through the name that GetDotNetName derives. The array is written under the configured variable
 * name, which GetAddedData also declares to the designer. The IStorable methods persist the
 * settings under matching keys, and the data handler lets the platform create and recognise the
 * result type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using System.IO;
using LogicBase.Core;
using LogicBase.Core.Attribs;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Framework;
using Alvovio.Workflow.Core;
using Data = LogicBase.Core.Data.Data;

namespace SD.Components.NotificationServer7Reports
{
	[ComponentImage("BrarezaComponent.png", typeof(BaseBrarezaSinglePathWSComponent))]
	[PropertyPageOrder("Configuration", "Advanced", "Params Usage","Notification Server" ,"Settings")]
	[PropertyPageJoin("Configuration", "relative url", "headers", "inputs", "outputs")]
	[PropertyPageJoin("Advanced", "Others")]
	[PropertyPageJoin("Params Usage", "input params", "output params")]    
	[ServiceContext("ServiceDesk")]
	[ComponentCategory("Alvovio.Platform.Reporting.Search")]
	    
	public class GetAllCurrency : BaseBrarezaSinglePathWSComponent, IStorable, ISinglePathDataAdded
	{
		/// <summary>
		/// Report identifier passed to both RunReport calls, so every run of this component targets
		/// the same report.
		/// </summary>
		private const string reportGuid = "6391aa43-8567-4c59-9224-ef1f30f05d87";
		/// <summary>
		/// When true, Run replaces the URL of the proxy from GetWebService with
		/// reportWebserviceUrl; when false, that URL is only logged.
		/// </summary>
		private bool overrideDefaultUrl = false;
		/// <summary>
		/// When false, ConvertResult logs and skips any property assignment that throws; when true,
		/// the exception leaves Run and no output is written.
		/// </summary>
		[Category("Error Handling")]
		private bool throwExceptionWhenValuesMismatch = false;
		/// <summary>
		/// Matches every character other than ASCII letters, digits and underscore, so
		/// GetDotNetName can strip them from column names.
		/// </summary>
		private Regex regex = new Regex("[^a-zA-Z0-9_]");
		private string reportWebserviceUrl = "http://10.113.0.71/brareza/asdk.ns/ReportManagementService.asmx";
		
		[DefaultValue(false)]
		[Category("relative url")]
		[PropertyIndex(0)]
		public bool OverrideDefaultUrl
		{
		    get { return overrideDefaultUrl; }
		    set { overrideDefaultUrl = value; }
		}
			                            
		/// <summary>
		/// Hidden in the property sheet while OverrideDefaultUrl is false, since Run ignores it
		/// then.
		/// </summary>
		[Category("relative url")]
		[HideIfValueIs("OverrideDefaultUrl", false)]
		public string ReportWebserviceUrl
		{
		    get { return reportWebserviceUrl; }
		    set { reportWebserviceUrl = value; }
		}
			                        
		/// <summary>
		/// Public access to the mismatch flag that ConvertResult checks on every property
		/// assignment.
		/// </summary>
		public bool ThrowExceptionOnBadValues
		{
		    get { return throwExceptionWhenValuesMismatch; }
		    set { throwExceptionWhenValuesMismatch = value; }
		}
			                        
		/// <summary>
		/// The five inputs are resolved on each run by BuildReportParams and sent to the report as
		/// NAME=value pairs.
		/// </summary>
		private VariableOrValueDataType _ResourceType =
			new VariableOrValueDataType(typeof(System.String), "53C541EE-A276-45AF-B477-AC5226838E77");
		[VariableTypeAttribute(typeof(System.String))]
		[Category("inputs")]	
		public VariableOrValueDataType ResourceType
		{
			get{ return _ResourceType; }
			set{ _ResourceType = value; }
		}
		
		private VariableOrValueDataType _DataClassFilter =
			new VariableOrValueDataType(typeof(System.String), "43da31ab-9a28-4985-bfe6-15f33a6037d4");
		[Category("inputs")]
		[VariableTypeAttribute(typeof(System.String))]
		public VariableOrValueDataType DataClassFilter
		{
			get{ return _DataClassFilter; }
			set{ _DataClassFilter = value; }
		}
		
		private VariableOrValueDataType _SearchString =
			new VariableOrValueDataType(typeof(System.String), "");
		[Category("inputs")]
		[VariableTypeAttribute(typeof(System.String))]
		public VariableOrValueDataType SearchString
		{
			get{ return _SearchString; }
			set{ _SearchString = value; }
		}
		
		/// <summary>
		/// Kept as a string and passed into the parameter text verbatim; nothing here parses it as
		/// a number.
		/// </summary>
		private VariableOrValueDataType _MaxResults =
			new VariableOrValueDataType(typeof(System.String), "100");
		[VariableTypeAttribute(typeof(System.String))]
		[Category("inputs")]	
		public VariableOrValueDataType MaxResults
		{
			get{ return _MaxResults; }
			set{ _MaxResults = value; }
		}
		
		/// <summary>
		/// Sent to the report as a parameter, unlike Timeout, which is applied to the web service
		/// proxy itself.
		/// </summary>
		private VariableOrValueDataType _QueryTimeout =
			new VariableOrValueDataType(typeof(System.String), "0");
		[VariableTypeAttribute(typeof(System.String))]
		[Category("inputs")]	
		public VariableOrValueDataType QueryTimeout
		{
			get{ return _QueryTimeout; }
			set{ _QueryTimeout = value; }
		}
		/// <summary>
		/// Workflow variable that Run fills; the setter re-runs validation so that clearing it
		/// marks the component invalid through RunValidation.
		/// </summary>
		private string _GetAllCurrencyResultVariableName ="GetAllCurrencyResult";
		[Category("outputs")]
		[Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
		[VariableType(typeof(GetAllCurrencyResult), true, New=true)]
		public string GetAllCurrencyResultVariableName
		{
			get { return _GetAllCurrencyResultVariableName; }
			set { _GetAllCurrencyResultVariableName = value; IsValid(true); }
		}

		/// <summary>
		/// Run casts this to int and assigns it to ws.Timeout; the not-empty rule keeps it from
		/// being left blank.
		/// </summary>
		private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);
		[VariableOrValueNotEmptyRule]
		[Category("Others")]
		[VariableType(typeof(int), false, false)]
		public VariableOrValueDataType Timeout
		{
			get { return _Timeout; }
			set { _Timeout = value; IsValid(true); }
		}    	       	    
		/// <summary>
		/// Validates the output name, configures the proxy, runs the report with or without
		/// parameters, converts the rows and stores the array.
		/// </summary>
		public override void Run(IData data)
		{
			// Checked at run time as well as in RunValidation, so the component fails before any
			// web call.
			if (string.IsNullOrEmpty(GetAllCurrencyResultVariableName))
				throw new ArgumentException("GetAllCurrencyResultVariableName cannot be empty");
	             
			string nsName = NotificationServerName.GetValue(data) as string;
			if (IsDebugEnabled){
				LogDebug(data,"nsName = " + nsName);
			}
			bool useHttps = (bool)UseHTTPS.GetValue(data);
			if (IsDebugEnabled){
				LogDebug(data,"overrideDefaultUrl = " + overrideDefaultUrl);
			}
			if (IsDebugEnabled){
				LogDebug(data,"Url = " + reportWebserviceUrl);
			}
			// The URL override is applied after GetWebService returns, so it takes precedence over
			// whatever URL the proxy was given.
			Alvovio.Workflow.Core.ReportMgmtWS7.ReportManagementService ws = (Alvovio.Workflow.Core.ReportMgmtWS7.ReportManagementService)
				GetWebService(Constants.ReportMgmtWS7, data);
			if (overrideDefaultUrl){
				ws.Url = reportWebserviceUrl;
			}
			
			// An unboxing cast, so the resolved value must be a boxed int or an
			// InvalidCastException is thrown.
			int timeout = (int)Timeout.GetValue(data);
			if (IsDebugEnabled){
				LogDebug(data,"Timeout = " + timeout);
			}
			ws.Timeout = timeout;
			if (IsDebugEnabled){
				LogDebug(data, "Using Url = " + ws.Url);
			}
			XmlNode xmlData = null;
			// The string is null only when all five input properties have been set to null; in
			// that case the report runs without parameters.
			string reportParams = BuildReportParams(data);
			if (string.IsNullOrEmpty(reportParams))
			{
			    xmlData = ws.RunReport(reportGuid);
			}
			else
			{
			    xmlData = ws.RunReportWithParameters(reportGuid, reportParams);
			} 
			// An empty table yields an empty array, which is still written to the output variable.
			DataTable result = FillDataSet(xmlData);
			GetAllCurrencyResult[] resultObjects = ConvertResult(result, data);
			data[GetAllCurrencyResultVariableName] = resultObjects;
		}
		
		/// <summary>
		/// Serialises the node to UTF-8 bytes and lets DataSet.ReadXml infer a schema; only the
		/// first inferred table is returned, and a reply that yields no table makes the Tables[0]
		/// access throw.
		/// </summary>
		private DataTable FillDataSet(XmlNode node)
		{
			DataSet ds = new DataSet();
			byte[] documentBytes = System.Text.Encoding.UTF8.GetBytes(node.OuterXml);
			
			MemoryStream reader = new MemoryStream(documentBytes);
			ds.ReadXml(reader);		
			
			return ds.Tables[0];
		} 
		
		/// <summary>
		/// Builds one result object per row, setting each public instance property whose name
		/// matches a converted column name; columns without a match are skipped and only logged.
		/// </summary>
		private GetAllCurrencyResult[] ConvertResult(DataTable result, IData data)
		{			
			// Build the results	
			List<GetAllCurrencyResult> resultlist = new List<GetAllCurrencyResult>();
			Type type = typeof(GetAllCurrencyResult);
			
			if (IsDebugEnabled)
			{
				LogDebug(data,string.Format("Properties for type {0}:", type.Name));
				foreach (PropertyInfo pi in type.GetProperties())
				{
					LogDebug(data, string.Format("Property is {0}", pi.Name));
				}
			}
			
			foreach (DataRow row in result.Rows)
			{
				GetAllCurrencyResult resultObject = new GetAllCurrencyResult();
				foreach (DataColumn column in result.Columns)
				{
					string fieldName = GetDotNetName(column.ColumnName, column);
					
					if (IsDebugEnabled)
					{
						LogDebug(data, string.Format("Finding property {0} for column {1}.", fieldName, column.ColumnName));
					}
						
					PropertyInfo pi = type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Instance);
					if (pi != null)
					{
						// DBNull becomes string.Empty; SetValue does no type conversion, so a
						// value whose type differs from the property's, such as a string for the
						// Guid property, throws ArgumentException, which is the case the mismatch
						// flag governs.
						object value = row[column];
						if (Convert.IsDBNull(value))
						{
							value = string.Empty;
							if (IsDebugEnabled) LogDebug(data, string.Format("Datacolumn {0} was DBNull-using string.Empty", column.ColumnName));
						}
						if (IsDebugEnabled) {
							LogDebug(data, string.Format("Setting property {0} " + 
						                                 "from datacolumn {1} to value {2}", fieldName, column.ColumnName, value));
						}

						// In this branch, a failed assignment leaves the property at its default,
						// and the object is still added to the results.
						if (!throwExceptionWhenValuesMismatch){
							try{
								pi.SetValue(resultObject, value, null);
							}
							catch(Exception ex){
								LogError(data, string.Format("Could not set value for column because of exception: {0}", ex.Message));
							}
						}
						else {
							pi.SetValue(resultObject, value, null);
						}
					}
					else
					{
						if (IsDebugEnabled) LogDebug(data, string.Format("Unable to find PropertyInfo for field {0}", fieldName));
					}
				}
				resultlist.Add(resultObject);
			}
			
			return resultlist.ToArray();
		}
		
		/// <summary>
		/// Turns a column name into a candidate property name: "_guid" keeps its underscore, does
		/// not start with a letter, and becomes "Field_guid", matching the Field_guid property.
		/// </summary>
		private string GetDotNetName(string name, DataColumn col)
		{
		    string fieldName;
		
		    fieldName = regex.Replace(name, "");
		    // A name made only of stripped characters falls back to its ordinal, e.g. "Result_3"
		    // for the fourth column, which already starts with a letter.
		    if (string.IsNullOrEmpty(fieldName))
		    {
		        fieldName = "Result_" + col.Ordinal;
		    }
		    
		    // Example: "2nd Value" loses the space to "2ndValue", then gains the prefix and
		    // becomes "Field2ndValue".
		    if (!Char.IsLetter(fieldName[0]))
		    { // must start with letter, so prepend 'Field'
		        fieldName = "Field" + fieldName;
		    }
		    return fieldName;
		}
		
		/// <summary>
		/// Emits "NAME=value" for each non-null input, joined by commas, e.g.
		/// "ResourceType=a,MaxResults=100"; values are inserted as resolved, with no escaping.
		/// </summary>
		private string BuildReportParams(IData data)
		{
		    List<string> reportParams = new List<string>();
		    if (ResourceType != null)
		        reportParams.Add(string.Format("{0}={1}", "ResourceType", ResourceType.GetValue(data)));
		    if (DataClassFilter != null)
		        reportParams.Add(string.Format("{0}={1}", "DataClassFilter", DataClassFilter.GetValue(data)));
		    if (SearchString != null)
		        reportParams.Add(string.Format("{0}={1}", "SearchString", SearchString.GetValue(data)));
		    if (MaxResults != null)
		        reportParams.Add(string.Format("{0}={1}", "MaxResults", MaxResults.GetValue(data)));
		    if (QueryTimeout != null)
		        reportParams.Add(string.Format("{0}={1}", "QueryTimeout", QueryTimeout.GetValue(data)));
		    if (reportParams.Count > 0)
		    {
		        return string.Join(",", reportParams.ToArray());
		    }
		    else
		    {
		        return null;
		    }
		}    
		
		/// <summary>
		/// The only rule checked is that the output variable name is set, mirroring the guard at
		/// the start of Run.
		/// </summary>
		protected override InvalidReason[] RunValidation()
		{
			InvalidReasonsList reasons = new InvalidReasonsList();
			if (string.IsNullOrEmpty(GetAllCurrencyResultVariableName))
				reasons.Add(new InvalidReason(this, "GetAllCurrencyResultVariableName cannot be empty"));
			return reasons.GetInvalidReasons();
		}
		
		#region Serialization

		/// <summary>
		/// Each key is optional; when a key is absent from the stream, its field keeps its
		/// initialiser value. Keys must match WriteToStream exactly, including
		/// "_throwExceptionWhenValuesMismatch" and the double-underscore input keys, which differ
		/// from the field names.
		/// </summary>
		void IStorable.ReadFromStream(ObjectReadStream stream)
		{
			base.ReadFromStream(stream);
			if(stream.ContainsValue("_Timeout")) _Timeout = 
				(VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
			if (stream.ContainsValue("overrideDefaultUrl"))
				overrideDefaultUrl = stream.GetValue<bool>("overrideDefaultUrl");
			if (stream.ContainsValue("reportWebserviceUrl"))
				reportWebserviceUrl = stream.GetValue<string>("reportWebserviceUrl");
			if(stream.ContainsValue("_GetAllCurrencyResultVariableName")) 
				_GetAllCurrencyResultVariableName = stream.GetValue<string>("_GetAllCurrencyResultVariableName");
			if (stream.ContainsValue("_throwExceptionWhenValuesMismatch"))
			{
				throwExceptionWhenValuesMismatch = stream.GetBoolean("_throwExceptionWhenValuesMismatch");
			}
			if (stream.ContainsValue("__ResourceType"))
			{
				_ResourceType = (VariableOrValueDataType)stream.GetValue<VariableOrValueDataType>("__ResourceType");
			}
			if (stream.ContainsValue("__DataClassFilter"))
			{
				_DataClassFilter = (VariableOrValueDataType)stream.GetValue<VariableOrValueDataType>("__DataClassFilter");
			}
			if (stream.ContainsValue("__SearchString"))
			{
				_SearchString = (VariableOrValueDataType)stream.GetValue<VariableOrValueDataType>("__SearchString");
			}
			if (stream.ContainsValue("__MaxResults"))
			{
				_MaxResults = (VariableOrValueDataType)stream.GetValue<VariableOrValueDataType>("__MaxResults");
			}
			if (stream.ContainsValue("__QueryTimeout"))
			{
				_QueryTimeout = (VariableOrValueDataType)stream.GetValue<VariableOrValueDataType>("__QueryTimeout");
			}
		}
		
        /// <summary>
        /// Writes the base state first and then every setting under the same keys that
        /// ReadFromStream looks for.
        /// </summary>
        void IStorable.WriteToStream(ObjectWriteStream stream)
		{
			base.WriteToStream(stream);
			stream.AddValue("_Timeout", _Timeout);
			stream.AddValue("reportWebserviceUrl", reportWebserviceUrl);
			stream.AddValue("overrideDefaultUrl", overrideDefaultUrl);

			stream.AddValue("_GetAllCurrencyResultVariableName", _GetAllCurrencyResultVariableName);
			stream.AddValue("_throwExceptionWhenValuesMismatch", throwExceptionWhenValuesMismatch);
			stream.AddValue("__ResourceType", _ResourceType);
			stream.AddValue("__DataClassFilter", _DataClassFilter);
			stream.AddValue("__SearchString", _SearchString);
			stream.AddValue("__MaxResults", _MaxResults);
			stream.AddValue("__QueryTimeout", _QueryTimeout);
		}
		
		#endregion
		
		/// <summary>
		/// Declares the output variable to the designer with the result type and the true flag,
		/// matching the array that Run stores under that name.
		/// </summary>
		public DataDefinition[] GetAddedData()
		{
			DataDefinition[] data = new DataDefinition[1];
			data[0] = new DataDefinition(GetAllCurrencyResultVariableName,
			                             typeof(GetAllCurrencyResult), true);
			return data;
		}
	}
		
	/// <summary>
	/// Its public property names are the targets that ConvertResult matches converted column names
	/// against, so a new report column is filled only if a property with the converted name is
	/// added here.
	/// </summary>
	[Serializable()]
	public class GetAllCurrencyResult
	{
	    private Guid m_Field_guid;
		private string m_Name;
		
		public Guid Field_guid
		{
			get { return m_Field_guid;}
			set { m_Field_guid = value; }
		}
		public string Name
		{
			get { return m_Name;}
			set { m_Name = value; }
		}
		
		/// <summary>
		/// Lists every public property with its current value, one per line, found by reflection.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("GetAllCurrencyResult : ").AppendLine();
			Type t = GetType();
			foreach (PropertyInfo info in t.GetProperties())
			{
				sb.AppendFormat("{0} = {1}", info.Name, info.GetValue(this, null)).AppendLine();
			}
			return sb.ToString();
		}
	}
	
	/// <summary>
	/// Registers the result type with the data system: it accepts only that exact type, and
	/// CreateNew returns either an empty array or a fresh instance.
	/// </summary>
	public class GetAllCurrencyResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
	{
		protected override bool CanConvertFrom(Type type)
		{
			if (type.Equals(typeof(GetAllCurrencyResult)))
				return true;
			return false;
		}
		
		public override object CreateNew(bool array)
		{
			if (array)
				return new GetAllCurrencyResult[0];
			return new GetAllCurrencyResult();
		}
		
		public override Type DataType
		{
			get { return typeof(GetAllCurrencyResult); }
		}
	}
}
