/*
 * Runs a fixed Notification Server report through the report management web service and turns its
 * rows into an array of AssetsByLocationResult objects stored in a workflow variable.
 * AssetsByLocation.Run picks the endpoint and timeout, sends the LocationId input as a report
 * parameter, loads the XML reply into a DataTable and maps each column onto a same-named property
 * by reflection. The component's settings persist through IStorable, with keys that ReadFromStream
 * and WriteToStream must keep in step, and GetAddedData declares the output variable.
 * AssetsByLocationResultDataHandler lets the workflow create and recognize values of the result
 * type.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Alvovio.Workflow.Core.ReportMgmtWS;
using Alvovio.Workflow.Core;
using LogicBase.Core;
using System.ComponentModel;
using System.Data;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Framework;
using System.Xml;
using System.Reflection;
using System.Text.RegularExpressions;
using System.IO;
using System.Drawing.Design;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Licensing.New.Attributes;


namespace SD.Components.NotificationServerReports
{
  [PropertyPageJoin("Configuration", "relative url", "headers", "inputs", "outputs")]
  [ServiceContext("ServiceDesk")]
  [ComponentCategory("Alvovio.Service Desk.Notification Server Reports")]
  [PropertyPageJoin("Advanced", "Others")]
  [PropertyPageJoin("Params Usage", "input params", "output params")]
  [PropertyPageOrder("Configuration", "Advanced", "Params Usage", "Notification Server", "Settings")]
  [ComponentImage("BrarezaComponent.png", typeof(BaseBrarezaSinglePathWSComponent))]
  public class AssetsByLocation : BaseBrarezaSinglePathWSComponent,IStorable, ISinglePathDataAdded {

    /// <summary>
    /// Identifies the report passed to RunReport or RunReportWithParameters; it is a constant and
    /// is not stored with the component.
    /// </summary>
    private const string reportGuid = "8e05b836-d1e6-4c6e-83c1-1c3fc8067fe0";
    private bool overrideDefaultUrl = false;
    [Category("Error Handling")]
    private bool throwExceptionWhenValuesMismatch = false;
    /// <summary>
    /// Matches every character that GetDotNetName removes from a column name, leaving only ASCII
    /// letters, digits and underscores.
    /// </summary>
    Regex regex = new Regex("[^a-zA-Z0-9_]", RegexOptions.None);
    /// <summary>
    /// Used only when overrideDefaultUrl is true; otherwise the URL returned by GetWebService is
    /// kept.
    /// </summary>
    private string reportWebserviceUrl = "http://203.0.113.71/brareza/asdk.ns/ReportManagementService.asmx";

    public AssetsByLocation() : base()  { }

    #region Overrides
    [Category("relative url")]
    [PropertyIndex(0)]
    [DefaultValue(false)]
    public bool OverrideDefaultUrl {
      get { return overrideDefaultUrl; }
      set { overrideDefaultUrl = value; }
    }
    [Category("relative url")]
    [HideIfValueIs("OverrideDefaultUrl",false)]
    public string ReportWebserviceUrl {
      get { return reportWebserviceUrl; }
      set { reportWebserviceUrl = value; }
    }
    public bool ThrowExceptionOnBadValues {
      get { return throwExceptionWhenValuesMismatch; }
      set { throwExceptionWhenValuesMismatch = value; }
    }

    #endregion
    #region Inputs/Outputs

    /// <summary>
    /// Defaults to a fixed literal value, which is sent as the "Location Id" report parameter
    /// unless the designer changes it.
    /// </summary>
    private VariableOrValueDataType _LocationId = new VariableOrValueDataType(typeof(String), "fc3e4f52-58ed-40cc-b43a-0b8f84677aee");
    
      [Category("inputs")] 
      [VariableType(typeof(String))] 
      public VariableOrValueDataType LocationId {
        get { return _LocationId; }
        set { _LocationId =value; }
      }
    private string _AssetsByLocationResultVariableName = "AssetsByLocationResult";
    

      [Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(UITypeEditor))]
      [Category("outputs")]
      [VariableType(typeof(AssetsByLocationResult), true, New=true)]
      public string AssetsByLocationResultVariableName {
        get { return _AssetsByLocationResultVariableName; }
        set {
          _AssetsByLocationResultVariableName = value;
          IsValid(true);
          }
      }
    #endregion
    #region AdvancedProperties
    /// <summary>
    /// Read at run time and copied onto the web service proxy's Timeout before the report call.
    /// </summary>
    private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(Int32), 10000);

      [Category("Others")] 
      [VariableType(typeof(Int32), false, false)] 
      [VariableOrValueNotEmptyRule()]
      public VariableOrValueDataType Timeout {
        get { return _Timeout; }
        set { 
          _Timeout = value; 
          IsValid(true); 
        }
      }
    #endregion

    #region Methods

    public override void Run(IData data) {

      // Checked before any web call, so a missing output name fails fast instead of after the
      // report has run.
      if (string.IsNullOrEmpty(AssetsByLocationResultVariableName)) throw new ArgumentException("AssetsByLocationResultVariableName cannot be empty");
      string nsName = NotificationServerName.GetValue(data) as String;
      if (IsDebugEnabled) {
        LogDebug(data, "nsName = " + nsName);
      }
      bool useHttps = (bool)UseHTTPS.GetValue(data);

      if (IsDebugEnabled) {
        LogDebug(data, "overrideDefaultUrl = " + overrideDefaultUrl);
      }
      if (IsDebugEnabled) {
        LogDebug(data, "Url = " + reportWebserviceUrl);
      }

      ReportManagementService webService = (ReportManagementService)GetWebService(Constants.ReportMgmtWS, data);

      // The override is applied after GetWebService, so it replaces whatever URL that call
      // configured.
      if (overrideDefaultUrl) {
        webService.Url = reportWebserviceUrl;
      }
      Int32 timeout = (Int32)Timeout.GetValue(data);
      if (IsDebugEnabled) {
        LogDebug(data, "Timeout = " + timeout.ToString());
      }
      webService.Timeout = timeout;

      if (IsDebugEnabled) {
        LogDebug(data, "Using Url = " + webService.Url);
      }

      XmlNode nodeResult = null;
      String reportParams = BuildReportParams(data);
      // BuildReportParams returns null only when LocationId is null, in which case the report runs
      // without parameters.
      if (string.IsNullOrEmpty(reportParams)) {
        nodeResult = webService.RunReport(reportGuid);
      } else {
        nodeResult = webService.RunReportWithParameters(reportGuid, reportParams);
      }
      DataTable result = FillDataSet(nodeResult);
      AssetsByLocationResult[] output = ConvertResult(result, data);



      // Stores the converted rows under the chosen variable name; an empty reply table yields an
      // empty array rather than null.
      data[AssetsByLocationResultVariableName] = output;

    }

    private DataTable FillDataSet(XmlNode node) {

     

      DataSet ds = new DataSet();
      // The reply node is serialized and re-read so DataSet.ReadXml can infer a table schema from
      // the report XML.
      byte[] byteArray = Encoding.UTF8.GetBytes(node.OuterXml);
      MemoryStream stream = new MemoryStream(byteArray);
      ds.ReadXml(stream);
      // Only the first inferred table is returned, so the reply must produce at least one table or
      // the indexer throws.
      return ds.Tables[0];
    }


    private AssetsByLocationResult[] ConvertResult(DataTable result, IData data) {
      
      List<AssetsByLocationResult> resultsList = new List<AssetsByLocationResult>();
      Type type = typeof(AssetsByLocationResult);
      if (IsDebugEnabled) {
        LogDebug(data, string.Format("Properties for type {0}:", type.Name));
        foreach (PropertyInfo prop in type.GetProperties()) {
          LogDebug(data, string.Format("Property is {0}", prop.Name));
        }
      }

      foreach (DataRow row in result.Rows) {
        AssetsByLocationResult resultRow = new AssetsByLocationResult();


        
        foreach (DataColumn col in result.Columns) {
          string colName = GetDotNetName(col.ColumnName, col);
          if (IsDebugEnabled) {
            LogDebug(data, string.Format("Finding property {0} for column {1}.", colName, col.ColumnName));
          }
          // A column is used only if its sanitized name matches a public instance property of
          // AssetsByLocationResult exactly; any other column is skipped with a debug message.
          PropertyInfo p = type.GetProperty(colName, BindingFlags.Instance | BindingFlags.Public);
          if (p != null) {
            object value = row[col];
            // DBNull becomes an empty string, which fits the String properties but cannot be
            // assigned to the Guid property Field_ResourceGuid, so that case ends in the exception
            // branch below.
            if (Convert.IsDBNull(value)) {
              value = string.Empty;
              if (IsDebugEnabled) LogDebug(data, string.Format("Datacolumn {0} was DBNull-using string.Empty", col.ColumnName));
            }
            if (IsDebugEnabled) {
              LogDebug(data, string.Format("Setting property {0} from datacolumn {1} to value {2}", colName, col.ColumnName, value));
            }

            if (!throwExceptionWhenValuesMismatch) {
              try {
                // SetValue does no conversion, so a value whose runtime type differs from the
                // property type throws here and is only logged.
                p.SetValue(resultRow, value, null);
              } catch (Exception ex) {
                LogError(data, string.Format("Could not set value for column because of exception: {0}",ex.Message));
              }
            } else {
              p.SetValue(resultRow, value, null);
            }
          } else {
            if (IsDebugEnabled) LogDebug(data, string.Format("Unable to find PropertyInfo for field {0}",colName));
          }
        }//foreach column
        resultsList.Add(resultRow);
      }//foreach row
      return resultsList.ToArray();
    }

    /// <summary>
    /// Converts a valid string into its .Net name
    /// 	By
    /// 	1. Removing any character that is not a letter, digit or "_"
    /// 	2. If the result is empty, converting it to "Result_{ordinal}"
    /// 	3. If the first character is not a letter, prefixing "Field"
    /// </summary>
    private string GetDotNetName(string name, DataColumn col) {
      string result = regex.Replace(name, string.Empty);
      if (string.IsNullOrEmpty(result)) {
        result = "Result_" + col.Ordinal;
      }
      // For example, the column "_ResourceGuid" keeps its underscore after the regex, and since
      // '_' is not a letter it becomes "Field_ResourceGuid", matching the result property; a
      // column named "#" at ordinal 3 becomes "Result_3".
      if (!Char.IsLetter(result[0])) {
        result = "Field" + result;
      }
      return result;
    }

    private string BuildReportParams(IData data) {
      List<string> l = new List<string>();

      
      
  		
        // With the default input this produces "Location Id=<value>"; the value is inserted as
        // returned by GetValue, without escaping of commas or equals signs.
        if (LocationId != null) l.Add(string.Format("{0}={1}", BuildParameterNameWithSpacesIfNeeded("LocationId"), LocationId.GetValue(data)));




      if (l.Count > 0) {
        // Several parameters would be joined as "a=1,b=2"; with a single input the list holds at
        // most one entry.
        return string.Join(",", l.ToArray());
      } else {
        return null;
      }
    }

    private string BuildParameterNameWithSpacesIfNeeded(string p) {
      string result = p;
      int length = p.Length;
      int adder = 1;
      // adder tracks the insert position in result, which is i plus the number of spaces already
      // inserted; tracing "LocationId", the check succeeds at i=8 ('I' after 'n'), adder is 8, and
      // the result becomes "Location Id".
      for (int i=1; i<length; i++) {
        if (Char.IsLetter(p[i-1]) && Char.IsUpper(p[i])) {
          // We have arrived at a point that the space needs to be inserted.
          // 1) Take substring (of the current string) from 0 to the insert position
          string left = result.Substring(0, adder);
          // 2) Take the substring (of the current string) from the insert position to end of string
          string right = result.Substring(adder);
          // 3) Concatenate those two strings with a " " in between
          result = left + " " + right;
          // This extra increment accounts for the space just inserted, so later positions stay
          // aligned with the original index; every upper-case letter after any letter gets a
          // space, so "ID" would become "I D".
          adder++;
        }

        adder++;
      }



      return result;
    }
   


    #endregion

    protected override InvalidReason[] RunValidation() {
      InvalidReasonsList reasons = new InvalidReasonsList();

        // Only the output variable name is validated here; the web service URL, timeout and
        // LocationId are not checked.
        if (string.IsNullOrEmpty(AssetsByLocationResultVariableName)) reasons.Add(new InvalidReason(this, "AssetsByLocationResultVariableName cannot be empty"));

      return reasons.GetInvalidReasons();
    }


    void IStorable.ReadFromStream(ObjectReadStream stream) {
      base.ReadFromStream(stream);

      // Each key is read only if present, so a stream that lacks a key leaves the field's default
      // value in place.
      if (stream.ContainsValue("_Timeout")) _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
      if (stream.ContainsValue("overrideDefaultUrl")) overrideDefaultUrl = stream.GetValue<Boolean>("overrideDefaultUrl");
      if (stream.ContainsValue("reportWebserviceUrl")) reportWebserviceUrl = stream.GetValue<String>("reportWebserviceUrl");
      if(stream.ContainsValue("_AssetsByLocationResultVariableName")) _AssetsByLocationResultVariableName = stream.GetValue<String>("_AssetsByLocationResultVariableName");
      
        // This key must match the one written in WriteToStream, which is spelled with a leading
        // underscore unlike the field name.
        if (stream.ContainsValue("_throwExceptionWhenValuesMismatch")) {
          throwExceptionWhenValuesMismatch = stream.GetBoolean("_throwExceptionWhenValuesMismatch");
        }

        // A plain string stored under "_LocationId" is wrapped into a String-typed value.
        if (stream.ContainsValue("_LocationId")) {
          string _tempLocationId = stream.GetValue<String>("_LocationId");
  				_LocationId = new VariableOrValueDataType(typeof(String),_tempLocationId);
		    }
        // Read after "_LocationId" so that, if both keys exist, the "__LocationId" value written
        // by WriteToStream wins.
        if (stream.ContainsValue("__LocationId")) {
          _LocationId = stream.GetValue<VariableOrValueDataType>("__LocationId");
        }
    }
    void IStorable.WriteToStream(ObjectWriteStream stream) {
      base.WriteToStream(stream);
      stream.AddValue("_Timeout", _Timeout);
      stream.AddValue("reportWebserviceUrl", reportWebserviceUrl);
      stream.AddValue("overrideDefaultUrl", overrideDefaultUrl);
      stream.AddValue("_AssetsByLocationResultVariableName", _AssetsByLocationResultVariableName);
      stream.AddValue("_throwExceptionWhenValuesMismatch", throwExceptionWhenValuesMismatch);
      // Written under "__LocationId", the key ReadFromStream checks last.
      stream.AddValue("__LocationId", _LocationId);
    }

    public DataDefinition[] GetAddedData(){
      DataDefinition[] properties = new DataDefinition[1];
      // The true flag matches the array that Run stores, and the name must be the same variable
      // that Run writes to.
      properties[0] = new DataDefinition(AssetsByLocationResultVariableName, typeof(AssetsByLocationResult), true);
      return properties;
    }
  }

  [Serializable()]
  public class AssetsByLocationResult{

    private String m_AssetName;
    private Guid m_Field_ResourceGuid;
    private String m_AssetType;
    private String m_AssetTag;
    private String m_Location;
    private String m_SerialNumber;
    private String m_SystemNumber;

    public AssetsByLocationResult() { }

    public String AssetName { get { return m_AssetName; } set { m_AssetName = value; } }
    public Guid Field_ResourceGuid { get { return m_Field_ResourceGuid; } set { m_Field_ResourceGuid = value; } }
    public String AssetType { get { return m_AssetType; } set { m_AssetType = value; } }
    public String AssetTag { get { return m_AssetTag; } set { m_AssetTag = value; } }
    public String Location { get { return m_Location; } set { m_Location = value; } }
    public String SerialNumber { get { return m_SerialNumber; } set { m_SerialNumber = value; } }
    public String SystemNumber { get { return m_SystemNumber; } set { m_SystemNumber = value; } }

    public  override string  ToString() {
    	StringBuilder result = new StringBuilder("AssetsByLocationResult : ").AppendLine();
	    Type type = this.GetType();
      // Lists every public property through reflection, so new properties appear in the text
      // without changes here.
      foreach(PropertyInfo prop in type.GetProperties()){
        result.AppendFormat("{0} = {1}", prop.Name, prop.GetValue(this, null)).AppendLine();
      }
	    return result.ToString();
    }
  }
  public class AssetsByLocationResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler {
  		
    protected  override bool CanConvertFrom(Type type) {
	      if(type.Equals(typeof(AssetsByLocationResult))) return true;
	      else return false;
  	}
      
  	/// <summary>
  	/// Returns an empty array when an array value is requested and a fresh instance otherwise, so
  	/// callers never receive null.
  	/// </summary>
  	public  override object CreateNew(bool array) {
	      if(array) return new AssetsByLocationResult[0];
	      else return new AssetsByLocationResult();
  	}
      
  	public  override  Type DataType {
	      get { return typeof(AssetsByLocationResult); }
  	}
  }
}
