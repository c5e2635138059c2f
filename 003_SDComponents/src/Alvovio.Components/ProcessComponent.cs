/*
 * Workflow component that closes a service desk incident. At run time it resolves the incident
 * from the process data through the configured variable or value, passes it to
 * BaseServiceDeskIncident.CloseIncident and leaves by the Done path. Design-time validation checks
 * the incident input against its usage setting. WriteToStream and ReadFromStream store the two
 * settings by key name, so those names must stay matched.
 */
using System;
using System.Collections.Generic;

using System.Drawing.Design;

using System.ComponentModel;

using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities.PropertySheets;

using LogicBase.Framework;
using LogicBase.Core.Data.DataTypes;
using SD.DataTypesCore.Data.Incident;
using SD.Components.ServiceDeskDataServices;

namespace SD.Components.SLAComponents
{
	[ComponentCategoryAttribute("ServiceDesk.Data.Incidents")]
    [PropertyPageJoinAttribute("Params Usage", new string[] { "input params", "output params" })]
    [Serializable]
    [LogicBase.Core.Licensing.New.Attributes.ServiceContext("ServiceDesk")]
    public class CloseIncident : AbstractMultiPathProcessComponent, IStorable, IMultiPathDataAdded, IMultiPathComponent, IOrchestrationComponent, IValidWithNofication, IValid
	{
		public const string DonePath = "Done";
        public const string NoResultPath = "NoResult";

        [PropertyEditorAttribute(typeof(RadioButtonGroup)), Category("input params"), DisplayName("incident")]
		public WebParamUsageType Usage_Input_incident
		{
			get { return _usage_Input_incident; }
			// Each setter calls IsValid(true) so that validation runs again as soon as the
			// designer changes a setting.
			set { _usage_Input_incident = value; IsValid(true); }
		}

		[HideIfValueIs("Usage_Input_incident", WebParamUsageType.Ignored), VariableType(typeof(SD.DataTypesCore.Data.Incident.BaseServiceDeskIncident)), Category("input")]
		public VariableOrValueDataType incident
		{
			get { return _incident; }
			set { _incident = value; IsValid(true); }
		}

		protected override LogicBase.Framework.InvalidReason[] RunValidation()
		{
			InvalidReasonsList b = new InvalidReasonsList();
			// An unfilled incident is a Verge-level warning under Simple usage and a Break-level
			// error under Mandatory. Under Ignored usage no reason is added, so the returned list
			// is empty.
			if (incident.IsFilledIn() == false)
				if (Usage_Input_incident == WebParamUsageType.Simple)
					b.Add(new InvalidReason(this, "incident is empty", BreakLevel.Verge, new string[] { "incident" }));
				else if (Usage_Input_incident == WebParamUsageType.Mandatory)
					b.Add(new InvalidReason(this, "incident must be filled in", BreakLevel.Break, new string[] { "incident" }));

			return b.GetInvalidReasons();
		}

		WebParamUsageType _usage_Input_incident = WebParamUsageType.Simple;
		VariableOrValueDataType _incident = new VariableOrValueDataType(typeof(SD.DataTypesCore.Data.Incident.BaseServiceDeskIncident));

		public override void WriteToStream(ObjectWriteStream stream)
		{
			base.WriteToStream(stream);
			stream.AddValue("_incident", this._incident);
			stream.AddValue("_usage_Input_incident", this._usage_Input_incident);
		}

		public override void ReadFromStream(ObjectReadStream stream)
		{
			base.ReadFromStream(stream);
			this._incident = (VariableOrValueDataType)stream.GetValue("_incident", typeof(VariableOrValueDataType));
			// Saved data without the usage key leaves the field at its Simple default, while
			// _incident is read without checking for its key.
			if ( stream.ContainsValue("_usage_Input_incident") )
				_usage_Input_incident = (WebParamUsageType)stream.GetValue("_usage_Input_incident", typeof(WebParamUsageType));
		}

		public override string[] GetConnectionPaths()
		{
			// Only the Done path is offered for connection, matching the single path that Run
			// returns.
			string[] paths = new string[1];
            paths[0] = CloseIncident.DonePath;
			return paths;
		}

        public override string Run(IData data)
        {
            try
            {
                // The cast expects the resolved value to be a BaseServiceDeskIncident; a value of
                // another type throws InvalidCastException, which the catch below logs and
                // rethrows.
                BaseServiceDeskIncident _incident = (BaseServiceDeskIncident)this.incident.GetValue(data);

				BaseServiceDeskIncident.CloseIncident(_incident);

				return DonePath;
			}
			catch(Exception ex)
			{
				// Only the message is logged, at debug level, and then throw; rethrows the
				// original exception with its stack unchanged.
				this.LogDebug(data, ex.Message);
				throw;
			}
        }

        public DataDefinition[] GetAddedData(string path)
        {
            // No process data is added on any path, so the result is always an empty array.
            List<DataDefinition> output = new List<DataDefinition>();
            return output.ToArray();
        }
	}
}
