using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Data;
using System.Reflection;
using System.Net;
using System.Text.RegularExpressions;

using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.TypeLibrary;
using LogicBase.Core.PropertySheets;
using LogicBase.Framework;
using LogicBase.Core.Data.TypeEditors;
using System.ComponentModel;

using Alvovio.Workflow.Core;
using Alvovio.Workflow.Core.DynamicComponents;
using Alvovio.Workflow.Core.ReportMgmtWS7;
using LogicBase.Core.Data.DataTypes;

namespace SD.Components.NotificationServer7Reports
{
    /// <summary>
    /// Runs one fixed report through the report management web service and stores its rows, as
    /// GetAllLocationsResult objects, in the variable named by GetAllLocationsResultVariableName.
    /// </summary>
    [ComponentImage("BrarezaComponent.png", typeof(BaseBrarezaSinglePathWSComponent))]
    [ComponentCategory("Alvovio 7.Platform.Reporting.Reports")]
    [PropertyPageJoin("Configuration", "relative url", "headers", "inputs", "outputs")]
    [PropertyPageJoin("Advanced", "Others")]
    [PropertyPageJoin("Params Usage", "input params", "output params")]
    [PropertyPageOrder("Configuration", "Advanced", "Params Usage", "Notification Server", "Settings")]

    public class GetAllLocationsComponent : BaseBrarezaSinglePathWSComponent, IStorable, ISinglePathComponent, ISinglePathDataAdded
	{
		#region Fields
		//Guid of the report for loading data.
		private const string reportGuid = "cbd56d75-6a49-451e-8b8d-7da73de5f9b7";

        //Being used to control access to the 'ReportWebserviceUrl' property.
        private bool overrideDefaultUrl = false;

        //Used to replace nonword characters in column names with the empty string.
        private Regex regex = new Regex("[^a-zA-Z0-9_]");

        //Property value specifying the url of the webservice the component should use. [Overridable]
        private string reportWebserviceUrl = @"http://reportserver.example/brareza/asdk.ns/ReportManagementService.asmx";

		//Property value for the variable 'GetAllLocationsResultVariableName' this playbook will fill with the results of the report.
		private string _GetAllLocationsResultVariableName = "GetAllLocationsResult";

		//Property value for the timeout used when communicating with this web service.
		private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), (Int32)10000);

		//Property value for determining if web service proxy detection is enabled or not.
		private VariableOrValueDataType _DisableWebProxyDetection = new VariableOrValueDataType(typeof(bool), true);

		[Category("Error Handling")]
		private bool throwExceptionWhenValuesMismatch = false;
		#endregion Fields

        #region Constructor
        public GetAllLocationsComponent()
		{ }
		#endregion Constructor

		//Public properties.

        #region overrideDefaultUrl
        /// <summary>
        /// Determines if the ReportWebserviceUrl should use a hard-coded url or the default url specified in Notification Server.
        /// </summary>
        [Category("relative url")]
		[PropertyIndex(0)]
		[DefaultValue(false)]
        public bool OverrideDefaultUrl
        {
            get { return overrideDefaultUrl; }
            set { overrideDefaultUrl = value; }
        }
        #endregion overrideDefaultUrl

        #region ReportWebserviceUrl
        /// <summary>
        /// The webservice this instance of the component should use.
        /// </summary>
        [HideIfValueIs("OverrideDefaultUrl", false)]
        [Category("relative url")]
        public string ReportWebserviceUrl
        {
            get { return reportWebserviceUrl; }
            set { reportWebserviceUrl = value; }
        }
        #endregion ReportWebserviceUrl

        #region ThrowExceptionOnBadValues
        /// <summary>
        /// Determines if errors while setting a value from the datatable for a given property are suppressed instead of logged.
        /// </summary>
        public bool ThrowExceptionOnBadValues
        {
            get { return throwExceptionWhenValuesMismatch; }
            set { throwExceptionWhenValuesMismatch = value; }
        }
        #endregion ThrowExceptionOnBadValues

        #region GetAllLocationsResultVariableName
        /// <summary>
        /// Output variable name that the components will use to place the operation's results. 
        /// </summary>
        [Editor(typeof(VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("outputs")]
		[VariableType(typeof(GetAllLocationsResult), true, New = true)]
		public string GetAllLocationsResultVariableName
		{
			get { return _GetAllLocationsResultVariableName; }
			set { _GetAllLocationsResultVariableName = value; IsValid(true); }
		}
        #endregion GetAllLocationsResultVariableName

        #region Timeout
        /// <summary>
        /// Max wait time on session to complete request.
        /// </summary>
		[VariableType(typeof(Int32), false, false)]
        [VariableOrValueNotEmptyRuleAttribute()]
		[Category("Others")]
		public VariableOrValueDataType Timeout
		{
			get { return _Timeout; }
			set { _Timeout = value; IsValid(true);}
		}
		#endregion

        #region DisableWebProxyDetection
        /// <summary>
        /// Determines if proxy detection is enabled or disabled.
        /// </summary>
		[VariableType(typeof(bool), false, false)]
        [VariableOrValueNotEmptyRuleAttribute()]
		[Category("Others")]
		public VariableOrValueDataType DisableWebProxyDetection
		{
			get { return _DisableWebProxyDetection; }
			set { _DisableWebProxyDetection = value; IsValid(true); }
		}
		#endregion

		#region Run
		/// <summary>
		/// The proxy gets its URL, proxy setting and timeout before the report call. The rows
		/// become objects only after the whole answer has been read into a table.
		/// </summary>
		public override void  Run(IData data)
		{
            // This is checked at run time as well as in RunValidation, so an empty name stops the
            // run before any web request is made.
            if (String.IsNullOrEmpty(GetAllLocationsResultVariableName)) throw new ArgumentException("GetAllLocationsResultVariableName cannot be empty");
			string nsName = NotificationServerName.GetValue(data) as string;
			if (IsDebugEnabled)
			{
				LogDebug(data, "nsName = " + nsName);
			}
			bool useHTTPS = (bool)UseHTTPS.GetValue(data);
            if (IsDebugEnabled) LogDebug(data, "overrideDefaultUrl = " + overrideDefaultUrl);
			if (IsDebugEnabled) LogDebug(data, "Url = " + reportWebserviceUrl);
			ReportManagementService rs = (ReportManagementService)GetWebService(Alvovio.Workflow.Core.Constants.ReportMgmtWS7, data);

            // reportWebserviceUrl is ignored unless the override is set. When it is set, it
            // replaces the URL the proxy came with.
            if (overrideDefaultUrl)
            {
                rs.Url = reportWebserviceUrl;
            }

			if (_DisableWebProxyDetection != null && (bool)_DisableWebProxyDetection.GetValue(data)) 
			{
				rs.Proxy = null; //Turn off proxy detection.
				// Clearing WebRequest.DefaultWebProxy changes the default for every later
				// WebRequest in the process, not only for this proxy.
				WebRequest.DefaultWebProxy = null;
			}
			// The cast needs Timeout to hold an int; a variable of any other type throws
			// InvalidCastException here. The default is 10000.
			int timeout = (int)Timeout.GetValue(data);
			if (IsDebugEnabled) LogDebug(data, "Timeout = " + timeout.ToString());
			rs.Timeout = timeout;
			// make a call to nscore
			if (IsDebugEnabled) LogDebug(data, "Using Url = " + rs.Url);

			XmlNode result = null;

			string reportParams = BuildReportParams(data);

			// Null and empty both mean no parameters, so either one runs the report through
			// RunReport.
			if (string.IsNullOrEmpty(reportParams))
			{
				result = rs.RunReport(reportGuid);
			}
			else
			{
				result = rs.RunReportWithParameters(reportGuid, reportParams);
			}

			DataTable resultData = FillDataSet(result);

			//screen for variable fields to write the results
			try
			{
				// When ThrowExceptionOnBadValues is false, any failure while converting or storing
				// the rows is swallowed and the output variable is left unset. When it is true,
				// the failure is rethrown.
				GetAllLocationsResult[] resultArray = ConvertResult(resultData, data);
				data[GetAllLocationsResultVariableName] = resultArray;
			}
			catch { if (throwExceptionWhenValuesMismatch) throw; }	
		}

        #region FillDataSet
        /// <summary>
        /// Uses the XML returned from the web service to build a datatable containint the report's results.
        /// </summary>
        /// <param name="node">Xml containing the report's results.</param>
        /// <returns>Report's results in a datatable.</returns>
        private DataTable FillDataSet(XmlNode node)
        {
            // ReadXml infers the schema from the report XML. Only the first table is returned, so
            // an answer that yields no table makes Tables[0] throw. A null node throws at
            // OuterXml.
            DataSet ds = new DataSet();
            byte[] xmlBytes = System.Text.Encoding.UTF8.GetBytes(node.OuterXml);
            MemoryStream ms = new MemoryStream(xmlBytes);
            ds.ReadXml(ms);
            return ds.Tables[0];
        }
        #endregion FillDataSet

        #region ConvertResult
        /// <summary>
        /// Converts the report's results into an array that SPD console can use. 
        /// </summary>
        /// <param name="result">Contains the report's results.</param>
        /// <param name="data">The data this instance of the component is associated with.</param>
        /// <returns>An array containing the report's results in a format the SPD console can use.</returns>
        private GetAllLocationsResult[] ConvertResult(DataTable result, IData data)
        {
            // Each row becomes one object. Columns are matched by the name from GetDotNetName to
            // public instance properties, case-sensitively. Columns with no matching property are
            // skipped, and properties with no column keep their defaults.
            List<GetAllLocationsResult> a = new List<GetAllLocationsResult>();
            Type t = typeof(GetAllLocationsResult);
            if (IsDebugEnabled)
            {
                LogDebug(data, string.Format("Properties for type {0}:", "GetAllLocationsResult"));
                foreach (PropertyInfo p in t.GetProperties())
                    LogDebug(data, string.Format("Property is {0}", p.Name));
            }

            foreach (DataRow dr in result.Rows)
            {
                GetAllLocationsResult r = new GetAllLocationsResult();
                foreach (DataColumn dc in result.Columns)
                {
                    string lookup = GetDotNetName(dc.ColumnName, dc);

                    if (IsDebugEnabled) LogDebug(data, string.Format("Finding property {0} for column {1}.", lookup, dc.ColumnName));
                    PropertyInfo field = t.GetProperty(lookup, BindingFlags.Instance | BindingFlags.Public);
                    if (field != null)
                    {
                        object val = dr[dc];
                        if (Convert.IsDBNull(val))
                        {
                            // DBNull becomes string.Empty, so it sets cleanly only on string
                            // properties; on other property types SetValue throws.
                            val = string.Empty;
                            if (IsDebugEnabled) LogDebug(data, string.Format("Datacolumn {0} was DBNull-using string.Empty", dc.ColumnName));
                        }
                        if (IsDebugEnabled)
                        {
                            LogDebug(data, string.Format("Setting property {0} from datacolumn {1} to value {2}", lookup, dc.ColumnName, val));
                        }
                        // With the flag off, a failed SetValue is logged, the property keeps its
                        // previous value and the row is still added. With the flag on, the first
                        // failure ends the conversion.
                        if (!throwExceptionWhenValuesMismatch)
                        {
                            try
                            {
                                field.SetValue(r, val, null);
                            }
                            catch (Exception ex)
                            {
                                LogError(data, string.Format("Could not set value for column because of exception: {0}", ex.Message));
                            }
                        }
                        else
                        {
                            field.SetValue(r, val, null);
                        }
                    }
                    else
                        if (IsDebugEnabled) LogDebug(data, string.Format("Unable to find PropertyInfo for field {0}", lookup));
                }
                a.Add(r);
            }

            return a.ToArray();
        }
        #endregion ConvertResult

        #region GetDotNetName
        /// <summary>
        /// Retrieves the value to use for the report's field name.  
        /// </summary>
        /// <param name="name">The report's field name</param>
        /// <param name="col">The datacolumn object for the report field.</param>
        /// <returns>A field name that can be used for .NET data structure.</returns>
        private string GetDotNetName(string name, DataColumn col)
        {
            // Strips every character other than ASCII letters, digits and underscore, then makes
            // the name start with a letter. For example, "Location Name" gives "LocationName",
            // "2nd Floor" gives "Field2ndFloor", "_id" gives "Field_id", and "#" in column 3 gives
            // "Result_3".
            string lookup = regex.Replace(name, "");
            // A name made only of stripped characters falls back to the column position, so two
            // such columns still get different names.
            if (string.IsNullOrEmpty(lookup))
            {
                lookup = "Result_" + col.Ordinal;
            }
            if (!char.IsLetter(lookup[0])) lookup = "Field" + lookup;
            return lookup;
        }
        #endregion GetDotNetName

        #region BuildReportParams
        /// <summary>
        /// Builds a string for report parameters, if any, for the report.
        /// </summary>
        /// <param name="data">The data the instance of the component uses.</param>
        /// <returns>The parameters for the report.</returns>
        private string BuildReportParams(IData data)
        {
            List<string> ls = new List<string>();

            if (ls.Count > 0)
            {
                return String.Join(",", ls.ToArray());
            }
            else
                return null;
        }
        #endregion BuildReportParams
        #endregion Run

        #region Validation
        protected override InvalidReason[] RunValidation()
		{
			InvalidReasonsList Reasons = new InvalidReasonsList();
			// Check that the GetAllLocationsResultVariableName output has a value
			if (string.IsNullOrEmpty(GetAllLocationsResultVariableName))
				Reasons.Add(new InvalidReason(this, "GetAllLocationsResultVariableName cannot be empty"));
				
			return Reasons.GetInvalidReasons();
		}
		#endregion

		#region IStorable Members
		#region ReadFromStream
		void IStorable.ReadFromStream(ObjectReadStream stream)
		{
			base.ReadFromStream(stream);
			// Each key is read only if present, so a stream written without it keeps the field
			// initializer's value. The keys must match those in WriteToStream.
			if (stream.ContainsValue("_Timeout")) _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("overrideDefaultUrl")) overrideDefaultUrl = stream.GetValue<bool>("overrideDefaultUrl");
            if (stream.ContainsValue("reportWebserviceUrl")) reportWebserviceUrl = stream.GetValue<string>("reportWebserviceUrl");
            if (stream.ContainsValue("_GetAllLocationsResultVariableName")) _GetAllLocationsResultVariableName = stream.GetValue<string>("_GetAllLocationsResultVariableName");
            if (stream.ContainsValue("_throwExceptionWhenValuesMismatch"))
			{
				// The stored key keeps the leading underscore although the field has none.
				// Renaming either side makes saved settings stop loading.
				throwExceptionWhenValuesMismatch = stream.GetBoolean("_throwExceptionWhenValuesMismatch");
			}
			if (stream.ContainsValue("_DisableWebProxyDetection"))
			{
				_DisableWebProxyDetection = stream.GetValue<VariableOrValueDataType>("_DisableWebProxyDetection");
			}
		}
		#endregion

		#region WriteToStream
		void IStorable.WriteToStream(ObjectWriteStream stream)
		{
			base.WriteToStream(stream);
			stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("reportWebserviceUrl", reportWebserviceUrl);
            stream.AddValue("overrideDefaultUrl", overrideDefaultUrl);
            stream.AddValue("_GetAllLocationsResultVariableName", _GetAllLocationsResultVariableName);
			stream.AddValue("_throwExceptionWhenValuesMismatch", throwExceptionWhenValuesMismatch);
			stream.AddValue("_DisableWebProxyDetection", (VariableOrValueDataType)_DisableWebProxyDetection);
		}
        #endregion
		#endregion

		#region ISinglePathDataAdded Members
		/// <summary>
		/// Declares the output variable and its type for later steps. The definition is built even
		/// when the name is empty; RunValidation reports that case.
		/// </summary>
		public DataDefinition[] GetAddedData()
		{
			DataDefinition[] dd = new DataDefinition[1];
			dd[0] = new DataDefinition(this.GetAllLocationsResultVariableName, typeof(GetAllLocationsResult), true);
			return dd;
		}
		#endregion
	}
}
