/*
 * Reads an SLA and routes the workflow out through the path whose name matches the SLA's
 * compliance value. GetConnectionPaths offers one path per name in the SLACompliance enum, and Run
 * turns the SLA's Compliance into one of those names with Enum.GetName. No result variable is
 * written, so only the SLA input and its usage are persisted, and GetAddedData declares nothing.
 * Setters call IsValid(true) so validity is rechecked after each change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Framework;
using SD.DataTypesCore.Data.Incident;

namespace SD.Components.SLAComponents
{
    /// <summary>
    /// Retrieves a string representation of a compliance category from an SLA
    /// </summary>
    [ComponentCategory("ServiceDesk.Data.SLA.Advanced")]		// Assigns this component to a category in the component pallete
    [PropertyPageJoin("Params Usage", new[] { "input params", "output params" })]
    [Serializable]
    public class GetComplianceRuleBySLA : AbstractMultiPathProcessComponent, IMultiPathDataAdded, IStorable
    {

        #region Properties

        #region Parameters/Results

        #region Variables

        #region Usage
        // Defaults to Runtime. In RunValidation only Runtime and Design cause an empty SLA to be
        // reported.
        private WebParamUsageType _usage_Input_serviceLevelAgreement = WebParamUsageType.Runtime;
        [DisplayName("serviceLevelAgreement")]
        [Category("input params")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_serviceLevelAgreement
        {
            get { return _usage_Input_serviceLevelAgreement; }
            set
            {
                _usage_Input_serviceLevelAgreement = value;
                IsValid(true);
            }
        }
        #endregion

        #region Input
        // SLA source, either a variable or a literal, resolved in Run.
        VariableOrValueDataType _serviceLevelAgreement = new VariableOrValueDataType(typeof(SLA));
        [Category("input")]
        [VariableType(typeof(SLA))]
        [HideIfValueIs("Usage_Input_serviceLevelAgreement", WebParamUsageType.NotUsed)]
        public VariableOrValueDataType serviceLevelAgreement
        {
            get { return _serviceLevelAgreement; }
            set
            {
                _serviceLevelAgreement = value;
                IsValid(true);
            }
        }
        #endregion


        #endregion
        #endregion

        #endregion

        #region Validation
        // An empty SLA input gives BreakLevel.Design under Runtime usage and BreakLevel.Runtime
        // under Design usage; other usages add nothing.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList reasons = new InvalidReasonsList();

            if (!serviceLevelAgreement.IsFilledIn())
            {
                if (Usage_Input_serviceLevelAgreement == WebParamUsageType.Runtime)
                {
                    reasons.Add(new InvalidReason(this, "serviceLevelAgreement is empty", BreakLevel.Design, "serviceLevelAgreement"));
                }
                else if (Usage_Input_serviceLevelAgreement == WebParamUsageType.Design)
                {
                    reasons.Add(new InvalidReason(this, "serviceLevelAgreement must be filled in", BreakLevel.Runtime, "serviceLevelAgreement"));
                }
            }
            return reasons.GetInvalidReasons();
        }

        #endregion

        #region Framework Members
        #region Persisting Data
        // Only the input and its usage are saved, because this component stores no result
        // variable.
        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_serviceLevelAgreement", _serviceLevelAgreement);
            stream.AddValue("_usage_Input_serviceLevelAgreement", _usage_Input_serviceLevelAgreement);
        }

        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            _serviceLevelAgreement = (VariableOrValueDataType)stream.GetValue("_serviceLevelAgreement", typeof(VariableOrValueDataType));
            // A stream without the usage key leaves the Runtime default in place.
            if (stream.ContainsValue("_usage_Input_serviceLevelAgreement")) _usage_Input_serviceLevelAgreement = (WebParamUsageType)stream.GetValue("_usage_Input_serviceLevelAgreement", typeof(WebParamUsageType));
        }


        #endregion

        // Returns one connector per SLACompliance member name, ordered by the members' underlying
        // values as Enum.GetNames returns them. Adding a member to the enum adds a path here
        // automatically.
        public override string[] GetConnectionPaths()
        {
            return System.Enum.GetNames(typeof(SLACompliance));
        }

        //* Method : Run
        //* Inputs : Data
        //* Returns: Path named after the SLA's compliance
        //* Effects:
        //*  Routes on the compliance of the SLA
        //*
        //*******************************************************************
        public override string Run(IData data)
        {
            try
            {
                // A null SLA passes the cast but throws NullReferenceException when Compliance is
                // read; a value of another type throws InvalidCastException.
                SLA sla = (SLA)serviceLevelAgreement.GetValue(data);
                // Enum.GetName yields the member name, which is one of the strings
                // GetConnectionPaths offers. For a value that matches no member it returns null,
                // and for members that share a value it returns only one of their names.
                string result = System.Enum.GetName(typeof(SLACompliance), sla.Compliance);
                return result;
            }
            catch (System.Exception e)
            {
                // Logs, then rethrows unchanged, so a failure stops routing instead of falling
                // through to some default path.
                LogDebug(data, e.Message);
                throw;
            }
        }
        #endregion

        #region IMultiPathDataAdded Members

        // Routing adds no process variables, so every path gets an empty array.
        public DataDefinition[] GetAddedData(string path)
        {
            List<DataDefinition> results = new List<DataDefinition>();
            
            return results.ToArray();
        }

        #endregion

    }
}
