/*
 * Runs one fixed report through a SOAP report management web service, passing an owner id, and
 * stores the returned rows as an array of AssetsbyOwnerResult in a workflow variable. Run gets the
 * service proxy and may change its URL, proxy and timeout. It then uses BuildReportParams to
 * choose between the plain and the parameterized report call. FillDataSet loads the returned XML
 * into a DataTable, and ConvertResult copies each column into the result property of the same name
 * by reflection, with GetDotNetName making column names valid. The IStorable methods save and load
 * the configuration fields under string keys, and both must use the same keys.
 */
using System;
using System.Data;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.PropertySheets;
using LogicBase.Framework;
using Alvovio.Workflow.Core;
using System.Xml;
using System.Text.RegularExpressions;
using Alvovio.Components.AD;
using System.Collections.Generic;
using Alvovio.Workflow.Core.ReportMgmtWS7;
using System.Web.Services.Protocols;
using System.Text;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.Licensing.New.Attributes;

namespace SD.Components.NotificationServer7Reports
{
    [LogicBase.Core.ComponentImage("BrarezaComponent.png", typeof (BaseBrarezaSinglePathWSComponent))]
    [PropertyPageOrder("Configuration", "Advanced", "Params Usage", "Notification Server", "Settings")]
    [ServiceContext("ServiceDesk")]
    [ComponentCategory("Alvovio.Service Desk.Notification Server Reports")]
    [PropertyPageJoin("Configuration", "relative url", "headers", "inputs", "outputs")]
    [PropertyPageJoin("Advanced", "Others")]
    [PropertyPageJoin("Params Usage", "input params", "output params")]
    public class AssetsbyOwner : BaseBrarezaSinglePathWSComponent, IStorable, ISinglePathDataAdded
    {
		/// <summary>
		/// Report identifier sent unchanged with both the plain and the parameterized call.
		/// </summary>
		private const string reportGuid = "aeb8baec-cea9-4838-85fb-1572542f69a9";

        /// <summary>
        /// While false, Run keeps the URL that GetWebService returned and ignores
        /// reportWebserviceUrl.
        /// </summary>
        private bool overrideDefaultUrl = false;

        /// <summary>
        /// When true, a value that can't be assigned to its property ends Run with that exception;
        /// when false, the error is logged and the property keeps its default.
        /// </summary>
        [System.ComponentModel.Category("Error Handling")]
		private bool throwExceptionWhenValuesMismatch = false;
		/// <summary>
		/// Matches every character that isn't an ASCII letter, digit or underscore, so
		/// GetDotNetName turns "Owner Name" into "OwnerName".
		/// </summary>
		private Regex regex = new Regex("[^a-zA-Z0-9_]");

		/// <summary>
		/// Used only when overrideDefaultUrl is true, but it is saved either way.
		/// </summary>
		private string reportWebserviceUrl = @"http://192.168.20.189/brareza/asdk.ns/ReportManagementService.asmx";
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Category("relative url")]
        [PropertyIndex(0)]
        public bool OverrideDefaultUrl
        {
            get { return overrideDefaultUrl; }
            set { overrideDefaultUrl = value; }
        }

        /// <summary>
        /// Hidden in the property sheet while OverrideDefaultUrl is false, because Run ignores it
        /// then.
        /// </summary>
        [HideIfValueIs("OverrideDefaultUrl", false)]
        [System.ComponentModel.Category("relative url")]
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
        #region input params
        
		/// <summary>
		/// Resolved per run, either as a literal or as a variable, and sent to the report as
		/// "ownerId=&lt;value&gt;".
		/// </summary>
		private VariableOrValueDataType _ownerId = new VariableOrValueDataType(typeof(string), "d5a51cce-c95c-4543-bfb9-0233cd580713");
		[System.ComponentModel.Category("inputs")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType ownerId
		{
			get { return _ownerId; }			
			set { _ownerId = value; }
		}
        #endregion

        #region output params
        /// <summary>
        /// Run writes the result array under this name, and GetAddedData declares the same name to
        /// later steps.
        /// </summary>
        private string _AssetsbyOwnerResultVariableName = "AssetsbyOwnerResult";
        [System.ComponentModel.Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.Category("outputs")]
        [VariableType(typeof(AssetsbyOwnerResult), true, New = true)]
		public string AssetsbyOwnerResultVariableName
		{
			get { return _AssetsbyOwnerResultVariableName; }
			set
			{
				_AssetsbyOwnerResultVariableName = value;
				IsValid(true);
			}
		}
        #endregion

        #region Configuration
        /// <summary>
        /// Resolved on every run and cast to int before it is assigned to the service timeout, so
        /// it must resolve to an int.
        /// </summary>
        private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(int), 10000);
		[VariableOrValueNotEmptyRule()]
		[VariableType(typeof(int), false, false)]
		[System.ComponentModel.Category("Others")]
		public VariableOrValueDataType Timeout
		{
			get { return _Timeout; }
			set
			{
				_Timeout = value;
				IsValid(true);
			}
		}

        /// <summary>
        /// When it resolves to true, Run clears both this service's proxy and the process-wide
        /// default proxy.
        /// </summary>
        private VariableOrValueDataType _DisableWebProxyDetection = new VariableOrValueDataType(typeof(bool), true);
        [System.ComponentModel.Category("Others")]
        [VariableOrValueNotEmptyRule()]
        [VariableType(typeof(bool), false, false)]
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

		public override void Run(IData data)
		{
			// Stops before any web call when there's no variable to hold the result.
			if(string.IsNullOrEmpty(AssetsbyOwnerResultVariableName)) throw new ArgumentException("AssetsbyOwnerResultVariableName cannot be empty");

			var nsName = NotificationServerName.GetValue(data) as string;
			if(IsDebugEnabled)
			{
				LogDebug(data, "nsName = " + nsName);
			}
			var essl = (bool) UseHTTPS.GetValue(data);
			if(IsDebugEnabled) LogDebug(data, "overrideDefaultUrl = " + overrideDefaultUrl);
			if(IsDebugEnabled) LogDebug(data, "Url = " + reportWebserviceUrl);
			// The proxy comes from the base class, keyed by Constants.ReportMgmtWS7; the URL,
			// proxy and timeout changes below must follow this call and come before the report
			// call.
			var wsService = (ReportManagementService) GetWebService(Constants.ReportMgmtWS7, data);
			if(overrideDefaultUrl)
			{
				wsService.Url = reportWebserviceUrl;
			}
            // A null value is treated as false.
            if (_DisableWebProxyDetection != null && (bool)_DisableWebProxyDetection.GetValue(data))
            {
                wsService.Proxy = null;
                // WebRequest.DefaultWebProxy is static, so every later request in the process runs
                // without a default proxy, not just this one.
                System.Net.WebRequest.DefaultWebProxy = null;
            }
			
			var timeout = (int)Timeout.GetValue(data);
			if(IsDebugEnabled) LogDebug(data, "Timeout = " + timeout.ToString());
			wsService.Timeout = timeout;
			if(IsDebugEnabled) LogDebug(data, "Using Url = " + wsService.Url);
			XmlNode resultNode = null;

			// Null means there are no parameters, which selects RunReport; here it is non-null
			// whenever ownerId is set.
			string reportParams = BuildReportParams(data);
			
			if (string.IsNullOrEmpty(reportParams))
				resultNode = wsService.RunReport(reportGuid);
			else
				resultNode = wsService.RunReportWithParameters(reportGuid, reportParams);

			DataTable result = FillDataSet(resultNode);

			// A report with no rows yields an empty array, not null.
			AssetsbyOwnerResult[] resultData = ConvertResult(result, data);
            data[AssetsbyOwnerResultVariableName] = resultData; 

		}
		/// <summary>
		/// Serializes the node back to UTF-8 and lets DataSet.ReadXml infer a schema. Only the
		/// first inferred table is returned, so rows that ReadXml puts in further tables are
		/// dropped. If it infers no table, Tables[0] throws.
		/// </summary>
		private DataTable FillDataSet(XmlNode node)
		{
			DataSet dset = new DataSet();
			byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(node.OuterXml);
			System.IO.MemoryStream stream = new System.IO.MemoryStream(byteArray);
			dset.ReadXml(stream);

			return dset.Tables[0];
		}
		/// <summary>
		/// Creates one AssetsbyOwnerResult per row. Each column is mapped to a property through
		/// GetDotNetName, and columns with no matching property are logged and skipped.
		/// </summary>
		private AssetsbyOwnerResult[] ConvertResult(System.Data.DataTable result, IData data)
		{
			List<AssetsbyOwnerResult> convertedResults = new List<AssetsbyOwnerResult>();
			Type type = typeof(AssetsbyOwnerResult);
			
			if(IsDebugEnabled)
			{
				LogDebug(data, string.Format("Properties for type {0}:", "AssetsbyOwnerResult"));
				// Logging the property names makes it easier to see which columns fail to match.
				foreach(System.Reflection.PropertyInfo prop in type.GetProperties())
				{
					LogDebug(data, string.Format("Property is {0}", prop.Name));
				}
			}
			foreach (System.Data.DataRow row in result.Rows)
			{
				AssetsbyOwnerResult convertedRow = new AssetsbyOwnerResult();

				foreach (DataColumn column in result.Columns)
				{
					var dotNetPropName = GetDotNetName(column.ColumnName, column);
					if(IsDebugEnabled)
					{
						LogDebug(data, string.Format("Finding property {0} for column {1}.", dotNetPropName, column.ColumnName));
					}
					// The lookup is exact and case-sensitive on public instance properties, so a
					// column "name" leaves Name unset.
					var pinfo = type.GetProperty(dotNetPropName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
					if (pinfo != null)
					{
						object value = row[column];
						// DBNull becomes string.Empty, which suits string properties; SetValue
						// rejects a string for a Guid property with an ArgumentException, handled
						// as the flag below decides.
						if (Convert.IsDBNull(value))
						{
							value = string.Empty;
							if (IsDebugEnabled) LogDebug(data, string.Format("Datacolumn {0} was DBNull-using string.Empty", column.ColumnName));
						}
						if(IsDebugEnabled)
						{
							LogDebug(data, string.Format("Setting property {0} from datacolumn {1} to value {2}", dotNetPropName, column.ColumnName, value));
						}
						if(!throwExceptionWhenValuesMismatch)
						{
							try
							{
								pinfo.SetValue(convertedRow, value, null);
							}
							catch(Exception ex)
							{
								LogError(data, string.Format("Could not set value for column because of exception: {0}", ex.Message));
							}
						}
						else
						{
							pinfo.SetValue(convertedRow, value, null);
						}
					}
					else
					{
						if (IsDebugEnabled) LogDebug(data, string.Format("Unable to find PropertyInfo for field {0}", dotNetPropName));
					}
				}
				// The row is added even when some of its properties failed to set.
				convertedResults.Add(convertedRow);
			}


			return convertedResults.ToArray();
		}
		/// <summary>
		/// Removes invalid characters, falls back to "Result_" plus the column ordinal when nothing
		/// is left, and prefixes "Field" when the name starts with something other than a letter.
		/// For example "1st Owner" becomes "Field1stOwner", and "%%" in column 3 becomes
		/// "Result_3". Two columns can produce the same name, and then the later one overwrites the
		/// earlier.
		/// </summary>
		private string GetDotNetName(string name, System.Data.DataColumn col)
		{
			string newName = regex.Replace(name, "");
			if(string.IsNullOrEmpty(newName))
			{
				newName = "Result_" + col.Ordinal;
			}
			if(!Char.IsLetter(newName[0]))
			{
				newName = "Field" + newName;
			}
			return newName;
		}

        private string BuildReportParams(IData data)
        {
            List<string> paramz = new List<string>();
            // A null resolved value still gives the pair "ownerId=".
            if (ownerId != null) paramz.Add(string.Format("{0}={1}", "ownerId", ownerId.GetValue(data)));
            if (paramz.Count > 0)
            {
                // Pairs are joined with commas, so with ownerId "abc" the result is "ownerId=abc".
                var combinedParams = string.Join(",", paramz.ToArray());
                return combinedParams;
            }
            else return null;
        }
		
		#region IValidWithNofication Members

		/// <summary>
		/// Reports an empty result variable name, the same condition that Run rejects.
		/// </summary>
		protected override InvalidReason[] RunValidation()
		{
			InvalidReasonsList messages = new InvalidReasonsList();

			if (string.IsNullOrEmpty(AssetsbyOwnerResultVariableName)) messages.Add(new InvalidReason(this, "AssetsbyOwnerResultVariableName cannot be empty"));
			return messages.GetInvalidReasons();
		}
		#endregion

		#region IStorable Members

        /// <summary>
        /// Each value is read only if its key is present, so a stream without a key leaves that
        /// field at its initializer default. Keys such as "__ownerId" and
        /// "_throwExceptionWhenValuesMismatch" differ from the field names and must match
        /// WriteToStream exactly.
        /// </summary>
        void IStorable.ReadFromStream(ObjectReadStream stream)
        {
            // The base class state is read first, matching the order used in WriteToStream.
            base.ReadFromStream(stream);
            if (stream.ContainsValue("_Timeout")) _Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("overrideDefaultUrl")) overrideDefaultUrl = stream.GetValue<bool>("overrideDefaultUrl");
            if (stream.ContainsValue("reportWebserviceUrl")) reportWebserviceUrl = stream.GetValue<string>("reportWebserviceUrl");
            if (stream.ContainsValue("_AssetsbyOwnerResultVariableName")) _AssetsbyOwnerResultVariableName = stream.GetValue<string>("_AssetsbyOwnerResultVariableName");
            if (stream.ContainsValue("_throwExceptionWhenValuesMismatch"))
            {
                throwExceptionWhenValuesMismatch = stream.GetBoolean("_throwExceptionWhenValuesMismatch");
            }
            if (stream.ContainsValue("__ownerId"))
            {
                _ownerId = stream.GetValue<VariableOrValueDataType>("__ownerId");
            }
            if (stream.ContainsValue("_DisableWebProxyDetection"))
            {
                _DisableWebProxyDetection = stream.GetValue<VariableOrValueDataType>("_DisableWebProxyDetection");
            }
        }

        void IStorable.WriteToStream(ObjectWriteStream stream)
        {
            // Base state is written first; ReadFromStream reads it back in the same order.
            base.WriteToStream(stream);
            stream.AddValue("_Timeout", _Timeout);
            stream.AddValue("reportWebserviceUrl", reportWebserviceUrl);
            stream.AddValue("overrideDefaultUrl", overrideDefaultUrl);
            stream.AddValue("_AssetsbyOwnerResultVariableName", _AssetsbyOwnerResultVariableName);
            stream.AddValue("_throwExceptionWhenValuesMismatch", throwExceptionWhenValuesMismatch);
            stream.AddValue("__ownerId", _ownerId);
            stream.AddValue("_DisableWebProxyDetection", _DisableWebProxyDetection);
        }
        #endregion

        #region ISinglePathDataAdded Members

        public DataDefinition[] GetAddedData()
        {
            // Run stores an AssetsbyOwnerResult array under this name, which keeps the declared
            // output in step with what is written.
            var newDef = new[] { new DataDefinition(AssetsbyOwnerResultVariableName, typeof(AssetsbyOwnerResult), true) };
            return newDef;
        }
        #endregion
    }
}
