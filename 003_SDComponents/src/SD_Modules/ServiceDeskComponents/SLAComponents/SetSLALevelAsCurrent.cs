/*
 * Makes a named SLA level current on the SLA of a service desk incident, without satisfying the
 * previous level. Unlike the BaseSLAComponent classes, it takes the incident rather than the name
 * of an SLA entry. Run resolves the incident and the level name from their inputs, reads the
 * incident's SLA property and calls SetLevelAsCurrent on it with false; it writes nothing back
 * into the process data. Two usage settings govern the visibility and validation of the two
 * inputs, in the same way as in the time-span component. The only path returned is Done, and
 * exceptions are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Alvovio.Workflow.Core;
using LogicBase.Core;
using LogicBase.Framework;
using LogicBase.Core.Data;
using SD.DataTypesCore.Data.Incident;
using LogicBase.Core.Data.DataTypes;

namespace SD.Components.SLAComponents
{
    /// <summary>
    /// Summary description for SetSLALevelAsCurrent
    /// </summary>
    [Serializable]
    [LogicBase.Core.Licensing.New.Attributes.ServiceContext("ServiceDesk")]
    [ComponentCategory("ServiceDesk.Data.SLA"), LogicBase.Core.PropertySheets.PropertyPageJoin(@"Params Usage", "input params", "output params")]
    public class SetSLALevelAsCurrent : LogicBase.Core.AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        public const string DonePath = "Done";
        public const string NoResultPath = "NoResult";

        /// <summary>
        /// Defaults to displayed_Is_Out, so an empty incident input gives a ValidProperty reason
        /// rather than a ValidComponent one.
        /// </summary>
        private WebParamUsageType _usage_Input_incident = WebParamUsageType.displayed_Is_Out;
        [LogicBase.Core.PropertySheets.PropertyEditor(typeof(LogicBase.Core.Utilities.PropertySheets.RadioButtonGroup)), DisplayName("incident"), Category("input params")]
        public WebParamUsageType Usage_Input_incident
        {
            get { return this._usage_Input_incident; }
            set
            {
                this._usage_Input_incident = value;
                IsValid(true);
            }
        }

        private WebParamUsageType _usage_Input_levelName = WebParamUsageType.displayed_Is_Out;
        [LogicBase.Core.PropertySheets.PropertyEditor(typeof(LogicBase.Core.Utilities.PropertySheets.RadioButtonGroup)), DisplayName("levelName"), Category("input params")]
        public WebParamUsageType Usage_Input_levelName
        {
            get { return this._usage_Input_levelName; }
            set
            {
                this._usage_Input_levelName = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Typed as BaseServiceDeskIncident, so Run can cast the resolved value straight to that
        /// type.
        /// </summary>
        private VariableOrValueDataType _incident = new VariableOrValueDataType(typeof(BaseServiceDeskIncident));
        [Category("input"), LogicBase.Core.Utilities.PropertySheets.HideIfValueIs("Usage_Input_incident", WebParamUsageType.hidden), VariableType(typeof(BaseServiceDeskIncident))]
        public VariableOrValueDataType incident
        {
            get { return this._incident; }
            set
            {
                this._incident = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Resolved to a string only at run time; SetLevelAsCurrent looks up the level that it
        /// names.
        /// </summary>
        private VariableOrValueDataType _levelName = new VariableOrValueDataType(typeof(string));
        [Category("input"), LogicBase.Core.Utilities.PropertySheets.HideIfValueIs("Usage_Input_levelName", WebParamUsageType.hidden), VariableType(typeof(string))]
        public VariableOrValueDataType levelName
        {
            get { return this._levelName; }
            set
            {
                this._levelName = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Does not call base.RunValidation(); only the two inputs are checked. For each unfilled
        /// input, displayed_Is_Out adds a ValidProperty reason, required_Is_In adds a
        /// ValidComponent reason, and hidden or any other usage adds nothing. For example, with
        /// both inputs blank and levelName set to required_Is_In, the result holds a ValidProperty
        /// reason for incident and a ValidComponent reason for levelName.
        /// </summary>
        override protected LogicBase.Framework.InvalidReason[] RunValidation()
        {
            LogicBase.Framework.InvalidReasonsList result = new LogicBase.Framework.InvalidReasonsList();
            if (!incident.IsFilledIn())
            {
                if (Usage_Input_incident == WebParamUsageType.displayed_Is_Out) result.Add(new LogicBase.Framework.InvalidReason(this, "incident is empty", LogicBase.Framework.BreakLevel.ValidProperty, "incident")); // handle displayed_Is_Out
                else if (Usage_Input_incident == WebParamUsageType.required_Is_In) result.Add(new LogicBase.Framework.InvalidReason(this, "incident must be filled in", LogicBase.Framework.BreakLevel.ValidComponent, "incident")); // handle required_Is_In
            }
            if (!levelName.IsFilledIn())
            {
                if (Usage_Input_levelName == WebParamUsageType.displayed_Is_Out) result.Add(new LogicBase.Framework.InvalidReason(this, "levelName is empty", LogicBase.Framework.BreakLevel.ValidProperty, "levelName")); // handle displayed_Is_Out
                else if (Usage_Input_levelName == WebParamUsageType.required_Is_In) result.Add(new LogicBase.Framework.InvalidReason(this, "levelName must be filled in", LogicBase.Framework.BreakLevel.ValidComponent, "levelName")); // handle required_Is_In
            }
            return result.GetInvalidReasons();

        }

        #region IStorable Members

        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {

            base.WriteToStream(stream);
            // Each key is the field name with a leading underscore; ReadFromStream must use the
            // same four keys for saved components to load.
            stream.AddValue("_incident", incident);
            stream.AddValue("_levelName", levelName);
            stream.AddValue("_usage_Input_incident", _usage_Input_incident);
            stream.AddValue("_usage_Input_levelName", _usage_Input_levelName);
        }

        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {

            base.ReadFromStream(stream);
            // Both inputs are read without a ContainsValue check. The usage values are read only
            // when present, and otherwise they stay displayed_Is_Out.
            _incident = (LogicBase.Core.Data.DataTypes.VariableOrValueDataType)stream.GetValue("_incident", typeof(LogicBase.Core.Data.DataTypes.VariableOrValueDataType));
            _levelName = (LogicBase.Core.Data.DataTypes.VariableOrValueDataType)stream.GetValue("_levelName", typeof(LogicBase.Core.Data.DataTypes.VariableOrValueDataType));
            if (stream.ContainsValue("_usage_Input_incident")) _usage_Input_incident = (WebParamUsageType)stream.GetValue("_usage_Input_incident", typeof(WebParamUsageType));
            if (stream.ContainsValue("_usage_Input_levelName")) _usage_Input_levelName = (WebParamUsageType)stream.GetValue("_usage_Input_levelName", typeof(WebParamUsageType));
        }

        #endregion

        public override string[] GetConnectionPaths()
        {
            return new string[] { DonePath };
        }

        public override string Run(IData data)
        {
            try
            {

                // Any failure here or in the steps below, such as a resolved value of the wrong
                // type, is logged by the catch and rethrown.
                BaseServiceDeskIncident bsdi = (BaseServiceDeskIncident)this.incident.GetValue(data);

                // The SLA is changed in place on the incident's own SLA object, with
                // satisfyPrevious set to false, so this call does not satisfy the previous level.
                // The incident is not stored back into the data.
                String newLevelName = (String)this.levelName.GetValue(data);
                ((AbstractSLADataWithSLALevels)bsdi.SLA).SetLevelAsCurrent(newLevelName, false);
                return DonePath;
            }
            catch (Exception ex)
            {
                LogDebug(data, ex.Message);
                throw;
            }
        }

        #region IMultiPathDataAdded Members

        /// <summary>
        /// Returns an empty array for every path, so this component adds no data definitions.
        /// </summary>
        public DataDefinition[] GetAddedData(string path)
        {
            List<DataDefinition> result = new List<DataDefinition>();
            return result.ToArray();
        }

        #endregion
    }
}
