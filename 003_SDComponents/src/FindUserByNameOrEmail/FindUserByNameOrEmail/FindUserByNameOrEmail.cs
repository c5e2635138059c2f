/*
 * A workflow component that runs one fixed report through a report management web service, passing
 * a single LoginNameOrEmail parameter, and stores the returned rows as an array of
 * FindUserByNameOrEmailResult objects in a workflow variable. Run resolves its settings from the
 * workflow data and configures the service proxy's URL, proxy and timeout. It builds the parameter
 * string with BuildReportParams, then turns the returned XML into a DataTable with FillDataSet and
 * maps each row onto a result object through ConvertResult and GetDotNetName. The IStorable
 * methods persist the settings under matching keys, and GetAddedData declares the output variable
 * so later steps can use it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Framework;

using Alvovio.Workflow.Core;
using Alvovio.Workflow.Core.BrarezaServices;
using Alvovio.Workflow.Core.ReportMgmtWS7;
using System.Data;
using System.Net;
using Alvovio.NotificationServer7.Reports;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.Data.DataTypes;


namespace SD.Components.NotificationServer7Reports {
    /// <summary>
    /// Findes a user by NTLoginName or Email report.
    /// </summary>
    [ServiceContext("ServiceDesk")]
    [ComponentCategory("Alvovio.Platform.Reporting.User")]
    [PropertyPageJoin("Configuration", "relative url", "headers", "inputs", "outputs")]
    [PropertyPageJoin("Advanced", "Others")]
    [PropertyPageJoin("Params Usage", "input params", "output params")]
    [PropertyPageOrder("Configuration", "Advanced", "Params Usage", "Notification Server", "Settings")]
    [ComponentImage("BrarezaComponent.png", typeof(BaseBrarezaSinglePathWSComponent))]
    public class FindUserByNameOrEmail : BaseBrarezaSinglePathWSComponent, IStorable, ISinglePathDataAdded {

        /// <summary>
        /// Report identifier sent with both RunReport calls in Run; changing it makes the component
        /// run a different report with the same parameter and mapping.
        /// </summary>
        private const string reportGuid = "53c0a058-ffee-49fc-aec5-a6a4fbccf96c";
        /// <summary>
        /// When true, Run replaces the URL of the proxy returned by GetWebService with
        /// reportWebserviceUrl; when false, that proxy's own URL is used.
        /// </summary>
        private bool overrideDefaultUrl = false;
        /// <summary>
        /// False makes ConvertResult log a failed property assignment and carry on; true lets the
        /// exception leave Run, so the output variable is never written.
        /// </summary>
        [Category("Error Handling")]
        private bool throwExceptionWhenValuesMismatch = false;

        /// <summary>
        /// Matches every character that is not an ASCII letter, digit or underscore; GetDotNetName
        /// deletes these, so a column "Office Telephone" becomes "OfficeTelephone".
        /// </summary>
        Regex regex = new Regex("[^a-zA-Z0-9_]");

        /// <summary>
        /// Read only when OverrideDefaultUrl is true; it is also saved and restored by the
        /// IStorable methods regardless of the flag.
        /// </summary>
        string reportWebserviceUrl = "http://203.0.113.71/brareza/asdk.ns/ReportManagementService.asmx";

        /// <summary>
        /// Constructor for class FindUserByNameOrEmail
        /// </summary>
        public FindUserByNameOrEmail() {

        }

        #region properties
        [PropertyIndex(0)]
        [DefaultValue(false)]
        [Category("relative url")]
        public bool OverrideDefaultUrl {
            get { return overrideDefaultUrl; }
            set { overrideDefaultUrl = value; }
        }

        /// <summary>
        /// Hidden in the property sheet while OverrideDefaultUrl is false, because Run ignores it
        /// then.
        /// </summary>
        [HideIfValueIs("OverrideDefaultUrl", false)]
        [Category("relative url")]
        public string ReportWebserviceUrl {
            get { return reportWebserviceUrl; }
            set { reportWebserviceUrl = value; }
        }

        /// <summary>
        /// Public access to throwExceptionWhenValuesMismatch, persisted under the key
        /// "_throwExceptionWhenValuesMismatch".
        /// </summary>
        public bool ThrowExceptionOnBadValues {
            get { return throwExceptionWhenValuesMismatch; }
            set { throwExceptionWhenValuesMismatch = value; }
        }

        /// <summary>
        /// Holds either a literal or a workflow variable; BuildReportParams sends its resolved
        /// value whenever this wrapper is non-null, including when that value is empty.
        /// </summary>
        VariableOrValueDataType _LoginNameOrEmail = new VariableOrValueDataType(typeof(string), "");
        [VariableType(typeof(string))]
        [Category("inputs")]
        public VariableOrValueDataType LoginNameOrEmail
        {
            get { return _LoginNameOrEmail; }
            set { _LoginNameOrEmail = value; }
        }

        /// <summary>
        /// Name of the workflow variable that receives the result array; the setter re-runs
        /// validation so an empty name is flagged as soon as it is entered.
        /// </summary>
        string _FindUserByNameOrEmailResultVariableName = "FindUserByNameOrEmailResult";
        [Category("outputs")]
        [VariableType(typeof(FindUserByNameOrEmailResult), true, New = true)]
        [Editor(typeof(VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string FindUserByNameOrEmailResultVariableName {
            get { return _FindUserByNameOrEmailResultVariableName; }
            set {
                _FindUserByNameOrEmailResultVariableName = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Resolved in Run and copied unchanged into the service proxy's Timeout; the default is
        /// 10000.
        /// </summary>
        VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);
        [VariableOrValueNotEmptyRuleAttribute]
        [VariableType(typeof(int), false, false)]
		[Category("Others")]
        public VariableOrValueDataType Timeout {
            get { return _Timeout; }
            set {
                _Timeout = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// When this resolves to true (the default), Run clears the proxy on the service and also
        /// the static WebRequest.DefaultWebProxy, which affects every later web request in the same
        /// process.
        /// </summary>
        VariableOrValueDataType _DisableWebProxyDetection = new VariableOrValueDataType(typeof(bool), true);
        [VariableOrValueNotEmptyRuleAttribute]
        [VariableType(typeof(bool), false, false)]
        [Category("Others")]
        public VariableOrValueDataType DisableWebProxyDetection
        {
            get { return _DisableWebProxyDetection; }
            set
            {
                _DisableWebProxyDetection = value;
                IsValid(true);
            }
        }
        #endregion

        /// <summary>
        /// Override the run method
        /// </summary>
        /// <param name="data"></param>
        public override void Run(IData data) {
            // Checked before any service call, so a misconfigured component fails without network
            // traffic; RunValidation reports the same condition at design time.
            if (string.IsNullOrEmpty(FindUserByNameOrEmailResultVariableName))
                throw new ArgumentException("FindUserByNameOrEmailResultVariableName cannot be empty");

            string nsName = NotificationServerName.GetValue(data) as string;
            if (base.IsDebugEnabled) {
                base.LogDebug(data, "nsName = " + nsName);
            }

            bool useHttps = (bool) UseHTTPS.GetValue(data);

            if (base.IsDebugEnabled) {
                base.LogDebug(data, "overrideDefaultUrl = " + overrideDefaultUrl);
            }

            if (base.IsDebugEnabled) {
                base.LogDebug(data, "Url = " + reportWebserviceUrl);
            }

            // The override comes after the base class creates the proxy, so reportWebserviceUrl
            // wins over whatever URL GetWebService set.
            ReportManagementService ws = (ReportManagementService)GetWebService(Constants.ReportMgmtWS7, data);
            if (overrideDefaultUrl) {
                ws.Url = reportWebserviceUrl;
            }

            // Setting proxy setting
            if (_DisableWebProxyDetection != null && (bool)_DisableWebProxyDetection.GetValue(data))
            {
                ws.Proxy = null;
                System.Net.WebRequest.DefaultWebProxy = null;
            }

            // Unboxing cast, so the resolved value must be an int; the VariableType attribute on
            // Timeout limits it to int.
            int intTimeout = (int)Timeout.GetValue(data);

            if (base.IsDebugEnabled) {
                base.LogDebug(data, "Timeout = " + intTimeout.ToString());
            }

            ws.Timeout = intTimeout;
            if (base.IsDebugEnabled) {
                base.LogDebug(data, "Using Url = " + ws.Url);
            }

            XmlNode node = null;

            // BuildReportParams returns null only when no parameter was added, which selects
            // RunReport; otherwise the string, for example "LoginNameOrEmail=abc", goes to
            // RunReportWithParameters.
            string reportParamString = BuildReportParams(data);

            if (string.IsNullOrEmpty(reportParamString))
            {
                node = ws.RunReport(reportGuid);
            } else {
                node = ws.RunReportWithParameters(reportGuid, reportParamString);
            }
            

            // The XML reply becomes a table, each row becomes one result object, and the array is
            // written under the configured name, replacing any earlier value there.
            DataTable myDataTable = FillDataSet(node);
            var x = ConvertResult(myDataTable, data);
            data[FindUserByNameOrEmailResultVariableName] = x;
        }

        /// <summary>
        /// Serializes the node to UTF-8 bytes so DataSet.ReadXml can infer tables from the XML;
        /// only the first inferred table is returned and any further tables are ignored.
        /// </summary>
        private DataTable FillDataSet(XmlNode node) {
            DataSet ds = new DataSet();

            byte[] data = Encoding.UTF8.GetBytes(node.OuterXml);

            MemoryStream ms = new MemoryStream(data);
            ds.ReadXml(ms);

            return ds.Tables[0];
        }

        /// <summary>
        /// Builds one result object per row by matching each column's cleaned name to a public
        /// instance property of the result type; GetProperty is case-sensitive here, columns
        /// without a match are skipped, and properties without a column keep their defaults (null,
        /// or Guid.Empty for Guid).
        /// </summary>
        private FindUserByNameOrEmailResult[] ConvertResult(DataTable result, IData data) {
            List<FindUserByNameOrEmailResult> list = new List<FindUserByNameOrEmailResult>();
            Type feedbackType = typeof(FindUserByNameOrEmailResult);

            // Lists the target properties once per call, before any rows are processed, so the
            // debug log shows what column names can match.
            if (base.IsDebugEnabled) {
                base.LogDebug(data, string.Format("Properties for type {0}:", "FindUserByNameOrEmailResult"));
                foreach (var propertyInfo in feedbackType.GetProperties()) {
                    base.LogDebug(data, string.Format("Property is {0}", propertyInfo.Name));
                }

            }

            foreach (DataRow row in result.Rows) {
                FindUserByNameOrEmailResult x = new FindUserByNameOrEmailResult();

                foreach (DataColumn col in result.Columns) {
                    string name = GetDotNetName(col.ColumnName, col);
                    if (base.IsDebugEnabled) {
                        base.LogDebug(data, string.Format("Finding property {0} for column {1}.", name, col.ColumnName)); 
                    }
                    PropertyInfo propertyInfo = feedbackType.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                    if (propertyInfo != null) {
                        object value = row[col];
                        // DBNull becomes an empty string so string properties receive "" rather
                        // than DBNull; for the Guid property that empty string cannot be assigned
                        // and the failure is handled by the branch below.
                        if (Convert.IsDBNull(value)) {
                            value = String.Empty;
                            if (base.IsDebugEnabled)
                                base.LogDebug(data, string.Format("Datacolumn {0} was DBNull-using string.Empty", col.ColumnName));
                        }
                        
                        // SetValue performs no type conversion, so the value's runtime type must
                        // equal the property type, otherwise it throws ArgumentException.
                        if (base.IsDebugEnabled) {
                            base.LogDebug(data, string.Format("Setting property {0} from datacolumn {1} to value {2}", name, col.ColumnName, value)); 
                        }
                        // With the flag false, a failed assignment is logged at error level and
                        // the remaining columns and rows are still processed; with it true, the
                        // first failure ends Run.
                        if (!throwExceptionWhenValuesMismatch) {
                            try {
                                propertyInfo.SetValue(x, value, null);
                            } catch (Exception ex) {
                                base.LogError(data, string.Format("Could not set value for column because of exception: {0}", ex.Message));
                            }
                        } else {
                            propertyInfo.SetValue(x, value, null);
                        }
                        
                    } else {
                        if (base.IsDebugEnabled)
                            base.LogDebug(data, string.Format("Unable to find PropertyInfo for field {0}", name));
                    }
                }
                // Every row yields an object even when none of its columns matched a property, so
                // the array length always equals the row count.
                list.Add(x);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Strips disallowed characters, substitutes "Result_" plus the column ordinal when nothing
        /// is left, and prefixes "Field" when the first character is not a letter; for example "2nd
        /// Phone" becomes "Field2ndPhone", "_x" becomes "Field_x", and "#" at ordinal 3 becomes
        /// "Result_3".
        /// </summary>
        private string GetDotNetName(string name, DataColumn col) {
            string nameToReturn = regex.Replace(name, "");
            if (string.IsNullOrEmpty(nameToReturn)) {
                nameToReturn = "Result_" + col.Ordinal;
            }
            if (!Char.IsLetter(nameToReturn[0])) {
                nameToReturn = "Field" + nameToReturn;
            }
            return nameToReturn;
        }

        /// <summary>
        /// Get the complete report params
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string BuildReportParams(IData data) {
            // Each entry has the form name=value and entries are joined with commas; the value is
            // resolved twice, once for the list and once for the info log.
            List<string> paramReport = new List<string>();

            if (LoginNameOrEmail != null) {
                paramReport.Add(string.Format("{0}={1}", "LoginNameOrEmail", LoginNameOrEmail.GetValue(data)));
                LogInfo(data, string.Format("{0}={1}", "LoginNameOrEmail", LoginNameOrEmail.GetValue(data)));
            }

            if (paramReport.Count > 0) {
                return string.Join(",", paramReport.ToArray());
            }

            // Null tells Run to call the report without parameters.
            return null;
        }

        /// <summary>
        /// Checks only the output variable name; the non-empty rule on Timeout and
        /// DisableWebProxyDetection comes from their attributes.
        /// </summary>
        protected override InvalidReason[] RunValidation() {
            InvalidReasonsList validation = new InvalidReasonsList();
            if (String.IsNullOrEmpty(FindUserByNameOrEmailResultVariableName))
                validation.Add(new InvalidReason(this, "FindUserByNameOrEmailResultVariableName cannot be empty"));


            return validation.GetInvalidReasons();
        }

        #region IStorable Members
        /// <summary>
        /// Base state is read first, then each key only if present, so a stream without a key
        /// leaves that field at its initializer value; keys must match WriteToStream exactly,
        /// including the double underscore in "__LoginNameOrEmail".
        /// </summary>
        void IStorable.ReadFromStream(ObjectReadStream stream) {
            base.ReadFromStream(stream);
            if (stream.ContainsValue("_Timeout"))
                _Timeout = stream.GetValue("_Timeout", typeof(VariableOrValueDataType)) as VariableOrValueDataType;

            if (stream.ContainsValue("overrideDefaultUrl"))
                overrideDefaultUrl = stream.GetValue<bool>("overrideDefaultUrl");

            if (stream.ContainsValue("reportWebserviceUrl"))
                reportWebserviceUrl = stream.GetValue<string>("reportWebserviceUrl");

            if (stream.ContainsValue("_FindUserByNameOrEmailResultVariableName"))
                _FindUserByNameOrEmailResultVariableName = stream.GetValue<string>("_FindUserByNameOrEmailResultVariableName");

            if (stream.ContainsValue("_throwExceptionWhenValuesMismatch")) {
                throwExceptionWhenValuesMismatch = stream.GetBoolean("_throwExceptionWhenValuesMismatch");
            }

            if (stream.ContainsValue("__LoginNameOrEmail")) {
                _LoginNameOrEmail = (stream.GetValue("__LoginNameOrEmail", typeof(VariableOrValueDataType))) as VariableOrValueDataType;
            }

            if (stream.ContainsValue("_DisableWebProxyDetection"))
            {
                _DisableWebProxyDetection = (stream.GetValue<VariableOrValueDataType>("_DisableWebProxyDetection"));
            }
        }

        /// <summary>
        /// Writes every persisted field on each save under the same keys ReadFromStream checks,
        /// after the base class state.
        /// </summary>
        void IStorable.WriteToStream(ObjectWriteStream stream) {
            base.WriteToStream(stream);

            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("reportWebserviceUrl", reportWebserviceUrl);
            stream.AddValue("overrideDefaultUrl", overrideDefaultUrl);
            stream.AddValue("_FindUserByNameOrEmailResultVariableName", _FindUserByNameOrEmailResultVariableName);
            stream.AddValue("_throwExceptionWhenValuesMismatch", throwExceptionWhenValuesMismatch);
            stream.AddValue("__LoginNameOrEmail", _LoginNameOrEmail);
            stream.AddValue("_DisableWebProxyDetection", _DisableWebProxyDetection);
        }
        #endregion

        #region ISinglePathDataAdded Members
        /// <summary>
        /// Declares the one variable Run writes, using the current output name and the result type,
        /// so renaming the output changes what the designer offers to later steps.
        /// </summary>
        public DataDefinition[] GetAddedData()
        {
            DataDefinition[] definitions = new DataDefinition[1];
            definitions[0] = new DataDefinition(FindUserByNameOrEmailResultVariableName, typeof(FindUserByNameOrEmailResult), true);
            return definitions;
        }
        #endregion
    }


    /// <summary>
    /// This class wraps the report result
    /// </summary>
	[Serializable]
    public class FindUserByNameOrEmailResult {
        /// <summary>
        /// ConvertResult matches cleaned report column names against these property names, so
        /// renaming a property stops its column from being copied.
        /// </summary>
        private Guid m_Guid;
        private string m_Name;
        private string m_Domain;
        private string m_PersonalTitle;
        private string m_GivenName;
        private string m_Initials;
        private string m_Surname ;
        private string m_DisplayName;
        private string m_OfficeLocation;
        private string m_OfficeTelephone;
        private string m_Email;
        private string m_JobTitle;
        private string m_Department;
        private string m_Company;
        private string m_HomeTelephone;
        private string m_Mobile;
        private string m_Pager;
        private string m_Facsimile;
        private string m_StreetAddress;
        private string m_POBox;
        private string m_City;
        private string m_State;
        private string m_Zip;
        private string m_Country;

        /// <summary>
        /// Parameterless constructor required by ConvertResult and by the data handler's CreateNew.
        /// </summary>
        public FindUserByNameOrEmailResult() {}


        /// <summary>
        /// The only non-string property; a report value reaches it only when its runtime type is
        /// already Guid.
        /// </summary>
        public Guid Guid { get {return m_Guid; } set { m_Guid = value; } }
        public string Name { get { return m_Name; } set { m_Name = value; } }
        public string Domain { get { return m_Domain; } set { m_Domain = value; } }
        public string PersonalTitle { get { return m_PersonalTitle; } set { m_PersonalTitle = value; } }
        public string GivenName { get { return m_GivenName; } set { m_GivenName = value; } }
        public string Initials { get { return m_Initials; } set { m_Initials = value; } }
        public string Surname { get { return m_Surname ; } set {  m_Surname = value; } }
        public string DisplayName { get { return m_DisplayName; } set { m_DisplayName = value; } }
        public string OfficeLocation { get { return m_OfficeLocation; } set { m_OfficeLocation = value; } }
        public string OfficeTelephone { get { return m_OfficeTelephone; } set { m_OfficeTelephone = value; } }
        public string Email { get { return m_Email; } set { m_Email = value; } }
        public string JobTitle { get { return m_JobTitle; } set { m_JobTitle = value; } }
        public string Department { get { return m_Department; } set { m_Department = value; } }
        public string Company { get { return m_Company; } set { m_Company = value; } }
        public string HomeTelephone { get { return m_HomeTelephone; } set { m_HomeTelephone = value; } }
        public string Mobile { get { return m_Mobile; } set { m_Mobile = value; } }
        public string Pager { get { return m_Pager; } set { m_Pager = value; } }
        public string Facsimile { get { return m_Facsimile; } set { m_Facsimile = value; } }
        public string StreetAddress { get { return m_StreetAddress; } set { m_StreetAddress = value; } }
        public string POBox { get { return m_POBox; } set { m_POBox = value; } }
        public string City { get { return m_City; } set { m_City = value; } }
        public string State { get { return m_State; } set { m_State = value; } }
        public string Zip { get { return m_Zip; } set { m_Zip = value; } }
        public string Country { get { return m_Country; } set { m_Country = value; } }


        /// <summary>
        /// Display properties using reflection
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // Writes each public property as "Name = value" on its own line, in the order
            // reflection returns them; null values print as empty text.
            StringBuilder sb = new StringBuilder("FindUserByNameOrEmailResult : ").AppendLine();

            Type t = this.GetType();
            foreach (PropertyInfo p in t.GetProperties()) {
                sb.AppendFormat("{0} = {1}", p.Name, p.GetValue(this, null)).AppendLine();
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Registers the result type with the workflow data system so variables of this type, single or
    /// array, can be created and recognised.
    /// </summary>
    public class FindUserByNameOrEmailResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler {

        /// <summary>
        /// Accepts only the exact result type, not subclasses or other types.
        /// </summary>
        protected override bool CanConvertFrom(Type type) {
            if (type.Equals(typeof(FindUserByNameOrEmailResult)))
                return true;
            else
                return false;
        }

        /// <summary>
        /// An array request yields a zero-length array; otherwise a new object whose fields all
        /// hold their defaults.
        /// </summary>
        public override object CreateNew(bool array) {
            if (array)
                return new FindUserByNameOrEmailResult[0];
            else
                return new FindUserByNameOrEmailResult();
        }
        /// <summary>
        /// The type this handler creates and accepts, matching the type GetAddedData declares.
        /// </summary>
        public override Type DataType {
            get { return typeof(FindUserByNameOrEmailResult); }
        }
    }
}
