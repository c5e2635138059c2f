/*
 * Runs one fixed report through the report management web service and turns its XML answer into an
 * array of AllLocationsResult objects stored in the process data. It also defines a data handler
 * for GetOperatingSystemsListResult values. Run gets the service proxy, may replace its URL, sets
 * the timeout, then calls RunReport or RunReportWithParameters depending on what BuildReportParams
 * returns. FillDataSet loads the answer into a DataSet and takes its first table. ConvertResult
 * then maps each row to a new result object by matching the names cleaned by GetDotNetName to
 * public properties. The URL override, timeout, output name and mismatch mode persist through the
 * IStorable methods, and GetAddedData declares the output variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LogicBase.Core;
using System.ComponentModel;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Framework;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Licensing.New.Attributes;
using System.Security.Cryptography;
using LogicBase.Core.Configuration;
using System.Reflection;
using LogicBase.Core.Helpers;
using SD.DataTypesCore.Helpers;
using LogicBase.Core.Data;
using Alvovio.SymQ;
using Alvovio.Workflow.Core;
using Alvovio.Workflow.Core.DataTypes;
using System.Data;
using Alvovio.Workflow.Core.ReportMgmtWS;

namespace SD.Components.NotificationServerReports
{
    /// <summary>
    /// Lets the data framework recognise and create GetOperatingSystemsListResult values;
    /// CanConvertFrom uses Type.Equals, so only that exact type is accepted and subclasses are not.
    /// </summary>
    public class GetOperatingSystemsListResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        protected override bool CanConvertFrom(Type type)
        {
            if (type.Equals(typeof(GetOperatingSystemsListResult))) return true;
            return false;
        }

        /// <summary>
        /// Returns an empty array when array is true, otherwise a new instance with default field
        /// values.
        /// </summary>
        public override object CreateNew(bool array)
        {
            if (array) return new GetOperatingSystemsListResult[0];
            else return new GetOperatingSystemsListResult();
        }

        public override Type DataType
        {
            get { return typeof(GetOperatingSystemsListResult); }
        }

    }

    /// <summary>
    /// Places the component in the ServiceDesk context and the report category; the page attributes
    /// merge the property categories used below into the named tabs, in the listed order.
    /// </summary>
    [ServiceContextAttribute("ServiceDesk")]
    [LogicBase.Core.ComponentCategory("Alvovio.Service Desk.Notification Server Reports")]
    [LogicBase.Core.ComponentImage("BrarezaComponent.png", typeof(BaseBrarezaSinglePathWSComponent))]
    // Order of pages
    [PropertyPageOrderAttribute("Configuration", "Advanced", "Params Usage", "Notification Server", "Settings")]
    [PropertyPageJoinAttribute("Configuration", "relative url", "headers", "inputs", "outputs")]
    [PropertyPageJoinAttribute("Advanced", "Others")]
    [PropertyPageJoinAttribute("Params Usage", "input params", "output params")]
    public class AllLocations : BaseBrarezaSinglePathWSComponent, IStorable, ISinglePathDataAdded
    {
        /// <summary>
        /// Identifier of the report to run; Run passes it unchanged to both RunReport and
        /// RunReportWithParameters.
        /// </summary>
        private const string reportGuid = "cbd56d75-6a49-451e-8b8d-7da73de5f9b7";

        /// <summary>
        /// When true, Run replaces the URL of the proxy supplied by the base class with
        /// ReportWebserviceUrl; when false the stored URL is ignored and the property sheet hides
        /// it.
        /// </summary>
        [DefaultValue(false)]
        [PropertyIndex(0)]
        [Category("relative url")]
        public bool OverrideDefaultUrl
        {
            get { return overrideDefaultUrl; }
            set { overrideDefaultUrl = value; }
        }
        private bool overrideDefaultUrl = false;

        [Category("relative url")]
        [LogicBase.Core.Utilities.PropertySheets.HideIfValueIs("OverrideDefaultUrl", false)]
        public string ReportWebserviceUrl
        {
            get { return reportWebserviceUrl; }
            set { reportWebserviceUrl = value; }
        }
        /// <summary>
        /// Only used when overrideDefaultUrl is true; persisted under the key reportWebserviceUrl.
        /// </summary>
        private string reportWebserviceUrl = "http://192.168.20.189/brareza/asdk.ns/ReportManagementService.asmx";

        /// <summary>
        /// Selects how ConvertResult handles a column value that cannot be assigned to its
        /// property: false logs the error and leaves that property at its default, true lets the
        /// exception leave Run.
        /// </summary>
        public bool ThrowExceptionOnBadValues
        {
            get { return throwExceptionWhenValuesMismatch; }
            set { throwExceptionWhenValuesMismatch = value; }
        }

        [Category("Error Handling")]
        private bool throwExceptionWhenValuesMismatch = false;

        /// <summary>
        /// Matches every character that is not an ASCII letter, digit or underscore; GetDotNetName
        /// deletes these from column names.
        /// </summary>
        private System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^a-zA-Z0-9_]");

        /// <summary>
        /// Name of the process variable that Run fills with the result array; an empty name makes
        /// Run throw and makes RunValidation report an error. The setter calls IsValid(true) after
        /// each change.
        /// </summary>
        [Category("outputs")]
        [VariableType(typeof(AllLocationsResult), true, New = true)]
        [Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string AllLocationsResultVariableName
		{
			get { return _AllLocationsResultVariableName; }
			set { _AllLocationsResultVariableName = value; IsValid(true); }
		}
		
        private string _AllLocationsResultVariableName ="AllLocationsResult";

        /// <summary>
        /// May come from a variable or a literal (default 10000); Run reads it as an int and
        /// assigns it to the proxy's Timeout before the report call.
        /// </summary>
        [VariableOrValueNotEmptyRule()]
        [VariableType(typeof(int))]
        [global::System.ComponentModel.Category("Others")]
        public VariableOrValueDataType Timeout
        {
            get { return _Timeout; }
            set
            {
                _Timeout = value;
                IsValid(true);
            }
        }
        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);


             
        #region Overrides
        /// <summary>
        /// The steps run in a fixed order: the name is checked first, so no request is sent when
        /// there is nowhere to store the result; then the proxy is resolved and given its URL and
        /// timeout; only then is the report called and its answer converted.
        /// </summary>
        public override void Run(IData data)
        {
			if(string.IsNullOrEmpty(AllLocationsResultVariableName)) throw new ArgumentException("AllLocationsResultVariableName cannot be empty"); 
            string nsName = NotificationServerName.GetValue(data) as string;

            if (IsDebugEnabled)
            {
                LogDebug(data, "nsName = " + nsName);
            }

            bool useHttps = (bool)UseHTTPS.GetValue(data);

            if (IsDebugEnabled)
            {
                LogDebug(data, "overrideDefaultUrl = " + overrideDefaultUrl);
            }

            if (IsDebugEnabled)
            {
                LogDebug(data, "Url = " + reportWebserviceUrl);
            }

            // The base class supplies the report management proxy for this data context; its URL
            // stays in effect unless the override is on.
            Alvovio.Workflow.Core.ReportMgmtWS.ReportManagementService ws = ((Alvovio.Workflow.Core.ReportMgmtWS.ReportManagementService)(base.GetWebService(Alvovio.Workflow.Core.Constants.ReportMgmtWS, data))); 
            if (overrideDefaultUrl)
            {
                ws.Url = reportWebserviceUrl;
            }
            // This is an unboxing cast, so it needs the timeout to resolve to an int; null or
            // another type throws before any request is made.
            int timeout = (int)Timeout.GetValue(data);
            if (IsDebugEnabled)
            {
                LogDebug(data, "Timeout = " + timeout.ToString());
            }
            ws.Timeout = timeout;
            if (IsDebugEnabled)
            {
                LogDebug(data, "Using Url = " + ws.Url);
            }
            // Execute 
            System.Xml.XmlNode result = null;
            // A null or empty parameter string selects the plain RunReport call. BuildReportParams
            // here adds no pairs and returns null, so RunReport is the call made.
            string paramRes = BuildReportParams(data);
            if (string.IsNullOrEmpty(paramRes))
            {
                result = ws.RunReport(reportGuid);
            }
            else
            {
                result = ws.RunReportWithParameters(reportGuid, paramRes);
            }

            // The XML answer becomes a table, and each row becomes an AllLocationsResult; the
            // resulting array is written to the variable named by AllLocationsResultVariableName.
            System.Data.DataTable tbl = FillDataSet(result);
            var convertedResultsValue = ConvertResult(tbl, data);
            data[AllLocationsResultVariableName] = convertedResultsValue;
        }

        /// <summary>
        /// Encodes the node's outer XML as UTF-8 bytes and lets DataSet.ReadXml infer tables and
        /// columns from it, so the column names come from the report's XML. Only the first table is
        /// returned, and an answer that yields no table makes the Tables[0] indexer throw.
        /// </summary>
        private System.Data.DataTable FillDataSet(System.Xml.XmlNode node)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(node.OuterXml);
		    System.IO.MemoryStream stream = new System.IO.MemoryStream(byteArray);
            ds.ReadXml(stream);
            return ds.Tables[0];
        }

        /// <summary>
        /// Builds one result object per row, keeping table order; an empty table gives an empty
        /// array. For each column, the cleaned name is looked up as a public instance property, and
        /// a column with no match is skipped, with a debug log only.
        /// </summary>
        private AllLocationsResult[] ConvertResult(System.Data.DataTable result, IData data)
        {
            var lstInstances = new List<AllLocationsResult>();
            Type instanceType = typeof(AllLocationsResult);
			
			
			if(IsDebugEnabled)
			{
				LogDebug(data, string.Format("Properties for type {0}:", "AllLocationsResult"));
				foreach(var prop in instanceType.GetProperties())
				{
					LogDebug(data, string.Format("Property is {0}", prop.Name));
				}
			}
			
            foreach (System.Data.DataRow row in result.Rows)
            {
                var instance = new AllLocationsResult();
                foreach (System.Data.DataColumn column in result.Columns)
                {
					var propName = GetDotNetName(column.ColumnName, column);
					if(IsDebugEnabled) LogDebug(data, string.Format("Finding property {0} for column {1}.", propName, column.ColumnName));
                    var instanceProperty = instanceType.GetProperty(propName, BindingFlags.Public | BindingFlags.Instance);
                    // Validation
                    if (instanceProperty != null)
                    {
                        var columnValue = row[column];
                        // DBNull is replaced by string.Empty. That fits string properties, but for
                        // the Guid or long properties SetValue throws, and the
                        // throwExceptionWhenValuesMismatch branch below then decides whether that
                        // is logged or rethrown.
                        if (Convert.IsDBNull(columnValue)) 
						{
							columnValue = string.Empty;
							if(IsDebugEnabled) LogDebug(data, string.Format("Datacolumn {0} was DBNull-using string.Empty", column.ColumnName));
						}
                        
						if(IsDebugEnabled)
						{
							LogDebug(data, string.Format("Setting property {0} from datacolumn {1} to value {2}", propName, column.ColumnName, columnValue));
						}
						
						// In the default mode a failed assignment is only logged and the loop goes
						// on, so the object is still added with that property left at its default
						// value.
						if(!throwExceptionWhenValuesMismatch)
						{
	                        try
	                        {
	                            instanceProperty.SetValue(instance, columnValue, null);
	                        }
	                        catch (Exception ex)
	                        {
	                            LogError(data, string.Format("Could not set value for column because of exception: {0}", ex.Message));
	                        }
						}
						else
						{
							instanceProperty.SetValue(instance, columnValue, null);
						}
                    }
                    else
                    {
						if(IsDebugEnabled) LogDebug(data, string.Format("Unable to find PropertyInfo for field {0}", propName));
                    }
                }
            
                lstInstances.Add(instance);
            }
            return lstInstances.ToArray();
        }

		/// <summary>
		/// Turns a column name into the property name to look up. Disallowed characters are
		/// removed; an empty result becomes "Result_" plus the column ordinal; a name not starting
		/// with a letter gets the prefix "Field". Examples: "Zip Code" becomes "ZipCode"; "_id"
		/// becomes "Field_id"; a column "#" at ordinal 2 becomes "Result_2".
		/// </summary>
		private string GetDotNetName(string name, System.Data.DataColumn col)
		{
			string columnName = regex.Replace(name, "");
			if(string.IsNullOrEmpty(columnName))
			{
				columnName = "Result_" + col.Ordinal;
			}
			if(char.IsLetter(columnName[0]) == false)
			{
				columnName = "Field" + columnName;
			}
			return columnName;
		}
		
		
        /// <summary>
        /// Collects name=value pairs and joins them with commas; when none were collected it
        /// returns null, which Run treats as a call without parameters.
        /// </summary>
        private string BuildReportParams(IData data)
        {
            List<string> strLst = new List<string>();

            if (strLst.Count > 0)
            {
                return string.Join(",", strLst.ToArray());
            }
            return null;
        }
        #endregion

        #region Validation
        /// <summary>
        /// Reports an empty output variable name, the same condition that makes Run throw at
        /// execution time.
        /// </summary>
        protected override InvalidReason[] RunValidation()
        {
            //InvalidReasonsList is used to validate the properties
            InvalidReasonsList invalidReasons = new InvalidReasonsList();
			if(string.IsNullOrEmpty(AllLocationsResultVariableName)) invalidReasons.Add(new InvalidReason(this, "AllLocationsResultVariableName cannot be empty"));


            return invalidReasons.GetInvalidReasons();
        }

        #endregion

        #region IStorable Members

        /// <summary>
        /// Base state is read first. Each field of this class is replaced only when its key is
        /// present, so a stream lacking a key leaves that field at its initialiser value. The keys
        /// must match WriteToStream, including the leading underscore in
        /// _throwExceptionWhenValuesMismatch, which the field name lacks.
        /// </summary>
        void IStorable.ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            if (stream.ContainsValue("_Timeout"))
                _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("overrideDefaultUrl"))
                overrideDefaultUrl = stream.GetValue<bool>("overrideDefaultUrl");
            if (stream.ContainsValue("reportWebserviceUrl"))
                reportWebserviceUrl = stream.GetValue<string>("reportWebserviceUrl");
            if (stream.ContainsValue("_AllLocationsResultVariableName"))
                _AllLocationsResultVariableName = stream.GetValue<string>("_AllLocationsResultVariableName");
			if (stream.ContainsValue("_throwExceptionWhenValuesMismatch")) 
            {
              throwExceptionWhenValuesMismatch = stream.GetBoolean("_throwExceptionWhenValuesMismatch");
			}
        }

        /// <summary>
        /// Writes, after the base state, exactly the keys ReadFromStream looks for; if a key here
        /// no longer matches the reader, that setting silently reverts to its default on load.
        /// </summary>
        void IStorable.WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("reportWebserviceUrl", reportWebserviceUrl);
            stream.AddValue("overrideDefaultUrl", overrideDefaultUrl);
            stream.AddValue("_AllLocationsResultVariableName", _AllLocationsResultVariableName);
            stream.AddValue("_throwExceptionWhenValuesMismatch", throwExceptionWhenValuesMismatch);
        }

        #endregion

        #region ISinglePathDataAdded Members

        /// <summary>
        /// Declares the one output variable Run produces, typed as AllLocationsResult with the
        /// collection flag set, to match the array Run stores. It uses the current name, so
        /// renaming the output changes the declared variable.
        /// </summary>
        public DataDefinition[] GetAddedData()
        {
            DataDefinition[] result = new DataDefinition[1];
            result[0] = new DataDefinition(AllLocationsResultVariableName, typeof(AllLocationsResult), true);
            return result;
        }

        #endregion
    }
}
