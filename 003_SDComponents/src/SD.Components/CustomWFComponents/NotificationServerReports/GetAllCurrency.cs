/*
 * Runs a fixed report on the report management web service and turns its XML answer into an array
 * of GetAllCurrencyResult, stored in a workflow variable. Run gets the service proxy, can swap in
 * a configured URL, sets the timeout, and then calls the report with or without the comma-joined
 * parameter string from BuildReportParams. FillDataSet loads the returned XML into a DataSet and
 * keeps its first table. ConvertResult then maps each row to a result object by matching cleaned
 * column names to public properties through reflection. ReadFromStream and WriteToStream persist
 * the designer settings, and GetAddedData declares the output variable to the workflow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Licensing.New.Attributes;
using Alvovio.Workflow.Core.ReportMgmtWS;
using System.ComponentModel;
using SD.Components.Properties;
using Alvovio.Workflow.Core;
using System.Data;
using System.IO;
using LogicBase.Framework;
using System.Xml;

namespace SD.Components.NotificationServerReports
{
    [PropertyPageJoin("Advanced", new string[] { "Others" })]
    [PropertyPageJoin("Params Usage", new string[] { "input params", "output params" })]
    [PropertyPageJoin("Configuration", new string[] { "relative url", "headers", "inputs", "outputs" })]
    [PropertyPageOrder("Configuration", "Advanced", "Params Usage", "Notification Server", "Settings")]
    [ServiceContext("ServiceDesk")]
    [ComponentCategory("Alvovio.Platform.Reporting.Search")]
    [ComponentImage("BrarezaComponent.png", typeof(Alvovio.Workflow.Core.BaseBrarezaSinglePathWSComponent))]
    public class GetAllCurrency: Alvovio.Workflow.Core.BaseBrarezaSinglePathWSComponent, LogicBase.Framework.IStorable, LogicBase.Core.ISinglePathDataAdded
    {
        // Identifies the report that Run asks the service to execute; both RunReport and
        // RunReportWithParameters receive this same value.
        const string reportGuid = "6391aa43-8567-4c59-9224-ef1f30f05d87";
        // Matches each character that is not an ASCII letter, digit or underscore; GetDotNetName
        // deletes these so that a column name can match a property name.
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[^a-zA-Z0-9_]");
		// When true, Run replaces the proxy's URL with reportWebserviceUrl; when false, the URL
		// that GetWebService set is kept.
		bool overrideDefaultUrl = false;
        // Used only when overrideDefaultUrl is true; it is persisted under the key
        // "reportWebserviceUrl".
        string reportWebserviceUrl = "http://10.113.0.71/brareza/asdk.ns/ReportManagementService.asmx";
		// In ConvertResult this decides whether a failed property assignment propagates out of Run
		// (true) or is logged with LogError and skipped (false, the default).
		[Category("Error Handling")]
		bool throwExceptionWhenValuesMismatch;
        public GetAllCurrency()
        {
        }

		// Listed first on the "relative url" page; while it is false, the HideIfValueIs rule on
		// ReportWebserviceUrl keeps that property hidden.
		[PropertyIndex(0)]
        [Category("relative url")]
		[DefaultValueAttribute(false)]
		public bool OverrideDefaultUrl
		{
			get { return overrideDefaultUrl; }
			set { overrideDefaultUrl = value; }
		}
		[Category("relative url")]
		[LogicBase.Core.Utilities.PropertySheets.HideIfValueIs("OverrideDefaultUrl", false)]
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

		// BuildReportParams sends each input in this group as a "Name=value" pair; the value given
		// here applies unless the designer or persisted state replaces it.
		VariableOrValueDataType _ResourceType = new VariableOrValueDataType(typeof(string), "53C541EE-A276-45AF-B477-AC5226838E77");
		[Category("inputs")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType ResourceType { get { return _ResourceType; } set { _ResourceType = value; } }

		VariableOrValueDataType _DataClassFilter = new VariableOrValueDataType (typeof(string), "43da31ab-9a28-4985-bfe6-15f33a6037d4");
		[Category("inputs")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType DataClassFilter { get { return _DataClassFilter; } set { _DataClassFilter = value; } }

		VariableOrValueDataType _SearchString = new VariableOrValueDataType (typeof(string), "");
		[Category("inputs")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType SearchString { get { return _SearchString; } set { _SearchString = value; } }

		// Typed as string, so "100" is passed to the report as text and nothing in this class
		// checks that it is numeric.
		VariableOrValueDataType _MaxResults = new VariableOrValueDataType (typeof(string), "100");
		[Category("inputs")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType MaxResults { get { return _MaxResults; } set { _MaxResults = value; } }

		// Sent to the report only as a parameter; the timeout of the web service call itself comes
		// from the Timeout property.
		VariableOrValueDataType _QueryTimeout = new VariableOrValueDataType (typeof(string), "0");
		[Category("inputs")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType QueryTimeout { get { return _QueryTimeout; } set { _QueryTimeout = value; } }

		// Name of the workflow variable that Run writes the result array to; the setter
		// revalidates, so RunValidation flags an empty name at once, and GetAddedData declares
		// this same name.
		string _GetAllCurrencyResultVariableName = "GetAllCurrencyResult";
		[Category("outputs")]
		[Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[VariableType(typeof(GetAllCurrencyResult), true, New = true)]
		public string GetAllCurrencyResultVariableName { get { return _GetAllCurrencyResultVariableName; } set { _GetAllCurrencyResultVariableName = value; IsValid(true); } }


        // Assigned to the proxy's Timeout in Run; the default is 10000.
        VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);

        // Unlike the report inputs, this property is typed Int32, so Run can cast its value
        // straight to int; the not-empty rule keeps it from being left blank.
        [VariableType(typeof(Int32), false, false)]
        [Category("Others")]
        [VariableOrValueNotEmptyRule]
        public VariableOrValueDataType Timeout
        {
            get { return _Timeout; }
            set { _Timeout = value; IsValid(true); }
        }


        // Order matters: the proxy is fetched, its URL optionally overridden and its timeout set
        // before the report call, so both settings apply to that call. The XML answer then passes
        // through FillDataSet and ConvertResult, and the array is stored under
        // GetAllCurrencyResultVariableName.
        public override void Run(IData data)
        {

            // RunValidation reports the same condition at design time; this check stops the run
            // before any web call is made.
            if (string.IsNullOrEmpty(GetAllCurrencyResultVariableName)) throw new System.ArgumentException("GetAllCurrencyResultVariableName cannot be empty");

            string nsName = NotificationServerName.GetValue(data) as string;
            if (IsDebugEnabled)
            {
                LogDebug(data, "nsName = " + nsName);
            }
            bool HTTPSEnabled = (bool)UseHTTPS.GetValue(data);

            if (IsDebugEnabled)
            {
                LogDebug(data, "overrideDefaultUrl = " + overrideDefaultUrl);
            }
            if (IsDebugEnabled)
            {
                LogDebug(data, "Url = " + reportWebserviceUrl);
            }

            // GetWebService supplies the proxy together with its URL; the block below replaces
            // that URL only when the override flag is set.
            var rws = (ReportManagementService)GetWebService(Constants.ReportMgmtWS, data);

            if (overrideDefaultUrl)
            {
                rws.Url = reportWebserviceUrl;
            }

            var timeout = (int)Timeout.GetValue(data);
            if (IsDebugEnabled)
            {
                LogDebug(data, "Timeout = " + timeout.ToString());
            }

            rws.Timeout = timeout;

            if (IsDebugEnabled)
            {
                LogDebug(data, "Using Url = " + rws.Url);
            }

            var result = (XmlNode)null;
            var parameters = BuildReportParams(data);
            // BuildReportParams returns null only when every input property is null; otherwise the
            // parameterised call is used, even if every value is an empty string.
            if (string.IsNullOrEmpty(parameters))
            {
                result = rws.RunReport(reportGuid);
            }
            else
            {
                result = rws.RunReportWithParameters(reportGuid, parameters);
            }

            var dataSet = FillDataSet(result);
            var records = ConvertResult(dataSet, data);

            data[this.GetAllCurrencyResultVariableName] = records;
        }

        // Serialises the returned node to UTF-8 bytes, lets DataSet.ReadXml infer a schema from
        // them, and keeps only the first table; if the XML yields no tables, Tables[0] throws.
        DataTable FillDataSet(XmlNode node)
        {
            var result = new DataSet();

            var buffer = System.Text.Encoding.UTF8.GetBytes(node.OuterXml);
            var stream = new MemoryStream(buffer);            
            result.ReadXml(stream);

            return result.Tables[0];
        }

        // Builds one GetAllCurrencyResult per row, in row order. For each column it derives a
        // property name with GetDotNetName and, if the type has a public instance property of that
        // name, assigns the cell value by reflection. Columns without a matching property are
        // skipped, so extra columns cause no error and unmatched properties keep their defaults.
        GetAllCurrencyResult[] ConvertResult(DataTable result, IData data)
        {           
            var results = new List<GetAllCurrencyResult>();

            var type = typeof(GetAllCurrencyResult);

            // Logs the target property names so they can be compared with the column names traced
            // below.
            if (IsDebugEnabled)
            {
                LogDebug(data, string.Format("Properties for type {0}:", typeof(GetAllCurrencyResult).Name));
                var properties = type.GetProperties();
                foreach (var x in properties)
                {
                    LogDebug(data, string.Format("Property is {0}", x.Name));
                }
            }

            //now map the types
            foreach (DataRow row in result.Rows)
            {
                var currentResult = new GetAllCurrencyResult();
                foreach (DataColumn inCol in result.Columns)
                {
                    var propName = GetDotNetName(inCol.ColumnName, inCol);
                    if (IsDebugEnabled)
                    {
                        LogDebug(data, string.Format("Finding property {0} for column {1}.", propName, inCol.ColumnName));
                    }

                    // The lookup is case-sensitive because no IgnoreCase flag is given: a column
                    // named "name" would not match the property Name.
                    var prop = type.GetProperty(propName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                    if (prop != null)
                    {
                        var value = row[inCol];
                        // A DBNull cell is replaced by an empty string before it is assigned.
                        if (Convert.IsDBNull(value))
                        {
                            value = string.Empty;
                            if (IsDebugEnabled) LogDebug(data, string.Format("Datacolumn {0} was DBNull-using string.Empty", inCol.ColumnName));
                        }

                        if (IsDebugEnabled)
                        {
                            LogDebug(data, string.Format("Setting property {0} from datacolumn {1} to value {2}", propName, inCol.ColumnName, value));
                        }

                        // SetValue does no type conversion, so the cell's type must match the
                        // property's. With the flag set, a failed assignment propagates out of
                        // Run; otherwise it is logged and the property keeps its default, for
                        // example Guid.Empty for Field_guid.
                        if (this.throwExceptionWhenValuesMismatch)
                        {
                            prop.SetValue(currentResult, value, null);
                        }
                        else
                        {
                            //if we dont want to throw excections we will log them ourselves
                            try
                            {
                                prop.SetValue(currentResult, value, null);
                            }
                            catch (Exception ex)
                            {
                                LogError(data, string.Format("Could not set value for column because of exception: {0}", ex.Message));
                            }
                        }
                    }
                    else
                    {
                        if (IsDebugEnabled) LogDebug(data, string.Format("Unable to find PropertyInfo for field {0}", propName));
                    }
                }

                // The row is added even if some or all of its assignments failed.
                results.Add(currentResult);
            }


            return results.ToArray();
        }

        // Strips disallowed characters, falls back to "Result_" plus the column ordinal when
        // nothing is left, and prefixes "Field" when the name does not start with a letter.
        // Examples: "_guid" becomes "Field_guid"; "2nd value" becomes "2ndvalue" and then
        // "Field2ndvalue"; "%%" at ordinal 3 becomes "Result_3".
        string GetDotNetName(string name, DataColumn col)
        {
            var result = regex.Replace(name, "");
            if (string.IsNullOrEmpty(result))
            {
                result = "Result_" + col.Ordinal;
            }
            if (!char.IsLetter(result[0]))
            {
                result = "Field" + result;
            }
            return result;
        }

        // Produces "Name=value" pairs joined by commas, for example
        // "ResourceType=a,DataClassFilter=b,SearchString=,MaxResults=100,QueryTimeout=0". Values
        // are inserted as GetValue returns them, without escaping, and a null value leaves the
        // right-hand side empty.
        string BuildReportParams(IData data)
        {
            var paramValues = new List<string>();

            if (this.ResourceType != null) paramValues.Add(string.Format("{0}={1}", "ResourceType", this.ResourceType.GetValue(data)));
            if (this.DataClassFilter != null) paramValues.Add(string.Format("{0}={1}", "DataClassFilter", this.DataClassFilter.GetValue(data)));
            if (this.SearchString != null) paramValues.Add(string.Format("{0}={1}", "SearchString", this.SearchString.GetValue(data)));
            if (this.MaxResults != null) paramValues.Add(string.Format("{0}={1}", "MaxResults", this.MaxResults.GetValue(data)));
            if (this.QueryTimeout != null) paramValues.Add(string.Format("{0}={1}", "QueryTimeout", this.QueryTimeout.GetValue(data)));

            if (paramValues.Count > 0)
            {
                return string.Join(",", paramValues.ToArray());
            }
            else
            {
                return null;
            }
        }

        // Reports an empty result variable name as the only validation reason.
        protected override LogicBase.Framework.InvalidReason[] RunValidation()
        {
            LogicBase.Framework.InvalidReasonsList invalidReasonList = new LogicBase.Framework.InvalidReasonsList();

            if (string.IsNullOrEmpty(GetAllCurrencyResultVariableName)) invalidReasonList.Add(new LogicBase.Framework.InvalidReason(this, "GetAllCurrencyResultVariableName cannot be empty"));

            return invalidReasonList.GetInvalidReasons();
        }

        #region IStorable
        // A key is read only if it is present, so a field keeps its default when its key is
        // missing. For each input, a plain string under the single-underscore key is wrapped as a
        // literal value; the double-underscore key, which WriteToStream uses, is read afterwards
        // and wins when both exist.
        void LogicBase.Framework.IStorable.ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            if (stream.ContainsValue("_Timeout")) _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("overrideDefaultUrl")) overrideDefaultUrl = stream.GetValue<bool>("overrideDefaultUrl");
            if (stream.ContainsValue("reportWebserviceUrl")) reportWebserviceUrl = stream.GetValue<string>("reportWebserviceUrl");
            if (stream.ContainsValue("_GetAllCurrencyResultVariableName")) _GetAllCurrencyResultVariableName = stream.GetValue<string>("_GetAllCurrencyResultVariableName");
            if (stream.ContainsValue("_throwExceptionWhenValuesMismatch"))
            {
                throwExceptionWhenValuesMismatch = stream.GetBoolean("_throwExceptionWhenValuesMismatch");
            }
            if (stream.ContainsValue("_ResourceType"))
            {
                string _ResourceTypeValue = stream.GetValue<string>("_ResourceType");
                _ResourceType = new VariableOrValueDataType(typeof(string), _ResourceTypeValue);
            }
            if (stream.ContainsValue("__ResourceType"))
            {
                _ResourceType = stream.GetValue<VariableOrValueDataType>("__ResourceType");
            }
            if (stream.ContainsValue("_DataClassFilter"))
            {
                string _DataClassFilterValue = stream.GetValue<string>("_DataClassFilter");
                _DataClassFilter = new VariableOrValueDataType(typeof(string), _DataClassFilterValue);
            }
            if (stream.ContainsValue("__DataClassFilter"))
            {
                _DataClassFilter = stream.GetValue<VariableOrValueDataType>("__DataClassFilter");
            }
            if (stream.ContainsValue("_SearchString"))
            {
                string _SearchStringValue = stream.GetValue<string>("_SearchString");
                _SearchString = new VariableOrValueDataType(typeof(string), _SearchStringValue);
            }
            if (stream.ContainsValue("__SearchString"))
            {
                _SearchString = stream.GetValue<VariableOrValueDataType>("__SearchString");
            }
            if (stream.ContainsValue("_MaxResults"))
            {
                string _MaxResultsValue = stream.GetValue<string>("_MaxResults");
                _MaxResults = new VariableOrValueDataType(typeof(string), _MaxResultsValue);
            }
            if (stream.ContainsValue("__MaxResults"))
            {
                _MaxResults = stream.GetValue<VariableOrValueDataType>("__MaxResults");
            }
            if (stream.ContainsValue("_QueryTimeout"))
            {
                string _QueryTimeoutValue = stream.GetValue<string>("_QueryTimeout");
                _QueryTimeout = new VariableOrValueDataType(typeof(string), _QueryTimeoutValue);
            }
            if (stream.ContainsValue("__QueryTimeout"))
            {
                _QueryTimeout = stream.GetValue<VariableOrValueDataType>("__QueryTimeout");
            }
        }

        // Calls base.WriteToStream first, matching the base.ReadFromStream call at the start of
        // reading. Inputs are written only under the double-underscore keys, so a reload restores
        // them as whole VariableOrValueDataType objects.
        void LogicBase.Framework.IStorable.WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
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

        #endregion IStorable

        #region ISinglePathDataAdded Members

        // Declares one output to the designer: the variable named by
        // GetAllCurrencyResultVariableName, typed GetAllCurrencyResult, with the same true flag
        // that the VariableType attribute on that property uses.
        public LogicBase.Core.Data.DataDefinition[] GetAddedData()
        {
            LogicBase.Core.Data.DataDefinition[] result = new LogicBase.Core.Data.DataDefinition[1];

            result[0] = new LogicBase.Core.Data.DataDefinition(GetAllCurrencyResultVariableName, typeof(GetAllCurrencyResult), true);

            return result;
        }

        #endregion
    }

}
