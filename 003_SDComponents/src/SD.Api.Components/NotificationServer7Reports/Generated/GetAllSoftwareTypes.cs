/*
 * Runs a fixed report through a report management web service and stores the returned rows as a
 * GetAllSoftwareTypesResult array in a workflow variable. Run gets the service proxy and may
 * replace its URL. It sets the timeout, builds a comma-separated parameter string from five inputs
 * and calls RunReport or RunReportWithParameters. It then loads the returned XML into a DataTable
 * and maps each row onto a new result object by matching cleaned-up column names to property
 * names. Both RunValidation and Run require the output variable name, and GetAddedData declares
 * that variable to the workflow.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using System.Configuration;
using System.Web.Services.Protocols;
using System.IO;
using System.Data;
using System.Reflection;

using LogicBase.Framework;
using LogicBase.Core;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Data;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.Utilities;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;

using Alvovio.Workflow.Core;
using Alvovio.Workflow.Core.ReportMgmtWS7;

namespace SD.Components.NotificationServer7Reports
{
	  using LogicBase.Core;
	  
#pragma warning disable 1591

	
	[LogicBase.Core.Licensing.New.Attributes.ServiceContext("ServiceDesk")]
	[ComponentCategory("Alvovio.Platform.Reporting.Search")]
	[ComponentImage("BrarezaComponent.png", typeof(Alvovio.Workflow.Core.BaseBrarezaSinglePathWSComponent))]
	[PropertyPageJoin("Configuration",new string[]{"relative url", "headers", "inputs", "outputs"})]
	[PropertyPageJoin("Advanced",new string[]{"Others"})]
	[PropertyPageJoin("Params Usage", new string[]{"input params","output params"})]
	[PropertyPageOrder(new string[]{"Configuration","Advanced","Params Usage","Notification Server","Settings"})]
	public partial class GetAllSoftwareTypes : Alvovio.Workflow.Core.BaseBrarezaSinglePathWSComponent, ISinglePathDataAdded
	{
		// Identifies the report to run; it is passed unchanged to both RunReport and
		// RunReportWithParameters.
		const string reportGuid = "6391aa43-8567-4c59-9224-ef1f30f05d87";
		// When true, Run overwrites the proxy's URL with reportWebserviceUrl; otherwise the URL on
		// the proxy returned by GetWebService is kept.
		private bool overrideDefaultUrl;
		// Chooses whether a failed property assignment in ConvertResult aborts the run (true) or
		// is only logged (false, the default).
		[System.ComponentModel.Category("Error Handling")]
		private bool throwExceptionWhenValuesMismatch;
        // Matches every character that is not a letter, digit or underscore; GetDotNetName deletes
        // these so column names can line up with property names.
        private Regex regex = new Regex(@"[^a-zA-Z0-9_]");
		// Only applied to the proxy when OverrideDefaultUrl is true.
		private string reportWebserviceUrl = "http://10.113.0.71/brareza/asdk.ns/ReportManagementService.asmx";
		
		
		public GetAllSoftwareTypes() { }


		// Input defaults: BuildReportParams sends each non-null input as a Name=value pair, so the
		// empty SearchString default still produces "SearchString=".
		private VariableOrValueDataType _ResourceType = new VariableOrValueDataType(typeof(string), "5ACDE8C3-A175-4718-9B61-CA94C0D0B2BA");
		private VariableOrValueDataType _DataClassFilter = new VariableOrValueDataType(typeof(string), "43da31ab-9a28-4985-bfe6-15f33a6037d4");
		private VariableOrValueDataType _SearchString = new VariableOrValueDataType(typeof(string), "");
		private VariableOrValueDataType _MaxResults = new VariableOrValueDataType(typeof(string), "100");
		private VariableOrValueDataType _QueryTimeout = new VariableOrValueDataType(typeof(string), "0");
		// Name of the workflow variable that receives the result array; both RunValidation and Run
		// reject an empty name.
		private string _GetAllSoftwareTypesResultVariableName = "GetAllSoftwareTypesResult";
		// Copied onto the proxy's Timeout in Run; the default is 10000.
		private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);

		[System.ComponentModel.DefaultValue(false)]
		[PropertyIndex(0)]
		[System.ComponentModel.Category("relative url")]
		public bool OverrideDefaultUrl { get { return overrideDefaultUrl; } set { overrideDefaultUrl = value; } }
		
		// The editor shows this only while OverrideDefaultUrl is true, per HideIfValueIs.
		[System.ComponentModel.Category("relative url")]
		[HideIfValueIs("OverrideDefaultUrl", false)]
		public string ReportWebserviceUrl { get { return reportWebserviceUrl; } 
			set { reportWebserviceUrl = value; } }

		public bool ThrowExceptionOnBadValues
		{
			get { return throwExceptionWhenValuesMismatch; }
			set { throwExceptionWhenValuesMismatch = value; }
		}

		#region Input params
				
		/// <summary>
		/// Gets/Sets the VariableOrValueDataType that represents the Resource Type parameter for the ReportServer.RunReportWithParameters method
		/// </summary>
		[System.ComponentModel.Category("inputs")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType ResourceType
		{
			get { return _ResourceType; }
			set { _ResourceType = value; }
		}
		
				
		/// <summary>
		/// Gets/Sets the VariableOrValueDataType that represents the Data Class Filter parameter for the ReportServer.RunReportWithParameters method
		/// </summary>
		[VariableType(typeof(string))]
		[System.ComponentModel.Category("inputs")]
		public VariableOrValueDataType DataClassFilter
		{
			get { return _DataClassFilter; }
			set { _DataClassFilter = value; }
		}
				
		/// <summary>
		/// Gets/Sets the VariableOrValueDataType that represents the Search String parameter for the ReportServer.RunReportWithParameters method
		/// </summary>
		[System.ComponentModel.Category("inputs")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType SearchString
		{
			get { return _SearchString; }
			set { _SearchString = value; }
		}
				
		/// <summary>
		/// Gets/Sets the VariableOrValueDataType that represents the Max Results parameter for the ReportServer.RunReportWithParameters method
		/// </summary>
		[System.ComponentModel.Category("inputs")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType MaxResults
		{
			get { return _MaxResults; }
			set { _MaxResults = value; }
		}
				
		/// <summary>
		/// Gets/Sets the VariableOrValueDataType that represents the Query Timeout parameter for the ReportServer.RunReportWithParameters method
		/// </summary>
		[System.ComponentModel.Category("inputs")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType QueryTimeout
		{
			get { return _QueryTimeout; }
			set { _QueryTimeout = value; }
		}
		
		#endregion

		#region Return variables


		///<summary>
		/// Gets/Sets the variable name that will be assigned the GetAllSoftwareTypesResult object array
		///</summary>
		[System.ComponentModel.Editor(typeof(VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.Category("outputs")]
		[VariableType(typeof(GetAllSoftwareTypesResult),true,New=true)]
		public string GetAllSoftwareTypesResultVariableName
		{
			get { return _GetAllSoftwareTypesResultVariableName; }
			set { _GetAllSoftwareTypesResultVariableName = value; IsValid(true); }
		}
		
		#endregion
		//use ws timeout
		
		[VariableType(typeof(int),false,false)]
		[VariableOrValueNotEmptyRule]
		[System.ComponentModel.Category("Others")]
		public VariableOrValueDataType Timeout
		{
			get { return _Timeout; }
			set { _Timeout = value;IsValid(true); }
		}

		// The order matters: the variable name is checked before any web request, and the URL
		// override and timeout are applied to the proxy before the report call.
		public override void Run(IData data)
		{
			if(string.IsNullOrEmpty(GetAllSoftwareTypesResultVariableName))
				throw new System.ArgumentException("GetAllSoftwareTypesResultVariableName cannot be empty");
			
			string nsName = NotificationServerName.GetValue(data) as string;
			if (IsDebugEnabled)
				LogDebug(data, "nsName = " + nsName);

			// The cast requires UseHTTPS to resolve to a non-null bool, otherwise it throws here.
			bool useHTTPS = (bool) UseHTTPS.GetValue(data);
			
			if (IsDebugEnabled) {
				// These log the configured values; the URL actually used is logged after the
				// override below.
				LogDebug(data, "overrideDefaultUrl = " + overrideDefaultUrl);
			}
			if (IsDebugEnabled) {
				LogDebug(data, "Url = " + reportWebserviceUrl);
			}
			ReportManagementService ws = (ReportManagementService) GetWebService(Constants.ReportMgmtWS7, data);
			// Must come after GetWebService, because it replaces the URL already on the returned
			// proxy.
			if(overrideDefaultUrl) {
				ws.Url = reportWebserviceUrl;
			}
			
			// The unboxing cast requires Timeout to resolve to an int; a value of any other type
			// throws here.
			int t = (int)Timeout.GetValue(data);
			if (IsDebugEnabled) {
				LogDebug(data, "Timeout = " + t.ToString());
			}
			ws.Timeout = t;
			
			if (IsDebugEnabled) {
				LogDebug(data, "Using Url = " + ws.Url);
			}
			XmlNode node = null;
			string paramString = BuildReportParams(data);
			// BuildReportParams returns null only when all five inputs are null, so with the
			// defaults the parameterized call is the path taken.
			if(string.IsNullOrEmpty(paramString)) {
				node = ws.RunReport(reportGuid);
			} else {
				node = ws.RunReportWithParameters(reportGuid, paramString);
			}
			
			// The XML is read as a DataSet and only its first table is used.
			DataTable result = FillDataSet(node);
			GetAllSoftwareTypesResult[] typedResult = ConvertResult(result, data);
			
			// The array is stored even when the table has no rows, in which case it is empty.
			data[GetAllSoftwareTypesResultVariableName] = typedResult;
		}
		
		// Serializes the node to UTF-8 bytes so DataSet.ReadXml can infer tables from it; XML that
		// yields no table makes Tables[0] throw.
		private DataTable FillDataSet(XmlNode node) {
			DataSet ds = new DataSet();
			byte[] bytes = Encoding.UTF8.GetBytes(node.OuterXml);
			MemoryStream ms = new MemoryStream(bytes);
			ds.ReadXml(ms);
			return ds.Tables[0];
		}
		
		// Builds one object per row. Columns with no matching public instance property are
		// skipped. Properties with no matching column keep their defaults (Guid.Empty, null).
		private GetAllSoftwareTypesResult[] ConvertResult(DataTable result, IData data) {
			List<GetAllSoftwareTypesResult> list = new List<GetAllSoftwareTypesResult>();
			Type type = typeof(GetAllSoftwareTypesResult);
			if(IsDebugEnabled) {
				LogDebug(data, string.Format("Properties for type {0}:", type.Name));
				// Lists the target type's properties so column-to-property mismatches can be
				// diagnosed from the debug log.
				foreach(PropertyInfo pItem in type.GetProperties()){
					LogDebug(data, string.Format("Property is {0}", pItem.Name));
				}
			}
			foreach(DataRow row in result.Rows) {
				GetAllSoftwareTypesResult item = new GetAllSoftwareTypesResult();
				foreach(DataColumn col in result.Columns) {
					// The name is recomputed for every row; for example, "_guid" becomes
					// "Field_guid" and "Name" stays "Name".
					string dotNetName = GetDotNetName(col.ColumnName, col);
					if(IsDebugEnabled)
						LogDebug(data, string.Format("Finding property {0} for column {1}.", dotNetName, col.ColumnName));
					PropertyInfo prop = type.GetProperty(dotNetName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
					if(prop != null) {
						object val = row[col];
						// DBNull cells are replaced by string.Empty before assignment.
						if(Convert.IsDBNull(val)) {
							val = string.Empty;
							if(IsDebugEnabled)
								LogDebug(data, string.Format("Datacolumn {0} was DBNull-using string.Empty", col.ColumnName));
						}
						if(IsDebugEnabled)
							LogDebug(data, string.Format("Setting property {0} from datacolumn {1} to value {2}", dotNetName, col.ColumnName, val));
						// With the flag false, a value the property cannot take is logged, that
						// property keeps its default, and the rest of the row is still filled.
						// With it true, the exception leaves Run and no variable is set.
						if(!throwExceptionWhenValuesMismatch) {
							try {
								prop.SetValue(item, val, null);
							} catch(Exception ex) {
								LogError(data, string.Format("Could not set value for column because of exception: {0}", ex.Message));
							}
						} else {
							prop.SetValue(item, val, null);
						}
					} else {
						if(IsDebugEnabled)
							LogDebug(data, string.Format("Unable to find PropertyInfo for field {0}", dotNetName));	
					}
				}
				list.Add(item);
			}
			return list.ToArray();
		}
		
		// Deletes characters matched by regex. If nothing is left, it uses "Result_" plus the
		// column ordinal, so ordinal 2 gives "Result_2". A name not starting with a letter gets
		// "Field" in front, so "1st" becomes "Field1st".
		private string GetDotNetName(string name, DataColumn col) {
			string dotNetName = regex.Replace(name, "");
			if(string.IsNullOrEmpty(dotNetName)) {
				dotNetName = "Result_" + col.Ordinal;
			}
			if(!System.Char.IsLetter(dotNetName[0])) {
				dotNetName = "Field" + dotNetName;
			}
			return dotNetName;
		}

		// Emits Name=value pairs in fixed order joined by commas. With defaults the string ends
		// "...,SearchString=,MaxResults=100,QueryTimeout=0". Values are inserted exactly as
		// GetValue returns them.
		private string BuildReportParams(IData data)
		{
			List<string> paramList = new List<string>();
			if(this.ResourceType != null) paramList.Add(string.Format("{0}={1}","ResourceType",this.ResourceType.GetValue(data)));
			if(this.DataClassFilter != null) paramList.Add(string.Format("{0}={1}","DataClassFilter",this.DataClassFilter.GetValue(data)));
			if(this.SearchString != null) paramList.Add(string.Format("{0}={1}","SearchString",this.SearchString.GetValue(data)));
			if(this.MaxResults != null) paramList.Add(string.Format("{0}={1}","MaxResults",this.MaxResults.GetValue(data)));
			if(this.QueryTimeout != null) paramList.Add(string.Format("{0}={1}","QueryTimeout",this.QueryTimeout.GetValue(data)));
			if(paramList.Count > 0)	return string.Join(",", paramList.ToArray());
			return null;
		}
		
		// Mirrors the check at the start of Run, so an empty output name is reported before
		// execution.
		protected override InvalidReason[] RunValidation()
		{
			InvalidReasonsList reasons = new InvalidReasonsList();
			if(string.IsNullOrEmpty(GetAllSoftwareTypesResultVariableName))
				reasons.Add(new InvalidReason(this, "GetAllSoftwareTypesResultVariableName cannot be empty"));
			return reasons.GetInvalidReasons();
		}

		// Declares the single variable this component adds, named by
		// GetAllSoftwareTypesResultVariableName and typed as GetAllSoftwareTypesResult.
		public DataDefinition[] GetAddedData()
		{
			DataDefinition[] definitions = new DataDefinition[1];
			definitions[0] = new DataDefinition(GetAllSoftwareTypesResultVariableName, typeof(GetAllSoftwareTypesResult), true);
			return definitions;
		}

#pragma warning restore 1591

	}
}
