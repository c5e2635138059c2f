using System;
using System.Reflection;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.Xml;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data;
using LogicBase.Core;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Framework;
using System.Text.RegularExpressions;
using System.IO;
using System.Web.Services.Protocols;
using System.Data;
using Alvovio.Workflow.Core;
using SD.Components.NotificationServer7Reports;
using Alvovio.Workflow.Core.ReportMgmtWS7;

namespace  SD.Components.NotificationServer7Reports
{


	/// <summary>
	/// Runs one fixed report through the report management web service and stores its rows as an
	/// AssetsByLocationResult array in the variable named by AssetsByLocationResultVariableName.
	/// </summary>
	[ServiceContext("ServiceDesk")]
	[ComponentCategory("Alvovio.Service Desk.Notification Server Reports")]
	[PropertyPageOrder("Configuration",
	                   "Advanced",
	                   "Params Usage",
	                   "Notification Server",
	                   "Settings")]
	[PropertyPageJoin("Configuration", new string[4] {
		"relative url",
		"headers",
		"inputs",
		"outputs"}
	
	)]
	[PropertyPageJoin("Params Usage", new string[2] {
		"input params",
		"output params"}
	
	)]
	[PropertyPageJoin("Advanced", new string[1] {
		"Others"}
	
	)]
	[ComponentImage("BrarezaComponent.png", typeof(Alvovio.Workflow.Core.BaseBrarezaSinglePathWSComponent))]
	public class AssetsByLocation : Alvovio.Workflow.Core.BaseBrarezaSinglePathWSComponent, IStorable, ISinglePathDataAdded
	{
		// Every run targets this report; its column names must line up with AssetsByLocationResult
		// properties after name cleaning.
		private const string reportGuid = "8e05b836-d1e6-4c6e-83c1-1c3fc8067fe0";
		private bool overrideDefaultUrl = false;
		[Category("Error Handling")]
		private bool throwExceptionWhenValuesMismatch = false;
		// Removes every character that cannot appear in a property name; for example, "Serial
		// Number" becomes "SerialNumber".
		private Regex regex = new Regex("[^a-zA-Z0-9_]");
		// Used only when OverrideDefaultUrl is true; otherwise the proxy keeps the URL it came
		// with.
		private string reportWebserviceUrl = "http://203.0.113.71/brareza/asdk.ns/ReportManagementService.asmx";

		private VariableOrValueDataType _LocationId = new VariableOrValueDataType(typeof(string), "fc3e4f52-58ed-40cc-b43a-0b8f84677aee");
		private string _AssetsByLocationResultVariableName = "AssetsByLocationResult";
		// Handed unchanged to the proxy's Timeout on every run.
		private VariableOrValueDataType _Timeout = new VariableOrValueDataType(typeof(Int32), 10000);

		public AssetsByLocation()
		{

		}

		[DefaultValue(false)]
		[Category("relative url")]
		[PropertyIndex(0)]
		public bool OverrideDefaultUrl {
			get { return this.overrideDefaultUrl; }
			set { this.overrideDefaultUrl = value; }
		}

		[HideIfValueIs("OverrideDefaultUrl", false)]
		[Category("relative url")]
		public string ReportWebserviceUrl {
			get { return this.reportWebserviceUrl; }
			set { this.reportWebserviceUrl = value; }
		}
		public bool ThrowExceptionOnBadValues {
			get { return this.throwExceptionWhenValuesMismatch; }
			set { this.throwExceptionWhenValuesMismatch = value; }
		}


		[VariableType(typeof(string))]
		[Category("inputs")]
		public VariableOrValueDataType LocationId {
			get { return this._LocationId; }
			set { this._LocationId = value; }
		}

		[VariableType(typeof(AssetsByLocationResult), true, New = true)]
		[Category("outputs")]
		[Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string AssetsByLocationResultVariableName {
			get { return this._AssetsByLocationResultVariableName; }
			set {
				this._AssetsByLocationResultVariableName = value;
				// Revalidates straight away so an empty output name is reported as soon as it is
				// set.
				this.IsValid(true);
			}
		}

		[Category("Others")]
		[VariableOrValueNotEmptyRule()]
		[VariableType(typeof(Int32), false, false)]
		public VariableOrValueDataType Timeout {
			get { return this._Timeout; }
			set {
				this._Timeout = value;
				this.IsValid(true);
			}
		}

		public override void Run(IData data)
		{
			// Fails before any service call, so an empty name never reaches the final assignment
			// to data.
			if (string.IsNullOrEmpty(AssetsByLocationResultVariableName))
				throw (new ArgumentException("AssetsByLocationResultVariableName cannot be empty"));

			//Get NS name and port information
			string nsName = this.NotificationServerName.GetValue(data) as string;
			if (this.IsDebugEnabled)
			{
				this.LogDebug(data, "nsName = " + nsName);
			}

			bool useHttps = (bool)this.UseHTTPS.GetValue(data);

			if (this.IsDebugEnabled)
			{
				this.LogDebug(data, "overrideDefaultUrl = " + overrideDefaultUrl);
			}

			if (this.IsDebugEnabled)
			{
				this.LogDebug(data, "Url = " + reportWebserviceUrl);
			}

			//Get report management service
			ReportManagementService reportWS = (ReportManagementService)base.GetWebService(Alvovio.Workflow.Core.Constants.ReportMgmtWS7, data);

			//Change the URL?
			if (overrideDefaultUrl)
			{
				// Set after the proxy is obtained, so it replaces the URL the proxy was created
				// with.
				reportWS.Url = reportWebserviceUrl;
			}

			//Custom timeout
			int timeout = (int)this.Timeout.GetValue(data);
			if (this.IsDebugEnabled)
			{
				this.LogDebug(data, "Timeout = " + timeout.ToString());
			}
			// The cast above throws if the Timeout value is not a boxed Int32.
			reportWS.Timeout = timeout;

			if (this.IsDebugEnabled)
			{
				// Logged after the override, so this shows the URL actually called.
				this.LogDebug(data, "Using Url = " + reportWS.Url);
			}

			//Run report
			XmlNode reportResult = null;
			//Our report requires parameters
			string reportParams = this.BuildReportParams(data);
			// Null comes back only when LocationId itself is null; the report then runs without
			// parameters.
			if (string.IsNullOrEmpty(reportParams))
			{
				reportResult = reportWS.RunReport(reportGuid);
			}
			else
			{
				// Parameters go out as "name=value" pairs joined by commas, for example
				// "LocationId=abc".
				reportResult = reportWS.RunReportWithParameters(reportGuid, reportParams);
			}

			//the single node XmlNode doesn't work right, so convert to a dataset
			DataTable tbl = this.FillDataSet(reportResult);
			//convert to our strongly typed result
			AssetsByLocationResult[] results = this.ConvertResult(tbl, data);
			//give back to user
			data[AssetsByLocationResultVariableName] = results;
		}

		/// <summary>
		/// Fills the dataset given the xml.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns></returns>
		private DataTable FillDataSet(XmlNode node)
		{
			//fIgure out the columns automatically otherwise we need to fill the dataset with dummy rows
			//just to get it to create the table
			DataSet ds = new DataSet();
			// ReadXml infers the table layout from the XML itself; if the XML yields no table,
			// Tables[0] throws.
			byte[] arr = System.Text.Encoding.UTF8.GetBytes(node.OuterXml);
			MemoryStream ms = new MemoryStream(arr);
			ds.ReadXml(ms);

			//one table to return
			return ds.Tables[0];
		}

		/// <summary>
		/// Converts the results and returns an array of AssetsByLocationResult
		/// </summary>
		/// <param name="result">result.</param>
		/// <returns></returns>
		private AssetsByLocationResult[] ConvertResult(DataTable result, IData data)
		{
			// One result per row, in row order; columns with no matching property are skipped, so
			// those properties keep their defaults.
			List<AssetsByLocationResult> list = new List<AssetsByLocationResult>();

			Type t = typeof(AssetsByLocationResult);

			if (this.IsDebugEnabled)
			{
				//at debug, dump the properties of our object, to be sure we covered all of them
				this.LogDebug(data, string.Format("Properties for type {0}:", "AssetsByLocationResult"));
				PropertyInfo p;
				foreach (PropertyInfo loopVariable in t.GetProperties()) {
					p = loopVariable;
					this.LogDebug(data, string.Format("Property is {0}", p.Name));
				}
			}

			foreach (DataRow row in result.Rows) {
				AssetsByLocationResult nextResult = new AssetsByLocationResult();

				//walk through the rows of results and convert into the typed result
				//datacolumn names are expected to match with properties catering for some extra
				//characters not allowed in property names
				foreach (DataColumn col in result.Columns) {
					//we need the property name, its a bit more complicated
					//because of additional characters not allowed in PropertyName
					//which we strip out. Our custom name is guaranteed to be different from the
					//original, because the original may contain wadding characters
					string propName = this.GetDotNetName(col.ColumnName, col);

					if (this.IsDebugEnabled)
					{
						this.LogDebug(data, string.Format("Finding property {0} for column {1}.", propName, col.ColumnName));
					}

					//find the property by name
					PropertyInfo p = t.GetProperty(propName, BindingFlags.Public | BindingFlags.Instance);

					if (p != null) {
						//there, and public, so set the value

						object value = row[col];

						// DBNull becomes string.Empty: a string property then reads "", while a
						// Guid or DateTime property rejects it, and that failure is handled as set
						// below.
						if (Convert.IsDBNull(value)) {
							//never set DBNull
							value = string.Empty;

							if (this.IsDebugEnabled)
								LogDebug(data, string.Format("Datacolumn {0} was DBNull-using string.Empty", col.ColumnName));
						}

						if (this.IsDebugEnabled)
						{
							this.LogDebug(data, string.Format("Setting property {0} from datacolumn {1} to value {2}", propName, col.ColumnName, value));
						}

						// With the flag off, a failed assignment is only logged; the row is still
						// added with that property left at its default. With it on, the exception
						// ends the run.
						if (!this.throwExceptionWhenValuesMismatch) {
							try {
								//update propertyinfo on the object
								p.SetValue(nextResult, value, null);
							} catch (Exception ex) {
								this.LogError(data, string.Format("Could not set value for column because of exception: {0}",
								                                  ex.Message));
							}
						} else {
							//update propertyinfo on the object
							p.SetValue(nextResult, value, null);
						}
					} else {
						if (this.IsDebugEnabled)
							LogDebug(data, string.Format("Unable to find PropertyInfo for field {0}", propName));
					}
				}
				list.Add(nextResult);
			}

			//return our nice typed items
			return list.ToArray();
		}

		/// <summary>
		/// Returns a PropertyInfo safe name of the columnname. This depends
		/// on the Datacolumn being passed in order to create a name if none found.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="col">The col.</param>
		/// <returns></returns>
		private string GetDotNetName(string name, DataColumn col)
		{
			// An empty result falls back to "Result_" plus the ordinal; for example, a column
			// named "%" at ordinal 3 becomes "Result_3", which already starts with a letter.
			string result = this.regex.Replace(name, "");
			if (string.IsNullOrEmpty(result)) {
				//use a guaranteed value (but still might not match!)
				result = "Result_" + col.Ordinal;
			}

			//make sure the string starts with a letter
			if (!char.IsLetter(result[0])) {
				// For example, "_ResourceGuid" becomes "Field_ResourceGuid" and "1st" becomes
				// "Field1st".
				result = "Field" + result;
			}

			return result;
		}

		/// <summary>
		/// Builds the report parameters based on the inputs. For this report
		/// there is LocationId
		/// </summary>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		private string BuildReportParams(IData data)
		{
			List<string> parameters = new List<string>();
			// A non-null LocationId always adds the parameter, even when its value is empty.
			if (this.LocationId != null)
				parameters.Add(string.Format("{0}={1}", "LocationId", this.LocationId.GetValue(data)));
			if (parameters.Count > 0) {
				return string.Join(",", parameters.ToArray());
			}
			return null;
		}

		#region Validation

		protected override InvalidReason[] RunValidation()
		{
			InvalidReasonsList list = new InvalidReasonsList();
			// Mirrors the check in Run so the same empty-name error shows up at design time.
			if (string.IsNullOrEmpty(AssetsByLocationResultVariableName))
				list.Add(new InvalidReason(this, "AssetsByLocationResultVariableName cannot be empty"));
			return list.GetInvalidReasons();
		}

		#endregion

		#region IStorable Members

		/// <summary>
		/// Reads from stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		void IStorable.ReadFromStream(ObjectReadStream stream)
		{
			// Each key is optional, so stored data lacking one keeps that field's initial value;
			// key names must match WriteToStream exactly, including "__LocationId" and
			// "_throwExceptionWhenValuesMismatch".
			base.ReadFromStream(stream);

			if (stream.ContainsValue("_Timeout"))
				this._Timeout = (VariableOrValueDataType)stream.GetValue("_Timeout", typeof(VariableOrValueDataType));
			if (stream.ContainsValue("overrideDefaultUrl"))
				this.overrideDefaultUrl = stream.GetValue<bool>("overrideDefaultUrl");
			if (stream.ContainsValue("reportWebserviceUrl"))
				this.reportWebserviceUrl = stream.GetValue<string>("reportWebserviceUrl");
			if (stream.ContainsValue("_AssetsByLocationResultVariableName"))
				this._AssetsByLocationResultVariableName = stream.GetValue<string>("_AssetsByLocationResultVariableName");
			if (stream.ContainsValue("_throwExceptionWhenValuesMismatch")) {
				this.throwExceptionWhenValuesMismatch = stream.GetBoolean("_throwExceptionWhenValuesMismatch");
			}
			if (stream.ContainsValue("__LocationId")) {
				this._LocationId = stream.GetValue<VariableOrValueDataType>("__LocationId");
			}

		}

		/// <summary>
		/// Writes to stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		void IStorable.WriteToStream(ObjectWriteStream stream)
		{
			// Every key written here is read back in ReadFromStream; renaming one on only one side
			// loses that setting on reload.
			base.WriteToStream(stream);
			stream.AddValue("_Timeout", this._Timeout);
			stream.AddValue("reportWebserviceUrl", this.reportWebserviceUrl);
			stream.AddValue("overrideDefaultUrl", this.overrideDefaultUrl);
			stream.AddValue("_AssetsByLocationResultVariableName", this._AssetsByLocationResultVariableName);
			stream.AddValue("_throwExceptionWhenValuesMismatch", this.throwExceptionWhenValuesMismatch);
			stream.AddValue("__LocationId", this._LocationId);

		}

		#endregion

		#region ISinglePathDataAdded Members

		public DataDefinition[] GetAddedData()
		{
			DataDefinition[] data = new DataDefinition[1];
			// Must declare the same variable name and type that Run writes, or downstream steps
			// cannot see the output.
			data[0] = new DataDefinition(this.AssetsByLocationResultVariableName, typeof(AssetsByLocationResult), true);
			return data;
		}

		#endregion
	}

}
