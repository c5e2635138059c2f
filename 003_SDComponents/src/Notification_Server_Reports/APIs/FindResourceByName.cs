/*
 * A workflow component that runs a fixed report on a report management web service, passing an
 * asset name as a parameter, and stores the returned rows in the process data as an array of
 * FindResourceByNameResult. Run reads its settings from the IData, prepares the service proxy
 * (optional URL override and a timeout), builds the parameter string, and calls the report. It
 * then loads the returned XML into a DataTable and copies each column into the matching property
 * by reflection, using GetDotNetName to turn column names into property names. The explicit
 * IStorable methods save and load the settings, and their read and write keys must match.
 * GetAddedData declares the output variable for later steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using LogicBase.Core;
using LogicBase.Framework;
using LogicBase.Core.PropertySheets;
using Alvovio.Workflow.Core;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.ComponentModel.Descriptors;
using Alvovio.Workflow.Core.ReportMgmtWS;
using LogicBase.Core.Data.DataTypes;
using System.Xml;
using System.Data;
using LogicBase.Core.Data;
using Alvovio.Workflow;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using SD.Components.NotificationServerReports;
using SD.Components;

namespace SD.Components.NotificationServerReports
{

    [ComponentCategory("Alvovio.Service Desk.Notification Server Reports")]
    [LogicBase.Core.PropertySheets.PropertyPageJoin("Params Usage", new string[] {
        "input params",
        "output params"})]
    [PropertyPageOrder(new string[] {
        "Configuration",
        "Advanced",
        "Params Usage",
        "Notification Server",
        "Settings"})]
    [ComponentImage("BrarezaComponent.png", typeof(BaseBrarezaSinglePathWSComponent))]
    [LogicBase.Core.PropertySheets.PropertyPageJoin("Configuration", new string[] {
        "relative url",
        "headers",
        "inputs",
        "outputs"})]
    [LogicBase.Core.PropertySheets.PropertyPageJoin("Advanced", new string[] {
        "Others"})]
    [LogicBase.Core.Licensing.New.Attributes.ServiceContext("ServiceDesk")]
	public class FindResourceByName : BaseBrarezaSinglePathWSComponent, LogicBase.Framework.IStorable, ISinglePathDataAdded
    {
        // Identifies which report the service runs; it is sent on every call, with or without
        // parameters.
        const string reportGuid = "f5616a33-5026-44dd-a5d6-8808926933b8";
        // Run replaces the proxy's default URL with reportWebserviceUrl only when this is true.
        private bool overrideDefaultUrl;
        [Category("Error Handling")]
        private bool throwExceptionWhenValuesMismatch;
        // Matches every character that is not an ASCII letter, digit or underscore; GetDotNetName
        // deletes these from column names.
        private Regex regex = new Regex("[^a-zA-Z0-9_]");
        private string reportWebserviceUrl = "http://203.0.113.10/brareza/asdk.ns/ReportManagementService.asmx";
        private VariableOrValueDataType _AssetName = new VariableOrValueDataType(typeof(string), "");
        private string _FindResourceByNameResultVariableName = "FindResourceByNameResult";
        // Run assigns this value to WebClientProtocol.Timeout, which counts milliseconds, so the
        // default of 10000 means ten seconds.
        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);

        [PropertyIndex(0)]
        [Category("relative url")]
        [DefaultValue(false)]
        public bool OverrideDefaultUrl
        {
            get { return overrideDefaultUrl; }
            set
            {
                overrideDefaultUrl = value;
            }
        }

        // Hidden in the property sheet while OverrideDefaultUrl is false, which matches Run
        // ignoring this value in that case.
        [HideIfValueIs("OverrideDefaultUrl", false)]
        [Category("relative url")]
        public string ReportWebserviceUrl
        {
            get { return reportWebserviceUrl; }
            set
            {
                reportWebserviceUrl = value;
            }
        }

        public bool ThrowExceptionOnBadValues
        {
            get { return throwExceptionWhenValuesMismatch; }
            set { throwExceptionWhenValuesMismatch = value; }
        }

        [VariableType(typeof(string))]
        [Category("inputs")]
        public VariableOrValueDataType AssetName
        {
            get { return _AssetName; }
            set { _AssetName = value; }
        }

        [VariableType(typeof(FindResourceByNameResult), true, New = true)]
        [Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("outputs")]
        public string FindResourceByNameResultVariableName
        {
            get { return _FindResourceByNameResultVariableName; }
            // Setting the name re-runs validation, so RunValidation flags an empty name at design
            // time.
            set { _FindResourceByNameResultVariableName = value;
            this.IsValid(true);
            }
        }

        [VariableType(typeof(int), false, false)]
        [VariableOrValueNotEmptyRule()]
        [Category("Others")]
        public VariableOrValueDataType Timeout
        {
            get { return _Timeout; }
            set { _Timeout = value;
            this.IsValid(true);
            }
        }

        public override void Run(IData data)
        {
            // Checked again at run time because the results are stored under this name at the end
            // of Run.
            if (string.IsNullOrEmpty(FindResourceByNameResultVariableName)) throw new ArgumentException("FindResourceByNameResultVariableName cannot be empty");
            string nsName = NotificationServerName.GetValue(data) as string;
            if (IsDebugEnabled)
            {
                LogDebug(data, "nsName = " + nsName);
            }
            bool https = (bool)UseHTTPS.GetValue(data);
            if (IsDebugEnabled)
            {
                LogDebug(data, "overrideDefaultUrl = " + overrideDefaultUrl);
            }
            if (IsDebugEnabled)
            {
                LogDebug(data, "Url = " + reportWebserviceUrl);
            }
            // The proxy comes from the base class; the URL override must come after this call so
            // it replaces whatever address GetWebService set.
            ReportManagementService service = (ReportManagementService)GetWebService(Constants.ReportMgmtWS, data);
            if (overrideDefaultUrl)
            {
                service.Url = reportWebserviceUrl;
            }
            // From here on, this local int hides the Timeout property; the value is cast directly,
            // so the variable or value must resolve to an int.
            int Timeout = (int)this.Timeout.GetValue(data);
            if (IsDebugEnabled)
            {
                LogDebug(data, "Timeout = " + Timeout.ToString());
            }
            ((System.Web.Services.Protocols.WebClientProtocol)(service)).Timeout = Timeout;
            if (IsDebugEnabled)
            {
                LogDebug(data, "Using Url = " + service.Url);
            }
            XmlNode result = null;
            // With the default AssetName this is never empty (for example "AssetName=PC01"), so
            // the call with parameters is used; RunReport without parameters runs only when
            // AssetName is null.
            string reportParams = BuildReportParams(data);
            if (string.IsNullOrEmpty(reportParams))
            {
                result = service.RunReport(reportGuid);
            }
            else
            {
                result = service.RunReportWithParameters(reportGuid, reportParams);
            }
            // The rows go through a DataTable so that ConvertResult can map values by column name.
            DataTable table = FillDataSet(result);
            SD.Components.NotificationServerReports.FindResourceByNameResult[] converted = ConvertResult(table, data);
            // Stores the array, which is empty when the report returns no rows, under the variable
            // that GetAddedData declares.
            data[FindResourceByNameResultVariableName] = converted;
            return;

        }

        // Serializes the node back to XML text, encodes it as UTF-8, and lets DataSet.ReadXml
        // build tables from it; only the first table is returned, so any further tables in the
        // response are dropped.
        private DataTable FillDataSet(XmlNode node)
        {
            DataSet ds = new DataSet();
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(node.OuterXml);
            MemoryStream stream = new MemoryStream(bytes);
            ds.ReadXml(stream);
            return ds.Tables[0];
        }

        // Builds one FindResourceByNameResult per DataRow. For each column it derives a property
        // name, looks it up as a public instance property, and sets it if found. A column with no
        // matching property is skipped with only a debug message, so extra report columns do no
        // harm and missing ones leave the property at its default.
        private SD.Components.NotificationServerReports.FindResourceByNameResult[] ConvertResult(DataTable result, IData data)
        {
            List<FindResourceByNameResult> converted = new List<FindResourceByNameResult>();
            Type dsType = typeof(SD.Components.NotificationServerReports.FindResourceByNameResult);
            if (IsDebugEnabled)
            {
                LogDebug(data, string.Format("Properties for type {0}:", "FindResourceByNameResult"));
                foreach (PropertyInfo prop in dsType.GetProperties())
                {
                    LogDebug(data, string.Format("Property is {0}", prop.Name));
                }
            }
            foreach (DataRow dr in result.Rows)
            {
                var row = new FindResourceByNameResult();
                foreach (DataColumn column in result.Columns)
                {
                    string propertyName;
                    propertyName = GetDotNetName(column.ColumnName, column);
                    if (IsDebugEnabled)
                    {
                        LogDebug(data, string.Format("Finding property {0} for column {1}.", propertyName, column.ColumnName));
                    }
                    PropertyInfo prop = dsType.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
                    if (prop != null)
                    {
                        object value = dr[column];
                        // DBNull becomes an empty string, which suits string properties; a Guid or
                        // DateTime property rejects it in SetValue, and the mismatch handling
                        // below decides what happens next.
                        if (Convert.IsDBNull(value))
                        {
                            value = string.Empty;
                            if (IsDebugEnabled) LogDebug(data, string.Format("Datacolumn {0} was DBNull-using string.Empty", column.ColumnName));
                        }
                       
                        if (IsDebugEnabled)
                        {
                            LogDebug(data, string.Format("Setting property {0} from datacolumn {1} to value {2}", propertyName, column.ColumnName, value));
                        }
                        // Both branches make the same call; they differ only in whether a failure
                        // is logged and skipped, leaving that property at its default, or thrown
                        // out of Run.
                        if (!this.throwExceptionWhenValuesMismatch)
                        {
                            try
                            {
                                prop.SetValue(row, value, null);
                            }
                            catch (Exception e)
                            {
                                LogError(data, string.Format("Could not set value for column because of exception: {0}", e.Message));
                            }
                        }
                        else
                        {
                            prop.SetValue(row, value, null);
                        }
                    }
                    else
                    {
                        if (IsDebugEnabled) LogDebug(data, string.Format("Unable to find PropertyInfo for field {0}", propertyName));
                    }
                }
                converted.Add(row);
            }
            return converted.ToArray();
        }

        // Strips the disallowed characters, falls back to "Result_" plus the column ordinal if
        // nothing is left, then prefixes "Field" if the first character is not a letter. Examples:
        // "_ResourceGuid" becomes "Field_ResourceGuid", which matches the result class; "Asset
        // Type" becomes "AssetType"; a column named "#" at ordinal 3 becomes "Result_3".
        private string GetDotNetName(string name, DataColumn col)
        {
            string retVal;
            retVal = regex.Replace(name, "");
            if (string.IsNullOrEmpty(retVal))
            {
                retVal = "Result_" + col.Ordinal;
            }
            // retVal has at least one character here because of the fallback above.
            if (!char.IsLetter(retVal[0]))
            {
                retVal = "Field" + retVal;
            }
            return retVal;
        }
        // Joins name=value pairs with commas and returns null instead of an empty string when no
        // pair was added; Run treats null as the no-parameter case.
        private string BuildReportParams(IData data)
        {
            List<string> paramList = new List<string>();
            // A null value is formatted as empty text, giving "AssetName=".
            if (AssetName != null) paramList.Add(string.Format("{0}={1}", "AssetName", AssetName.GetValue(data)));
            if (paramList.Count > 0)
            {
                return string.Join(",", paramList.ToArray());
            }
            return null;
        }

        // Only the output variable name is checked; the setters of that name and of Timeout call
        // IsValid(true), which re-runs this check.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList reasonsList = new InvalidReasonsList();

            if (string.IsNullOrEmpty(this.FindResourceByNameResultVariableName)) reasonsList.Add(new InvalidReason(this, "FindResourceByNameResultVariableName cannot be empty"));
            return reasonsList.GetInvalidReasons();
        }
        #region IStorable Members

        // Each field is read only when its key is present, so a stream without a key leaves that
        // field at the default from its initializer.
        void LogicBase.Framework.IStorable.ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            if (stream.ContainsValue("_Timeout")) _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("overrideDefaultUrl")) overrideDefaultUrl = stream.GetValue<bool>("overrideDefaultUrl");
            if (stream.ContainsValue("reportWebserviceUrl")) reportWebserviceUrl = stream.GetValue<string>("reportWebserviceUrl");
            if (stream.ContainsValue("_FindResourceByNameResultVariableName")) _FindResourceByNameResultVariableName = stream.GetValue<string>("_FindResourceByNameResultVariableName");
            if (stream.ContainsValue("_throwExceptionWhenValuesMismatch"))
            {
                throwExceptionWhenValuesMismatch = stream.GetBoolean("_throwExceptionWhenValuesMismatch");
            }
            // A plain string under "_AssetName" is wrapped as a literal string value.
            // "__AssetName", checked afterwards, holds the full value object and wins when both
            // keys are present. WriteToStream writes only "__AssetName".
            if (stream.ContainsValue("_AssetName"))
            {
                string assetName = stream.GetValue<string>("_AssetName");
                _AssetName = new VariableOrValueDataType(typeof(string), assetName);
            }
            if (stream.ContainsValue("__AssetName"))
            {
                _AssetName = stream.GetValue<VariableOrValueDataType>("__AssetName");
            }
        }

        // The keys here must match those read in ReadFromStream; renaming one means that setting
        // is dropped when a stored component is loaded.
        void LogicBase.Framework.IStorable.WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("reportWebserviceUrl", reportWebserviceUrl);
            stream.AddValue("overrideDefaultUrl", overrideDefaultUrl);
            stream.AddValue("_FindResourceByNameResultVariableName", _FindResourceByNameResultVariableName);
            stream.AddValue("_throwExceptionWhenValuesMismatch", throwExceptionWhenValuesMismatch);
            stream.AddValue("__AssetName", _AssetName);
        }

        #endregion

        #region ISinglePathDataAdded Members

        // Declares the output variable under its current name, with FindResourceByNameResult as
        // its type, so later steps can bind to what Run stores.
        public DataDefinition[] GetAddedData()
        {
            DataDefinition[] def = new DataDefinition[1];
            def[0] = new DataDefinition(FindResourceByNameResultVariableName, typeof(FindResourceByNameResult), true);
            return def;
        }

        #endregion
    }
}
