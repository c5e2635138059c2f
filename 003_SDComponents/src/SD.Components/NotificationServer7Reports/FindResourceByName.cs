/*
 * Runs one fixed server-side report through the report management web service, passing the
 * configured asset name as its only parameter, and stores the rows in a workflow variable as an
 * array of FindResourceByNameResult. Run sets up the service proxy (URL override, proxy handling,
 * timeout), BuildReportParams builds the parameter string, FillDataSet turns the returned XML into
 * a DataTable, and ConvertResult maps each row onto a result object. ConvertResult matches column
 * names, cleaned by GetDotNetName, to public properties through reflection. The persisted
 * throwExceptionWhenValuesMismatch flag decides whether mapping failures abort the run or are only
 * logged, and GetAddedData declares the output variable.
 */
using LogicBase.Core;
using LogicBase.Core.Data.DataTypes;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using LogicBase.Core.Data;
using System.Xml;
using System.Reflection;
using System.ComponentModel;
using LogicBase.Framework;
using System.Text.RegularExpressions;
using System.Net;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities.PropertySheets;
using Alvovio.Workflow.Core;

namespace SD.Components.NotificationServer7Reports
{
	[
		PropertyPageJoin("Advanced", "Others"),

		PropertyPageJoin("Configuration", "relative url", "headers", "inputs", "outputs"),
		PropertyPageJoin("Params Usage", "input params", "output params"),
		PropertyPageOrder("Configuration", "Advanced", "Params Usage", "Notification Server", "Settings"),
		ComponentImage("BrarezaComponent.png", typeof(BaseBrarezaSinglePathWSComponent)),
		LogicBase.Core.Licensing.New.Attributes.ServiceContext("ServiceDesk"),
		ComponentCategory("Alvovio.Service Desk.Notification Server Reports")
	]
	public class FindResourceByName : Alvovio.Workflow.Core.BaseBrarezaSinglePathWSComponent, IStorable, ISinglePathDataAdded
	{
		#region Fields
		/// <summary>
		/// Identifies the report to run; both service calls in Run pass this same value.
		/// </summary>
		private const string reportGuid = "f5616a33-5026-44dd-a5d6-8808926933b8";
		/// <summary>
		/// When false, Run keeps the URL that GetWebService assigned and ignores
		/// reportWebserviceUrl.
		/// </summary>
		private bool overrideDefaultUrl = false;
		private string reportWebserviceUrl = "http://192.168.20.189/brareza/asdk.ns/ReportManagementService.asmx";

		[Category("Error Handling")]
		private bool throwExceptionWhenValuesMismatch = false;
		/// <summary>
		/// Matches every character that is not an ASCII letter, digit or underscore; GetDotNetName
		/// deletes these to turn column names into property names.
		/// </summary>
		private Regex regex = new Regex("[^a-zA-Z0-9_]");

		private VariableOrValueDataType _AssetName = new VariableOrValueDataType(typeof(String), "");

		private string _FindResourceByNameResultVariableName = "FindResourceByNameResult";

		/// <summary>
		/// Assigned to the proxy's Timeout, which is in milliseconds, so the default gives a
		/// ten-second limit.
		/// </summary>
		private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(Int32), 10000);

		/// <summary>
		/// Defaults to true, so unless changed Run clears both this service's proxy and the
		/// process-wide default proxy.
		/// </summary>
		private VariableOrValueDataType _DisableWebProxyDetection = new VariableOrValueDataType(typeof(Boolean), true);
		#endregion Fields

		#region Properties

		[DefaultValue(false)]
		[PropertyIndex(0)]
		[Category("relative url")]
		public bool OverrideDefaultUrl
		{
		get { return overrideDefaultUrl; }
			set { overrideDefaultUrl = value; }
		}

		[HideIfValueIs("OverrideDefaultUrl", false)]
		[Category("relative url")]
		public string ReportWebserviceUrl
		{
		get { return reportWebserviceUrl; }
			set { reportWebserviceUrl = value; }
		}

		public bool ThrowExceptionOnBadValues
		{
		get { return throwExceptionWhenValuesMismatch; }
			set { throwExceptionWhenValuesMismatch = value; }
		}

		[VariableType(typeof(String))]
		[Category("inputs")]
		public VariableOrValueDataType AssetName
		{ 
			get{return _AssetName;}
			set{_AssetName=value;}
		}

		[Category("outputs")]
		[VariableType(typeof(FindResourceByNameResult),true,New=true)]
		[Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string FindResourceByNameResultVariableName
		{ 
			get { return _FindResourceByNameResultVariableName; }
			set 
			{ 
				_FindResourceByNameResultVariableName = value;
				// IsValid(true) runs after each change so that RunValidation's empty-name check is
				// evaluated again.
				IsValid(true);
			}
		}

		[VariableType(typeof(Int32))]
		[VariableOrValueNotEmptyRule]
		[Category("Others")]
		public VariableOrValueDataType Timeout
		{
			get { return _Timeout; }
			set
			{
				_Timeout = value;
				IsValid(true);
			}
		}

		[Category("Others")]
		[VariableType(typeof(Boolean))]
		[VariableOrValueNotEmptyRule]
		public VariableOrValueDataType DisableWebProxyDetection
		{
		get { return _DisableWebProxyDetection; }
			set
			{
					_DisableWebProxyDetection = value;
					IsValid(true);
			}
		}

		#endregion Properties
		#region Constructors
		public FindResourceByName()
		{
		}
		#endregion Constructors
		#region Public Methods
		public override void Run(
			LogicBase.Core.Data.IData data)
		{
		
			// Repeats the validation rule at run time, because without a name the results would
			// have nowhere to be stored.
			if (string.IsNullOrEmpty(FindResourceByNameResultVariableName))
				throw new ArgumentException("FindResourceByNameResultVariableName cannot be empty");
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

			Alvovio.Workflow.Core.ReportMgmtWS7.ReportManagementService ws 
				= (Alvovio.Workflow.Core.ReportMgmtWS7.ReportManagementService)GetWebService(
				Alvovio.Workflow.Core.Constants.ReportMgmtWS7, data);
			// Must come after GetWebService, which builds the proxy with its own URL; the override
			// replaces that URL only when the flag is set.
			if (overrideDefaultUrl)
			{
				ws.Url = reportWebserviceUrl;
			}

			// The null check skips proxy changes when no value is stored; assigning
			// WebRequest.DefaultWebProxy affects every later request in the process, not only this
			// service.
			if ((_DisableWebProxyDetection != null) && (bool)_DisableWebProxyDetection.GetValue(data))
			{
				ws.Proxy = null;
				WebRequest.DefaultWebProxy = null;              
			}

			// The cast expects the resolved value to be an Int32; any other type throws
			// InvalidCastException before the report runs.
			Int32 i_Timeout = (Int32)Timeout.GetValue(data);		
			if (IsDebugEnabled)
			{
				LogDebug(data, "Timeout = " + i_Timeout.ToString());
			}
			ws.Timeout = i_Timeout;
			if (IsDebugEnabled)
			{
				LogDebug(data, "Using Url = " + ws.Url);
			}
			XmlNode result = null;
			// Get report params
			string reportParams = BuildReportParams(data);
			// BuildReportParams returns null only when AssetName is null; even an empty asset name
			// produces "AssetName=", so the parameterized call is made.
			if (string.IsNullOrEmpty(reportParams))
			{
				result = ws.RunReport(reportGuid);
			}
			else
			{
				result = ws.RunReportWithParameters(reportGuid, reportParams);
			}
			// Convert report into a data table
			DataTable t = FillDataSet(result);
            // Without the strict flag, any failure while converting rows or writing the variable
            // is swallowed and the variable is left unassigned; service and XML errors raised
            // earlier still propagate.
            try
            {
			// Enumerate over the resulting dataset. Attempt to put each result into an instance of the class 
			// FindResourceByNameResult.Use reflection for setting the properties.
			FindResourceByNameResult[] o = 
					ConvertResult(t, data);
			data[FindResourceByNameResultVariableName] = o;
            }
			catch { if (throwExceptionWhenValuesMismatch) throw; }
        }

		/// <summary>
		/// Sends the node's outer XML through a UTF-8 byte stream so DataSet.ReadXml can infer a
		/// schema; only the first inferred table is returned, and XML that yields no table makes
		/// Tables[0] throw.
		/// </summary>
		private DataTable FillDataSet(XmlNode node)
		{
			//Convert the Xml in XmlNode form into a DataSet.
			DataSet ds = new DataSet();
			// Use UTF8 encoder.
			byte[] encodedString = System.Text.Encoding.UTF8.GetBytes(node.OuterXml);
			// Put the byte array into a stream
			MemoryStream ms = new MemoryStream(encodedString);
			//Read the stream into a dataset
			ds.ReadXml(ms);
			return ds.Tables[0];		
		}

		/// <summary>
		/// Builds one result object per row; for each column it looks up a public instance property
		/// named by GetDotNetName and copies the cell into it, and columns without a match are
		/// skipped with a debug message.
		/// </summary>
		private FindResourceByNameResult[] ConvertResult(DataTable result, LogicBase.Core.Data.IData data)
		{
		
			List<FindResourceByNameResult> list = new List<FindResourceByNameResult>();
			Type t = typeof(FindResourceByNameResult);

			if (IsDebugEnabled)
			{
				LogDebug(data, String.Format("Properties for type {0}:", "FindResourceByNameResult"));
				foreach (PropertyInfo p in t.GetProperties())
				{
					LogDebug(data, String.Format("Property is {0}", p.Name));
				}
			}
			foreach (DataRow row in result.Rows)
			{
				FindResourceByNameResult c = new FindResourceByNameResult();
				foreach(DataColumn column in result.Columns)
				{
					string propertyname = GetDotNetName(column.ColumnName, column);
					if (IsDebugEnabled)
					{
						LogDebug(data, String.Format("Finding property {0} for column {1}.", propertyname, column.ColumnName));
					}
					PropertyInfo info = t.GetProperty(propertyname, BindingFlags.Public | BindingFlags.Instance);
					if (info != null)
					{
						object value = row[column];
						// DBNull becomes an empty string, so a non-string property makes SetValue
						// fail; that failure is then logged or thrown according to the strict
						// flag.
						if (Convert.IsDBNull(value))
						{
							value = string.Empty;
							if (IsDebugEnabled)
								LogDebug(data, String.Format("Datacolumn {0} was DBNull-using string.Empty", column.ColumnName));
						}
						if (IsDebugEnabled)
						{
							LogDebug(data, String.Format("Setting property {0} from datacolumn {1} to value {2}", propertyname, column.ColumnName, value));
						}
						// In lenient mode a failed assignment leaves that property at its default,
						// and the object is still added to the list.
						if (!throwExceptionWhenValuesMismatch)
						{
							try
							{
								info.SetValue(c, value, null);
							}
							catch(Exception ex)
							{
								LogError(data, String.Format("Could not set value for column because of exception: {0}", ex.Message));
							}
						}
						else
						{
                            info.SetValue(c, value, null);
						}
					}
					else
					{
						if (IsDebugEnabled)
							LogDebug(data, String.Format("Unable to find PropertyInfo for field {0}", propertyname));
					}
				}
				list.Add(c);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Deletes disallowed characters, then makes sure the name starts with a letter: "Asset
		/// Name" gives "AssetName", "2nd_Col" gives "Field2nd_Col", "_id" gives "Field_id", and
		/// "%%" at ordinal 3 gives "Result_3".
		/// </summary>
		private string GetDotNetName(string name, DataColumn col)
		{
			string result = regex.Replace(name, "");
			if (string.IsNullOrEmpty(result))
			{
				result = "Result_" + col.Ordinal;				
			}
			if (!Char.IsLetter(result[0]))
			{
				result = "Field" + result;
			}
			return result;
		}

		/// <summary>
		/// Produces the comma-joined "name=value" string that RunReportWithParameters takes; if
		/// AssetName resolves to "PC01" the result is "AssetName=PC01".
		/// </summary>
		private string BuildReportParams(LogicBase.Core.Data.IData data)
		{
			List<string> p = new List<string>();

			if (AssetName != null)
				p.Add(String.Format("{0}={1}", "AssetName", AssetName.GetValue(data)));
	
			if (p.Count > 0)
			{
				return string.Join(",", p.ToArray());
			}
			return null;
		}
		/// <summary>
		/// Reports only an empty result variable name; Run makes the same check and throws.
		/// </summary>
		protected override InvalidReason[] RunValidation()
		{
			InvalidReasonsList reasons = new InvalidReasonsList();
			if (string.IsNullOrEmpty(FindResourceByNameResultVariableName))
				reasons.Add(new InvalidReason(this, "FindResourceByNameResultVariableName cannot be empty"));
			return reasons.GetInvalidReasons();
		}

		#endregion Public Methods

		#region IStorable implementation
		/// <summary>
		/// Each field is read only when its key is present, so a stream lacking a key leaves that
		/// field at its initializer value. Keys must match WriteToStream exactly, including the
		/// double underscore in "__AssetName".
		/// </summary>
		void IStorable.ReadFromStream(ObjectReadStream stream)
		{
			base.ReadFromStream(stream);
			if (stream.ContainsValue("_Timeout"))
				_Timeout = (VariableOrValueDataType)
					stream.GetValue(
						"_Timeout", typeof(VariableOrValueDataType));
			if (stream.ContainsValue("overrideDefaultUrl"))
				overrideDefaultUrl = stream.GetValue<bool>("overrideDefaultUrl");
			if (stream.ContainsValue("reportWebserviceUrl"))
				reportWebserviceUrl = stream.GetValue<String>("reportWebserviceUrl");
			if (stream.ContainsValue("_FindResourceByNameResultVariableName"))
				_FindResourceByNameResultVariableName = stream.GetValue<String>("_FindResourceByNameResultVariableName");
			if (stream.ContainsValue("_throwExceptionWhenValuesMismatch"))
			{
				throwExceptionWhenValuesMismatch = stream.GetBoolean("_throwExceptionWhenValuesMismatch");
			}
			if (stream.ContainsValue("__AssetName"))
			{
				_AssetName = (VariableOrValueDataType)stream.GetValue<VariableOrValueDataType>("__AssetName");
			}
			if (stream.ContainsValue("_DisableWebProxyDetection"))
			{
				_DisableWebProxyDetection = (VariableOrValueDataType)stream.GetValue<VariableOrValueDataType>("_DisableWebProxyDetection");
			}
		}

		/// <summary>
		/// Writes every persisted field after the base class state; a new field needs the same key
		/// here and in ReadFromStream.
		/// </summary>
		void IStorable.WriteToStream(ObjectWriteStream stream)
		{
			base.WriteToStream(stream);

			stream.AddValue("_Timeout", _Timeout);
			stream.AddValue("reportWebserviceUrl", reportWebserviceUrl);
			stream.AddValue("overrideDefaultUrl", overrideDefaultUrl);
			stream.AddValue("_FindResourceByNameResultVariableName", _FindResourceByNameResultVariableName);
			stream.AddValue("_throwExceptionWhenValuesMismatch", throwExceptionWhenValuesMismatch);
			stream.AddValue("__AssetName", _AssetName);
			stream.AddValue("_DisableWebProxyDetection", _DisableWebProxyDetection);
		}

		#endregion

		#region ISinglePathDataAdded Members

		/// <summary>
		/// Declares the single output variable, named by FindResourceByNameResultVariableName and
		/// typed FindResourceByNameResult, which Run fills with the converted array.
		/// </summary>
		public LogicBase.Core.Data.DataDefinition[] GetAddedData()
		{
			LogicBase.Core.Data.DataDefinition[] dataDefinitions = new LogicBase.Core.Data.DataDefinition[1];
			dataDefinitions[0] = new LogicBase.Core.Data.DataDefinition(this.FindResourceByNameResultVariableName, typeof(FindResourceByNameResult), true);
			return dataDefinitions;
		}
		#endregion
	}
}
