/*
 * Runs one fixed Notification Server report through a report-management web service and stores its
 * rows as an array of typed result objects in a workflow variable. Run gets the service,
 * optionally overrides its URL, can clear proxy lookup, sets the timeout, then calls RunReport, or
 * RunReportWithParameters when BuildReportParams yields text. FillDataSet loads the returned XML
 * node into a DataTable. ConvertResult then matches each column, renamed by GetDotNetName, to a
 * public property of GetAllHardwareTypesResult through reflection. The IStorable methods save and
 * restore the configuration under fixed keys, and GetAllHardwareTypesResultDataHandler lets the
 * data layer create empty instances or arrays of the result type.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Drawing.Design;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Xml;
using System.IO;
using LogicBase.Core.Traits;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.Utilities;
using LogicBase.Core.PropertySheets;
using LogicBase.Framework;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core;
using Alvovio.Workflow.Core;
using Alvovio.Workflow.Core.ReportMgmtWS7;
namespace SD.Components.NotificationServer7Reports
    {
	[HideIfNSVersionNotRegistered(Alvovio.Workflow.Core.Version.Version70)]
	[ComponentImage("BrarezaComponent.png", typeof(BaseBrarezaSinglePathWSComponent))]
	[ComponentCategory("Alvovio.SMP 7.Platform.Reporting.ServiceDesk")]
	[PropertyPageJoin("Configuration", "relative url","headers","inputs","outputs")]
	[PropertyPageJoin("Advanced", "Others")]
	[PropertyPageJoin("Params Usage", "input params", "output params")]
	[PropertyPageOrder("Configuration", "Advanced", "Params Usage", "Notification Server", "Settings")]
public class GetAllHardwareTypes : BaseBrarezaSinglePathWSComponent, IStorable, ISinglePathDataAdded {
    #region Constants
    /// <summary>
    /// Identifies the report passed to both RunReport and RunReportWithParameters, so every run of
    /// this component queries this same report.
    /// </summary>
    private const string reportGuid = "6d394fab-7912-4325-ba30-bd616b39dd7f";
    #endregion

    #region Fields
    /// <summary>
    /// When true, Run replaces the URL of the service returned by GetWebService with
    /// reportWebserviceUrl; when false that field is ignored at run time but is still saved and
    /// restored.
    /// </summary>
    private bool overrideDefaultUrl = false;
    private string  reportWebserviceUrl = "http://203.0.113.10/brareza/asdk.ns/ReportManagementService.asmx";	
    /// <summary>
    /// Exposed as ThrowExceptionOnBadValues. False makes ConvertResult log a property it cannot set
    /// and carry on; true lets the reflection exception escape from Run.
    /// </summary>
    [Category("Error Handling")]
    private bool throwExceptionWhenValuesMismatch = false;
    /// <summary>
    /// Matches every character that is not an ASCII letter, digit or underscore; GetDotNetName
    /// deletes these matches to turn a column name into a property name.
    /// </summary>
    private Regex regex = new Regex("[^a-zA-Z0-9_]");
    /// <summary>
    /// Default name of the workflow variable that Run writes; both Run and RunValidation reject an
    /// empty name.
    /// </summary>
    private string _GetAllHardwareTypesResultVariableName = "GetAllHardwareTypesResult";
    #endregion
    #region Properties

    [PropertyIndex(0)]
    [Category("relative url")]
    [DefaultValue(false)]
    public bool OverrideDefaultUrl {
        get { return overrideDefaultUrl; }
        set { overrideDefaultUrl = value; }
    }
    
    [Category("relative url")]
    [HideIfValueIs("OverrideDefaultUrl", false)]
    public string ReportWebserviceUrl {
        get { return reportWebserviceUrl; }
        set { reportWebserviceUrl = value; }
    }
    
	
	public bool ThrowExceptionOnBadValues {
        get { return throwExceptionWhenValuesMismatch; }
        set { throwExceptionWhenValuesMismatch = value; }
    }
	
	
	[Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
    [Category("outputs")]
    [VariableType(typeof(GetAllHardwareTypesResult), true, New = true)]
    public string GetAllHardwareTypesResultVariableName {
        get {return _GetAllHardwareTypesResultVariableName;}
        set
        {
			_GetAllHardwareTypesResultVariableName = value;
			IsValid(true);
        }
    }

		/// <summary>
		/// Value or variable holding the service timeout, 10000 by default; Run casts whatever it
		/// resolves to int, so it must resolve to an Int32.
		/// </summary>
		private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(Int32), (Object)10000);
	[VariableType(typeof(Int32), false, false)]
    	[VariableOrValueNotEmptyRule]
		[Category("Others")]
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


	/// <summary>
	/// True by default; when it resolves to true, Run clears both the service's own proxy and the
	/// static default proxy.
	/// </summary>
	private VariableOrValueDataType _DisableWebProxyDetection = new VariableOrValueDataType(typeof(Boolean), (Object)true);
	[VariableOrValueNotEmptyRule]
	[VariableType(typeof(Boolean), false, false)]
	[Category("Others")]
	public VariableOrValueDataType DisableWebProxyDetection
    {
        get
        {
            return _DisableWebProxyDetection;
        }
        set
        {
            _DisableWebProxyDetection = value;
			IsValid(true);
        }
    }


#endregion
public GetAllHardwareTypes()
{
}

public override void Run(IData data)
{
    // Checked before any service call, so a blank output name fails without running the report.
    if (string.IsNullOrEmpty(GetAllHardwareTypesResultVariableName)) throw new ArgumentException("GetAllHardwareTypesResultVariableName cannot be empty");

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
        LogDebug(data, "Url = " + reportWebserviceUrl);
    }
    // The base class supplies the service object with its default URL; the URL override, proxy and
    // timeout below are applied to it before the report runs.
    Alvovio.Workflow.Core.ReportMgmtWS7.ReportManagementService reportmgmtws = (Alvovio.Workflow.Core.ReportMgmtWS7.ReportManagementService)GetWebService(Constants.ReportMgmtWS7, data);

	if(overrideDefaultUrl)
	{
    reportmgmtws.Url = reportWebserviceUrl;
	}
	
	// A null setting is treated like false. WebRequest.DefaultWebProxy is static, so setting it to
	// null also affects later web requests elsewhere in the same application domain.
	if( _DisableWebProxyDetection != null && (Boolean)_DisableWebProxyDetection.GetValue( data ) )
	{
		//Increase Visibility\performance so we don't have to continuously scan NS for "autoproxy.pac"
		reportmgmtws.Proxy = null;
		System.Net.WebRequest.DefaultWebProxy = null;
	}

	// A boxed value of any type other than Int32 makes this cast throw InvalidCastException.
	int timeout = (int)Timeout.GetValue(data);
    if (IsDebugEnabled)
    {
        LogDebug(data, "Timeout = " + timeout.ToString());
    }
    reportmgmtws.Timeout = timeout;


    if (IsDebugEnabled)
    {
        LogDebug(data, "Using Url = " + reportmgmtws.Url);
    }
	
	XmlNode node = null;
	// A null or empty parameter string selects the plain RunReport call; any other string goes to
	// RunReportWithParameters.
	string reportParams = BuildReportParams(data);
	if (string.IsNullOrEmpty(reportParams))
	{
		node = (XmlNode)reportmgmtws.RunReport(reportGuid);	
    }
	else
	{
		node = (XmlNode)reportmgmtws.RunReportWithParameters(reportGuid , reportParams);
	}
	
	DataTable reportData = FillDataSet(node);
	
	GetAllHardwareTypesResult[] results = ConvertResult(reportData, data);
    // A table with no rows gives an empty array here, so the variable is still set.
    data[GetAllHardwareTypesResultVariableName] = results;
}



/// <summary>
/// Serializes the node to UTF-8 bytes and lets DataSet.ReadXml infer tables from them. Only the
/// first table is used, and XML that yields no table makes Tables[0] throw.
/// </summary>
private DataTable FillDataSet(XmlNode node)
{
	DataSet ds = new DataSet();
	byte[] byteArray = Encoding.UTF8.GetBytes(node.OuterXml);
    MemoryStream stream = new MemoryStream(byteArray);
    
    ds.ReadXml(stream);
	return ds.Tables[0];
}

/// <summary>
/// Builds one result object per row. Each column is renamed by GetDotNetName and matched to a
/// public instance property by exact, case-sensitive name; a column with no match is skipped, so
/// its data is dropped.
/// </summary>
private GetAllHardwareTypesResult[] ConvertResult(DataTable result, IData data)
{
	List<GetAllHardwareTypesResult> reportResults = new List<GetAllHardwareTypesResult>();
	
	Type objType = typeof(GetAllHardwareTypesResult);
	
	if(IsDebugEnabled)
	{
		LogDebug(data, string.Format("Properties for type {0}:", "GetAllHardwareTypesResult"));
		foreach(PropertyInfo property in objType.GetProperties())
		{
			LogDebug(data, string.Format("Property is {0}", property.Name));
		}
	}
	
	foreach(DataRow row in result.Rows)
	{
		GetAllHardwareTypesResult results = new GetAllHardwareTypesResult();
		
		foreach(System.Data.DataColumn col in result.Columns)
		{
			string netFieldName = GetDotNetName(col.ColumnName, col);
			if(IsDebugEnabled)
			{
				LogDebug(data, string.Format("Finding property {0} for column {1}.", netFieldName, col.ColumnName));
			}
			
			PropertyInfo resultField = objType.GetProperty(netFieldName, BindingFlags.Public | BindingFlags.Instance);
			if(resultField != null)
			{
				object resultValue = row[col];
				
				// DBNull becomes an empty string. That suits Name or Description, but for an
				// Int32, Guid or DateTime property such as CreatedDate, SetValue then throws, and
				// the flag below decides whether the exception is logged or rethrown.
				if(Convert.IsDBNull(resultValue))
				{
					resultValue = string.Empty;
					if(IsDebugEnabled) LogDebug(data, string.Format("Datacolumn {0} was DBNull-using string.Empty", col.ColumnName));
				}
				if(IsDebugEnabled)
				{
					LogDebug(data, string.Format("Setting property {0} from datacolumn {1} to value {2}", netFieldName, col.ColumnName, resultValue));
				}
				
				// In this mode a failed assignment is logged and the loop continues, so the object
				// is still added with that property left at its default.
				if(!throwExceptionWhenValuesMismatch)
				{
                    try
                    {
                        resultField.SetValue(results, resultValue, null);
                    }
                    catch(Exception e)
                    {
                        LogError(data, string.Format("Could not set value for column because of exception: {0}", e.Message));
                    }
				}
				else
				{
					resultField.SetValue(results, resultValue, null);
				}
			}
			else
			{
				if(IsDebugEnabled) LogDebug(data, string.Format("Unable to find PropertyInfo for field {0}", netFieldName));
			}
		}
		reportResults.Add(results);
	}
	return reportResults.ToArray();
}

/// <summary>
/// Strips disallowed characters, then makes sure a letter comes first. Examples: "Resource Type Id"
/// gives "ResourceTypeId"; "2nd" gives "Field2nd"; "_id" gives "Field_id"; a name made only of
/// stripped characters in column 3 gives "Result_3", which already starts with a letter. The
/// fallback also ensures index 0 exists.
/// </summary>
private string GetDotNetName(string name, DataColumn col)
{
	string dotNetName = regex.Replace(name, "");
	
	if(string.IsNullOrEmpty(dotNetName))
	{
		dotNetName = "Result_" + col.Ordinal;
	}
	
	if(!Char.IsLetter(dotNetName[0]))
	{
		dotNetName = "Field" + dotNetName;
	}
	return dotNetName;
}

/// <summary>
/// Joins the collected parameters with commas and returns null when there are none, which sends Run
/// to the parameterless RunReport call.
/// </summary>
private string BuildReportParams(IData data)
	{
		List<string> reportParameters = new List<string>();
		
		if(reportParameters.Count > 0)
		{
			return string.Join(",", reportParameters.ToArray());
		}
		else
		{
		return null;
		}
	}

/// <summary>
/// Reports the same empty-name condition that Run throws on, so it can surface before execution.
/// </summary>
protected override InvalidReason[] RunValidation()
{
	InvalidReasonsList reasons = new InvalidReasonsList();
		
    if (string.IsNullOrEmpty(GetAllHardwareTypesResultVariableName))reasons.Add(new InvalidReason(this, "GetAllHardwareTypesResultVariableName cannot be empty"));	
		
	return reasons.GetInvalidReasons();
}


#region IStorable Members

/// <summary>
/// Each key is optional, and a missing key leaves its field at the initializer value. Keys must
/// match WriteToStream exactly, including the leading underscore on the mismatch-flag key, which
/// differs from the field name.
/// </summary>
void IStorable.ReadFromStream(ObjectReadStream stream) {
    base.ReadFromStream(stream);

    if (stream.ContainsValue("_Timeout")) _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));

    if (stream.ContainsValue("overrideDefaultUrl")) overrideDefaultUrl = stream.GetValue<bool>("overrideDefaultUrl");

    if (stream.ContainsValue("reportWebserviceUrl")) reportWebserviceUrl = stream.GetValue<string>("reportWebserviceUrl");
    if (stream.ContainsValue("_GetAllHardwareTypesResultVariableName")) _GetAllHardwareTypesResultVariableName = stream.GetValue<string>("_GetAllHardwareTypesResultVariableName");

	if(stream.ContainsValue("_throwExceptionWhenValuesMismatch")) 
	{
		throwExceptionWhenValuesMismatch = stream.GetBoolean("_throwExceptionWhenValuesMismatch");
	}
	if(stream.ContainsValue("_DisableWebProxyDetection")) {
		_DisableWebProxyDetection = stream.GetValue<VariableOrValueDataType>("_DisableWebProxyDetection");
	}
}

/// <summary>
/// Writes the base state first, matching ReadFromStream, which reads the base state before its own
/// keys.
/// </summary>
void IStorable.WriteToStream(ObjectWriteStream stream) {
    base.WriteToStream(stream);
    stream.AddValue("_Timeout", _Timeout);
    stream.AddValue("reportWebserviceUrl", reportWebserviceUrl);
    stream.AddValue("overrideDefaultUrl", overrideDefaultUrl);
    stream.AddValue("_GetAllHardwareTypesResultVariableName", _GetAllHardwareTypesResultVariableName);

	stream.AddValue("_throwExceptionWhenValuesMismatch", throwExceptionWhenValuesMismatch);
	stream.AddValue("_DisableWebProxyDetection", _DisableWebProxyDetection);
}

#endregion
#region ISinglePathDataAdded Members
/// <summary>
/// Declares the single variable that Run writes, using the configured name and the result type; the
/// two must stay in step.
/// </summary>
public DataDefinition[] GetAddedData() {
    DataDefinition[] dataDef = new DataDefinition[1];
    dataDef[0] = new DataDefinition(GetAllHardwareTypesResultVariableName, typeof(GetAllHardwareTypesResult), true);
    return dataDef;
}

#endregion
}

/// <summary>
/// One report row. ConvertResult fills a property only when a cleaned column name equals it
/// exactly; otherwise the property keeps its type default.
/// </summary>
[Serializable]
public class GetAllHardwareTypesResult
{
	#region Fields
	private System.Int32 m_ResourceTypeId;
	private System.Guid m_Guid;
	private System.Guid m_ClassGuid;
	private System.String m_Name;
	private System.String m_Description;
	private System.DateTime m_CreatedDate;
	private System.DateTime m_ModifiedDate;
    #endregion
    
    #region Properties
	public System.Int32 ResourceTypeId
	{
		get { return m_ResourceTypeId; }
		set { m_ResourceTypeId = value; }
	}
	
	public System.Guid Guid
	{
		get { return m_Guid; }
		set { m_Guid = value; }
	}
	
	public System.Guid ClassGuid
	{
		get { return m_ClassGuid; }
		set { m_ClassGuid = value; }
	}
	
	public System.String Name
	{
		get { return m_Name; }
		set { m_Name = value; }
	}
	
	public System.String Description
	{
		get { return m_Description; }
		set { m_Description = value; }
	}
	
	public System.DateTime CreatedDate
	{
		get { return m_CreatedDate; }
		set { m_CreatedDate = value; }
	}
	
	public System.DateTime ModifiedDate
	{
		get { return m_ModifiedDate; }
		set { m_ModifiedDate = value; }
	}
	#endregion
	
	#region Overrides
	public override string ToString()
	{
		// Produces a header line, then one "Name = value" line for each public property, read by
		// reflection.
		StringBuilder builder = new StringBuilder("GetAllHardwareTypesResult : ").AppendLine();
		Type type = this.GetType();
		foreach(PropertyInfo info in type.GetProperties())
		{
			builder.AppendFormat("{0} = {1}",info.Name, info.GetValue(this, null)).AppendLine();
		}
		return builder.ToString();
	}
	#endregion
}

/// <summary>
/// Lets the data layer recognise and create GetAllHardwareTypesResult values. CanConvertFrom
/// accepts only that exact type, and CreateNew returns an empty array when asked for an array,
/// otherwise a new single instance.
/// </summary>
public class GetAllHardwareTypesResultDataHandler : LogicBase.Core.Data.AbstractDataHandler, LogicBase.Core.Data.IMultipleValueDataHandler
    {
        // Methods
        protected override bool CanConvertFrom(Type type)
        {
            if (type.Equals(typeof(GetAllHardwareTypesResult)))
            {
                return true;
            }

            return false;
        }

        public override object CreateNew(bool array)
        {   
 			if (array)
            {
                return new GetAllHardwareTypesResult[0];
            }
            else
            {
                return new GetAllHardwareTypesResult();
            }
        }

        // Properties
        public override Type DataType
        {
            get
            {
                return typeof(GetAllHardwareTypesResult);
            }
        }
    }
}
