/*
 * Reads an SLA and a level name and asks the SLA for its compliance at that level. It then leaves
 * by the outgoing path whose name matches that SLACompliance value, so the process branches on
 * compliance instead of storing a variable. GetConnectionPaths exposes one path per SLACompliance
 * member name, which is what makes the names returned by Run connectable. Each input is given as a
 * constant, a property value or a mapped value, and that choice drives validation and whether the
 * input shows in the property sheet. ReadFromStream restores the usage choices only when the
 * stream holds them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using LogicBase.Core;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase;
using LogicBase.Framework;
using SD.DataTypesCore.Data.Incident;

namespace SD.Components.SLAComponents
{
    /// <summary>
    /// Given a SLA and level name returns the SLACompliance rule for the level
    /// </summary>
    [Serializable]
    [PropertyPageJoin("Params Usage", "input params", "output params")]
    [ComponentCategory("ServiceDesk.Data.SLA.Advanced")]
    public class GetComplianceRuleBySLAAndLevelName
        : LogicBase.Core.AbstractMultiPathProcessComponent,
        LogicBase.Core.IMultiPathDataAdded, LogicBase.Core.IMultiPathComponent,
        LogicBase.Core.IOrchestrationComponent, LogicBase.Framework.IStorable
    {
        #region Input properties

        /// <summary>
        /// Defaults to isConstantValue, which ReadFromStream keeps when the usage key is missing
        /// from the stream.
        /// </summary>
        private WebParamUsageType _usage_Input_serviceLevelAgreement = WebParamUsageType.isConstantValue;

        [Category("input params"),
            DisplayName("serviceLevelAgreement")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_serviceLevelAgreement
        {
            get { return _usage_Input_serviceLevelAgreement; }
            set { _usage_Input_serviceLevelAgreement = value; this.IsValid(true); }
        }

        private WebParamUsageType _usage_Input_levelName = WebParamUsageType.isConstantValue;

        [Category("input params"),
            DisplayName("levelName")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_levelName
        {
            get { return _usage_Input_levelName; }
            set { _usage_Input_levelName = value; this.IsValid(true); }
        }
        
        /// <summary>
        /// Either a fixed SLA or a variable reference, resolved in Run with GetValue; the property
        /// sheet hides it when the usage is isMappedValue.
        /// </summary>
        private VariableOrValueDataType _serviceLevelAgreement = new VariableOrValueDataType(typeof(SD.DataTypesCore.Data.Incident.SLA));

        [Category("input"), VariableType(typeof(SD.DataTypesCore.Data.Incident.SLA))]
        [HideIfValueIs("Usage_Input_serviceLevelAgreement", WebParamUsageType.isMappedValue)]
        public VariableOrValueDataType serviceLevelAgreement
        {
            get { return _serviceLevelAgreement; }
            set { _serviceLevelAgreement = value; this.IsValid(true); }
        }

        private VariableOrValueDataType _levelName = new VariableOrValueDataType(typeof(string));

        [Category("input"), VariableType(typeof(string))]
        [HideIfValueIs("Usage_Input_levelName", WebParamUsageType.isMappedValue)]
        public VariableOrValueDataType levelName
        {
            get { return _levelName; }
            set { _levelName = value; this.IsValid(true); }
        }

        #endregion

        /// <summary>
        /// A missing constant input blocks execution, a missing property-value input blocks
        /// running, and mapped inputs are not checked.
        /// </summary>
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList reasons = new InvalidReasonsList();

            #region Input
            
            if (!serviceLevelAgreement.IsFilledIn())
            {
                if (Usage_Input_serviceLevelAgreement == WebParamUsageType.isConstantValue)
                    reasons.Add(new InvalidReason(this, "serviceLevelAgreement is empty", BreakLevel.CannotExecuteComponent, "serviceLevelAgreement"));
                else if (Usage_Input_serviceLevelAgreement == WebParamUsageType.isPropertyValue)
                    reasons.Add(new InvalidReason(this, "serviceLevelAgreement must be filled in", BreakLevel.CannotRunStatus, "serviceLevelAgreement"));
            }

            if (!levelName.IsFilledIn())
            {
                if (Usage_Input_levelName == WebParamUsageType.isConstantValue)
                    reasons.Add(new InvalidReason(this, "levelName is empty", BreakLevel.CannotExecuteComponent, "levelName"));
                else if (Usage_Input_levelName == WebParamUsageType.isPropertyValue)
                    reasons.Add(new InvalidReason(this, "levelName must be filled in", BreakLevel.CannotRunStatus, "levelName"));
            }
                        
            #endregion
                        
            return reasons.GetInvalidReasons();
        }

        /// <summary>
        /// No result name is stored because the outcome is carried by the returned path; the keys
        /// written here must match those ReadFromStream reads.
        /// </summary>
        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_serviceLevelAgreement", _serviceLevelAgreement);
            stream.AddValue("_levelName", _levelName);
            
            stream.AddValue("_usage_Input_serviceLevelAgreement", _usage_Input_serviceLevelAgreement);
            stream.AddValue("_usage_Input_levelName", _usage_Input_levelName);
        }

        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            _serviceLevelAgreement = (VariableOrValueDataType)stream.GetValue("_serviceLevelAgreement", typeof(VariableOrValueDataType));
            _levelName = (VariableOrValueDataType)stream.GetValue("_levelName", typeof(VariableOrValueDataType));

            // An absent usage key leaves the default in place.
            if (stream.ContainsValue("_usage_Input_serviceLevelAgreement")) _usage_Input_serviceLevelAgreement = (WebParamUsageType)stream.GetValue("_usage_Input_serviceLevelAgreement", typeof(WebParamUsageType));
            if (stream.ContainsValue("_usage_Input_levelName")) _usage_Input_levelName = (WebParamUsageType)stream.GetValue("_usage_Input_levelName", typeof(WebParamUsageType));
        }

        /// <summary>
        /// Offers one path per SLACompliance member, named exactly as Enum.GetNames returns them,
        /// so adding a member to the enum adds a path here.
        /// </summary>
        public override string[] GetConnectionPaths()
        {
            return Enum.GetNames(typeof(SLACompliance));
        }

        /// <summary>
        /// If the SLA resolves to null, the compliance call below throws and no path is returned.
        /// </summary>
        public override string Run(LogicBase.Core.Data.IData data)
        {
            try
            {
                SLA sla = (SLA)this.serviceLevelAgreement.GetValue(data);
                string levelname = (string)this.levelName.GetValue(data);
                
                // Converts the compliance value to its enum member name, which has to equal one of
                // the names from GetConnectionPaths for the flow to continue on a connected path.
                string resultGuid = Enum.GetName(typeof(SLACompliance), sla.GetComplianceForLevel(levelname));
                
                return resultGuid; 
            }
            catch (Exception e)
            {
                // Logs the message and rethrows the original exception unchanged.
                LogDebug(data, e.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns an empty array for every path because this component adds no process data.
        /// </summary>
        public LogicBase.Core.Data.DataDefinition[] GetAddedData(string path)
        {
            List<LogicBase.Core.Data.DataDefinition> list = new List<LogicBase.Core.Data.DataDefinition>();

            return list.ToArray();
        }
    }
}
