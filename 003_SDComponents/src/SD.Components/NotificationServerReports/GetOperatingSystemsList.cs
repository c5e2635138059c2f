/*
 * Runs one fixed Notification Server report and returns its rows as GetOperatingSystemsListResult
 * objects holding an operating system name and version. Run gets the report-management service
 * from the base class, applies the optional URL override and the timeout, and runs the report. It
 * then passes the XML reply through FillDataSet and ConvertResult and stores the resulting array
 * in the configured variable. Column names are cleaned by GetDotNetName and matched to properties
 * by reflection, so only columns that become OSName or OSVersion after cleaning are kept.
 * Configuration is saved and restored through IStorable keys, and RunValidation repeats Run's
 * empty-name check.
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
using Alvovio.Workflow.Core.ReportMgmtWS;
using LogicBase.Core.Licensing.New.Attributes;

namespace SD.Components.NotificationServerReports
    {
	[ComponentCategory("Alvovio.Service Desk.Notification Server Reports")]
	[ServiceContext("ServiceDesk")]
	[ComponentImage("BrarezaComponent.png", typeof(BaseBrarezaSinglePathWSComponent))]
	[PropertyPageJoin("Configuration", "relative url","headers","inputs","outputs")]
	[PropertyPageJoin("Advanced", "Others")]
	[PropertyPageJoin("Params Usage", "input params", "output params")]
	[PropertyPageOrder("Configuration", "Advanced", "Params Usage", "Notification Server", "Settings")]
public class GetOperatingSystemsList : BaseBrarezaSinglePathWSComponent, IStorable, ISinglePathDataAdded {
    #region Constants
    /// <summary>
    /// Passed to both RunReport and RunReportWithParameters, so this component always queries this
    /// one report.
    /// </summary>
    private const string reportGuid = "bc740fd1-690c-4ede-8f59-493577d8c752";
    #endregion

    #region Fields
    /// <summary>
    /// Only when true does Run point the service at reportWebserviceUrl; the URL field is saved
    /// either way.
    /// </summary>
    private bool overrideDefaultUrl = false;
    private string  reportWebserviceUrl = "http://203.0.113.20/brareza/asdk.ns/ReportManagementService.asmx";	
    /// <summary>
    /// Exposed as ThrowExceptionOnBadValues. False: a value ConvertResult cannot assign is logged
    /// and skipped. True: the exception from SetValue ends Run.
    /// </summary>
    [Category("Error Handling")]
    private bool throwExceptionWhenValuesMismatch = false;
    /// <summary>
    /// Keeps only ASCII letters, digits and underscores when GetDotNetName cleans a column name.
    /// </summary>
    private Regex regex = new Regex("[^a-zA-Z0-9_]");
    private string _GetOperatingSystemsListResultVariableName = "GetOperatingSystemsListResult";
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
	
	
    [Category("outputs")]
    [VariableType(typeof(GetOperatingSystemsListResult), true, New = true)]
    [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
    public string GetOperatingSystemsListResultVariableName {
        get {return _GetOperatingSystemsListResultVariableName;}
        set
        {
			_GetOperatingSystemsListResultVariableName = value;
			IsValid(true);
        }
    }

	/// <summary>
	/// Resolved at run time and cast to int before being assigned to the service timeout; defaults
	/// to 10000.
	/// </summary>
	private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(Int32), (Object)10000);
    	[VariableOrValueNotEmptyRule]
    	[VariableType(typeof(Int32), false, false)]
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


#endregion
public GetOperatingSystemsList()
{
}

public override void Run(IData data)
{
    // Fails before contacting the service if no output variable is named.
    if (string.IsNullOrEmpty(GetOperatingSystemsListResultVariableName)) throw new ArgumentException("GetOperatingSystemsListResultVariableName cannot be empty");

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
    // The URL override and timeout below are the only changes made to this service object before
    // the report runs.
    Alvovio.Workflow.Core.ReportMgmtWS.ReportManagementService reportmgmtws = (Alvovio.Workflow.Core.ReportMgmtWS.ReportManagementService)GetWebService(Constants.ReportMgmtWS, data);

	if(overrideDefaultUrl)
	{
    reportmgmtws.Url = reportWebserviceUrl;
	}
	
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
	string reportParams = BuildReportParams(data);
	// BuildReportParams returns null when it collects no parameters, which selects the
	// parameterless call.
	if (string.IsNullOrEmpty(reportParams))
	{
		node = (XmlNode)reportmgmtws.RunReport(reportGuid);	
    }
	else
	{
		node = (XmlNode)reportmgmtws.RunReportWithParameters(reportGuid , reportParams);
	}
	
	DataTable reportData = FillDataSet(node);
	
	GetOperatingSystemsListResult[] results = ConvertResult(reportData, data);
    data[GetOperatingSystemsListResultVariableName] = results;
}



/// <summary>
/// Turns the node into UTF-8 bytes so DataSet.ReadXml can read it as a stream. Extra tables are
/// ignored, and a reply that yields no table makes Tables[0] throw.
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
/// Each row gives one result. A column named "OS Version" becomes "OSVersion", matches the property
/// and is assigned; a column such as "Build" has no property and is skipped with a debug message.
/// </summary>
private GetOperatingSystemsListResult[] ConvertResult(DataTable result, IData data)
{
	List<GetOperatingSystemsListResult> reportResults = new List<GetOperatingSystemsListResult>();
	
	Type objType = typeof(GetOperatingSystemsListResult);
	
	if(IsDebugEnabled)
	{
		LogDebug(data, string.Format("Properties for type {0}:", "GetOperatingSystemsListResult"));
		foreach(PropertyInfo property in objType.GetProperties())
		{
			LogDebug(data, string.Format("Property is {0}", property.Name));
		}
	}
	
	foreach(DataRow row in result.Rows)
	{
		GetOperatingSystemsListResult results = new GetOperatingSystemsListResult();
		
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
				
				// An empty string replaces DBNull; both properties of this result type are
				// strings, so this substitution can be assigned.
				if(Convert.IsDBNull(resultValue))
				{
					resultValue = string.Empty;
					if(IsDebugEnabled) LogDebug(data, string.Format("Datacolumn {0} was DBNull-using string.Empty", col.ColumnName));
				}
				if(IsDebugEnabled)
				{
					LogDebug(data, string.Format("Setting property {0} from datacolumn {1} to value {2}", netFieldName, col.ColumnName, resultValue));
				}
				
				// In lenient mode a failed assignment is logged and the row is still added with
				// that property unset.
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
/// Removes disallowed characters and falls back to "Result_" plus the column ordinal when nothing
/// is left. It then prefixes "Field" when the first character is not a letter, so "9x" becomes
/// "Field9x" and "_os" becomes "Field_os".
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
/// Comma-joins any collected parameters and returns null for an empty list.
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

protected override InvalidReason[] RunValidation()
{
	InvalidReasonsList reasons = new InvalidReasonsList();
		
    if (string.IsNullOrEmpty(GetOperatingSystemsListResultVariableName))reasons.Add(new InvalidReason(this, "GetOperatingSystemsListResultVariableName cannot be empty"));	
		
	return reasons.GetInvalidReasons();
}


#region IStorable Members

/// <summary>
/// Restores only the keys present in the stream, and absent keys keep the field defaults. The key
/// strings must match those in WriteToStream.
/// </summary>
void IStorable.ReadFromStream(ObjectReadStream stream) {
    base.ReadFromStream(stream);

    if (stream.ContainsValue("_Timeout")) _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));

    if (stream.ContainsValue("overrideDefaultUrl")) overrideDefaultUrl = stream.GetValue<bool>("overrideDefaultUrl");

    if (stream.ContainsValue("reportWebserviceUrl")) reportWebserviceUrl = stream.GetValue<string>("reportWebserviceUrl");
    if (stream.ContainsValue("_GetOperatingSystemsListResultVariableName")) _GetOperatingSystemsListResultVariableName = stream.GetValue<string>("_GetOperatingSystemsListResultVariableName");

	if(stream.ContainsValue("_throwExceptionWhenValuesMismatch")) 
	{
		throwExceptionWhenValuesMismatch = stream.GetBoolean("_throwExceptionWhenValuesMismatch");
	}
}

/// <summary>
/// Saves the base state first, then the timeout, the URL settings, the variable name and the
/// mismatch flag, under the keys ReadFromStream expects.
/// </summary>
void IStorable.WriteToStream(ObjectWriteStream stream) {
    base.WriteToStream(stream);
    stream.AddValue("_Timeout", _Timeout);
    stream.AddValue("reportWebserviceUrl", reportWebserviceUrl);
    stream.AddValue("overrideDefaultUrl", overrideDefaultUrl);
    stream.AddValue("_GetOperatingSystemsListResultVariableName", _GetOperatingSystemsListResultVariableName);

	stream.AddValue("_throwExceptionWhenValuesMismatch", throwExceptionWhenValuesMismatch);
}

#endregion
#region ISinglePathDataAdded Members
/// <summary>
/// Declares the output variable under its current name with the result type, matching what Run
/// stores.
/// </summary>
public DataDefinition[] GetAddedData() {
    DataDefinition[] dataDef = new DataDefinition[1];
    dataDef[0] = new DataDefinition(GetOperatingSystemsListResultVariableName, typeof(GetOperatingSystemsListResult), true);
    return dataDef;
}

#endregion
}

/// <summary>
/// Holds one report row; ConvertResult fills it by matching cleaned column names to OSName and
/// OSVersion, and unmatched properties stay null.
/// </summary>
[Serializable]
public class GetOperatingSystemsListResult
{
	#region Fields
	private System.String m_OSName;
	private System.String m_OSVersion;
    #endregion
    
    #region Properties
	public System.String OSName
	{
		get { return m_OSName; }
		set { m_OSName = value; }
	}
	
	public System.String OSVersion
	{
		get { return m_OSVersion; }
		set { m_OSVersion = value; }
	}
	#endregion
	
	#region Overrides
	public override string ToString()
	{
		// Lists each public property as "Name = value" on its own line beneath a header line.
		StringBuilder builder = new StringBuilder("GetOperatingSystemsListResult : ").AppendLine();
		Type type = this.GetType();
		foreach(PropertyInfo info in type.GetProperties())
		{
			builder.AppendFormat("{0} = {1}",info.Name, info.GetValue(this, null)).AppendLine();
		}
		return builder.ToString();
	}
	#endregion
}


}
