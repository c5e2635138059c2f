/*
 * Reports a closed incident to a remote web method by sending three string parameters (incident
 * ID, close code and external reference), then routes the flow to "Success" or "Error". Run
 * resolves each configured value against the process data. It uses fixed method and parameter
 * names unless an override flag is set, and then hands everything to ExecuteWebMethod, which
 * builds a dynamic proxy for that one method and invokes it. On any exception the message and
 * stack trace are written into the process data under the variable name held in ErrorMessage, and
 * GetAddedData declares that variable for the Error path only. WriteToStream and ReadFromStream
 * persist every setting under matching keys.
 */
using System;
using System.Text;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.Utilities.PropertySheets;
using System.ComponentModel;
using LogicBase.Framework;

namespace SD.Components.ServiceCalls.API
{
	[ServiceContext("ServiceDesk")]
    [ComponentCategory("Servicedesk.Advanced.API")]
	[AlvovioPublisher]
	[PropertyPageOrder(new string[] { "SErvice Definition", "Parameter Names", "Parameter Values", "Error Handling" })]
	public class IncidentClosedCallbackComponent : AbstractMultiPathProcessComponent, IMultiPathDataAdded
	{
		#region PathRelated
		// Run returns these path names, and GetConnectionPaths lists them in the order Success,
		// then Error; GetAddedData compares its argument against the Error name.
		private const string PATH_CALLBACK_FAILED = "Error";
		private const string PATH_CALLBACK_SUCCESS = "Success";
		#endregion

        // These value holders are resolved per run with GetValue(data) and cast to string, so they
        // must yield strings.
        private VariableOrValueDataType closeCodeParameterValue;
		private VariableOrValueDataType externalRefIDParameterValue;
		private VariableOrValueDataType incidentIDParameterValue;
		private bool overrideMethodName;
		private bool overrideParameterNames;
        private VariableOrValueDataType urlOfCallbackService;
		// These defaults match the literals Run falls back on, so the name fields only change
		// behaviour when OverrideParameterNames or OverrideMethodName is true.
		private VariableOrValueDataType closeCodeParameterName = new VariableOrValueDataType(typeof(string), "close");
		// Holds the name of the process variable that receives the failure text, not the text
		// itself.
		private string errorMessage = "CallbackErrorMessage";
		private VariableOrValueDataType externalRefIDParameterName = new VariableOrValueDataType(typeof(string), "refid");
		private VariableOrValueDataType incidentIDParameterName = new VariableOrValueDataType(typeof(string), "incid");
		private VariableOrValueDataType methodNameToCallback = new VariableOrValueDataType(typeof(string), "IncidentClosed");

		[Category("Service Definition")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType UrlOfCallbackService
		{
			get { return urlOfCallbackService; }
			set { urlOfCallbackService = value; }
		}

		[Category("Service Definition")]
		public bool OverrideMethodName
		{
			get { return overrideMethodName; }
			set { overrideMethodName = value; }
		}

		[Category("Service Definition")]
		[VariableType(typeof(string))]
		[BoolConditionalHide("OverrideMethodName", BoolConditionalHideType.Hide)]
		public VariableOrValueDataType MethodNameToCallback
		{
			get { return methodNameToCallback; }
			set { methodNameToCallback = value; }
		}

		[Category("Parameter Names")]
		public bool OverrideParameterNames
		{
			get { return overrideParameterNames; }
			set { overrideParameterNames = value; }
		}

		[Category("Parameter Names")]
		[VariableType(typeof(string))]
		[BoolConditionalHide("OverrideParameterNames", BoolConditionalHideType.Hide)]
		public VariableOrValueDataType IncidentIDParameterName
		{
			get { return incidentIDParameterName; }
			set { incidentIDParameterName = value; }
		}

		[Category("Parameter Names")]
		[VariableType(typeof(string))]
		[BoolConditionalHide("OverrideParameterNames", BoolConditionalHideType.Hide)]
		public VariableOrValueDataType CloseCodeParameterName
		{
			get { return closeCodeParameterName; }
			set { closeCodeParameterName = value; }
		}

		[Category("Parameter Names")]
		[VariableType(typeof(string))]
		[BoolConditionalHide("OverrideParameterNames", BoolConditionalHideType.Hide)]
		public VariableOrValueDataType ExternalRefIdParameterName
		{
			get { return externalRefIDParameterName; }
			set { externalRefIDParameterName = value; }
		}

		[Category("Parameter Values")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType IncidentIDParameterValue
		{
			get { return incidentIDParameterValue; }
			set { incidentIDParameterValue = value; }
		}
		[Category("Parameter Values")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType CloseCodeParameterValue
		{
			get { return closeCodeParameterValue; }
			set { closeCodeParameterValue = value; }
		}

		[Category("Parameter Values")]
		[VariableType(typeof(string))]
		public VariableOrValueDataType ExternalRefIdParameterValue
		{
			get { return externalRefIDParameterValue; }
			set { externalRefIDParameterValue = value; }
		}

		[Category("Error Handling")]
		[VariableType(typeof(string), false, true)]
		public string ErrorMessage
		{
			get { return errorMessage; }
			set { errorMessage = value; }
		}


		public override string[] GetConnectionPaths()
		{
			return new string[] { PATH_CALLBACK_SUCCESS, PATH_CALLBACK_FAILED };
		}

		/// <summary>
		/// Gets the data added by this component for the specified connection path.
		/// </summary>
		/// <param name="path">A <see cref="T:System.String"></see> from <see cref="M:LogicBase.Core.IMultiPathComponent.GetConnectionPaths"></see>, specifying the
		/// connection path for which the data will be added.</param>
		/// <returns>An <see cref="T:LogicBase.Core.Data.DataDefinition"></see> array containing the data that will be added by this
		/// component, or an empty array if no data will be added.</returns>
		public DataDefinition[] GetAddedData(string path)
		{
			// Only the Error path adds data: with the default name this gives one string
			// definition called "CallbackErrorMessage", and Success adds nothing.
			if (PATH_CALLBACK_FAILED.Equals(path))
			{
				return new DataDefinition[] { new DataDefinition(this.errorMessage, typeof(string)) };
			}
			else return new DataDefinition[0];
		}

		public override string Run(LogicBase.Core.Data.IData data)
		{
			// Every value is resolved before the try block, so a failed lookup or cast here throws
			// out of Run instead of taking the Error path.
			string urlOfService = (string)this.urlOfCallbackService.GetValue(data);

			string methodNameOfService = "IncidentClosed";
			
			if (this.overrideMethodName)
			{
				methodNameOfService = (string)this.methodNameToCallback.GetValue(data);
			}

		
			string incidentIDPName = "incid";
			string closeCodePName = "close";
			string referenceIDPName = "refid";

			// With the flag false, the names are always incid/close/refid, even if the name
			// properties were edited; with it true, all three configured names are used together.
			if (this.overrideParameterNames)
			{
				incidentIDPName = (string)this.incidentIDParameterName.GetValue(data);
				closeCodePName = (string)this.closeCodeParameterName.GetValue(data);
				referenceIDPName = (string)this.externalRefIDParameterName.GetValue(data);
			}

			// Parameter values have no override switch and are always taken from the configured
			// value fields.
			string incidentIDPValue = (string)this.incidentIDParameterValue.GetValue(data);
			string closeCodePValue = (string)this.closeCodeParameterValue.GetValue(data);
			string referenceIDPValue = (string)this.externalRefIDParameterValue.GetValue(data);

			try
			{
				ExecuteWebMethod(urlOfService, methodNameOfService, incidentIDPName, incidentIDPValue, closeCodePName, closeCodePValue, referenceIDPName, referenceIDPValue);
				return PATH_CALLBACK_SUCCESS;
			}
			catch (Exception ex)
			{
				base.LogError(data, ex);

				// The message and stack trace are concatenated with no separator and stored under
				// the variable name from ErrorMessage.
				data[errorMessage] = ex.Message + ex.StackTrace;

				return PATH_CALLBACK_FAILED;
			}
		}

		private void ExecuteWebMethod(string url, string methodName, string incidentIDPName, string incidentIDPValue, string closeCodePName, string closeCodePValue, string referenceIDPName, string referenceIDPValue)
		{
			// A new proxy and method description are built on every run, with nothing cached
			// between calls.
			DynamicProxy proxy = new DynamicProxy(url);

			DynamicWebMethod method = new DynamicWebMethod(methodName);
			// The order of AddParameter calls defines the positional order that InvokeMethod's
			// value array must follow.
			method.AddParameter(incidentIDPName, typeof(string));
			method.AddParameter(closeCodePName, typeof(string));
			method.AddParameter(referenceIDPName, typeof(string));

			proxy.AddMethod(method);

			// Values are passed by position, so this array must stay aligned with the AddParameter
			// calls above: incident, close code, reference.
			proxy.InvokeMethod(methodName, new object[] { incidentIDPValue, closeCodePValue, referenceIDPValue });
		}

		#region Serialization

		public override void WriteToStream(ObjectWriteStream info)
		{
            // The base state is written first, and ReadFromStream reads it back first in the same
            // order.
            base.WriteToStream(info);
			info.AddValue("_urlOfCallbackService", this.urlOfCallbackService);
			info.AddValue("_overrideMethodName", this.overrideMethodName);
			info.AddValue("_methodNameToCallback", this.methodNameToCallback);
			info.AddValue("_overrideParameterNames", this.overrideParameterNames);
			info.AddValue("_incidentIDParameterName", this.incidentIDParameterName);
			info.AddValue("_closeCodeParameterName", this.closeCodeParameterName);
			info.AddValue("_externalRefIDParameterName", this.externalRefIDParameterName);
			info.AddValue("_incidentIDParameterValue", this.incidentIDParameterValue);
			info.AddValue("_closeCodeParameterValue", this.closeCodeParameterValue);
			info.AddValue("_externalRefIDParameterValue", this.externalRefIDParameterValue);

			info.AddValue("_errorMessage", errorMessage);


		}

		public override void ReadFromStream(ObjectReadStream info)
		{
			// Each key is read unconditionally, so the stream is expected to contain every key
			// that WriteToStream adds.
			base.ReadFromStream(info);
			this.urlOfCallbackService = info.GetValue<VariableOrValueDataType>("_urlOfCallbackService");
			this.overrideMethodName = info.GetBoolean("_overrideMethodName");
			this.methodNameToCallback = info.GetValue<VariableOrValueDataType>("_methodNameToCallback");
			this.overrideParameterNames = info.GetBoolean("_overrideParameterNames");
			this.incidentIDParameterName = info.GetValue<VariableOrValueDataType>("_incidentIDParameterName");
			this.closeCodeParameterName = info.GetValue<VariableOrValueDataType>("_closeCodeParameterName");
			this.externalRefIDParameterName = info.GetValue<VariableOrValueDataType>("_externalRefIDParameterName");
			this.incidentIDParameterValue = info.GetValue<VariableOrValueDataType>("_incidentIDParameterValue");
			this.closeCodeParameterValue = info.GetValue<VariableOrValueDataType>("_closeCodeParameterValue");
			this.externalRefIDParameterValue = info.GetValue<VariableOrValueDataType>("_externalRefIDParameterValue");

			this.errorMessage = info.GetString("_errorMessage");

		}

		#endregion
	}
}
