/*
 * Sets the overall warn and late business time spans on an SLA handed in by the base SLA
 * component, together with that SLA's name and external id, and then takes the Done path. All four
 * inputs are constant-or-variable values that DoRun resolves against the process data. Validation
 * requires both time spans and the name, while the external id may be left empty. The inputs are
 * persisted under fixed keys, and the component adds no process data.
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
    /// Allows you to set the name, external id, WARN and LATE time span for the SLAProcess
    /// </summary>
    [Serializable]
    [ComponentName("Set Overall Process SLA")]
    [ComponentCategory("ServiceDesk.Data.SLA")]
    [PropertyPageJoin("Params Usage", "input params", "output params")]
    public class SetProcessSLAOverallSLATimeSpan : BaseSLAComponent, LogicBase.Core.IMultiPathDataAdded, LogicBase.Core.IMultiPathComponent, LogicBase.Core.IOrchestrationComponent
    {
        #region Input

        /// <summary>
        /// Passed together with lateTimeSpan to SetOverallTimeSpans; validation requires both to be
        /// filled in.
        /// </summary>
        private VariableOrValueDataType _warnTimeSpan = new VariableOrValueDataType(typeof(BusinessTimeSpan));

        [Category("input"), VariableType(typeof(BusinessTimeSpan))]
        public VariableOrValueDataType warnTimeSpan
        {
            get { return _warnTimeSpan; }
            set { _warnTimeSpan = value; this.IsValid(true); }
        }

        private VariableOrValueDataType _lateTimeSpan = new VariableOrValueDataType(typeof(BusinessTimeSpan));

        [Category("input"), VariableType(typeof(BusinessTimeSpan))]
        public VariableOrValueDataType lateTimeSpan
        {
            get { return _lateTimeSpan; }
            set { _lateTimeSpan = value; this.IsValid(true); }
        }
        
        /// <summary>
        /// Copied into SlaName by DoRun; validation rejects a missing name.
        /// </summary>
        private VariableOrValueDataType _slaName = new VariableOrValueDataType(typeof(string));

        [Category("input"), VariableType(typeof(string))]
        public VariableOrValueDataType SLAName
        {
            get { return _slaName; }
            set { _slaName = value; }
        }

        /// <summary>
        /// Copied into SlaExternalId by DoRun; it is not validated, so it may be empty.
        /// </summary>
        private VariableOrValueDataType _slaExternalId = new VariableOrValueDataType(typeof(string));

        [Category("input"), VariableType(typeof(string))]
        public VariableOrValueDataType SLAExternalId
        {
            get { return _slaExternalId; }
            set { _slaExternalId = value; }
        }

        #endregion
        
        /// <summary>
        /// All three reasons use CannotRunStatus; the name reason carries no property name, unlike
        /// the two time span reasons.
        /// </summary>
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList reasons = new InvalidReasonsList();

            if (!warnTimeSpan.IsFilledIn())
            {
                reasons.Add(new InvalidReason(this, "warnTimeSpan must be filled in",
                    BreakLevel.CannotRunStatus, "warnTimeSpan"));
            }

            if (!lateTimeSpan.IsFilledIn())
            {
                reasons.Add(new InvalidReason(this, "lateTimeSpan must be filled in",
                     BreakLevel.CannotRunStatus, "lateTimeSpan"));
            }

            // The name should always be filled in
            if (!SLAName.IsFilledIn())
            {
                reasons.Add(new InvalidReason(this, "You must provide a name for this SLA",
                     BreakLevel.CannotRunStatus));
            }

            return reasons.GetInvalidReasons();
        }

        /// <summary>
        /// The keys "slaName" and "_slaExtID" differ from the field names, and ReadFromStream must
        /// use the same keys to restore stored components.
        /// </summary>
        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_warnTimeSpan", this._warnTimeSpan);
            stream.AddValue("_lateTimeSpan", this._lateTimeSpan);
            stream.AddValue("slaName", this._slaName);
            stream.AddValue("_slaExtID", this._slaExternalId);
        }

        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {
            // Every key is read without a ContainsValue check, so each one is expected to be in
            // the stream.
            base.ReadFromStream(stream);
            this._warnTimeSpan = (VariableOrValueDataType)stream.GetValue("_warnTimeSpan", typeof(VariableOrValueDataType));
            this._lateTimeSpan = (VariableOrValueDataType)stream.GetValue("_lateTimeSpan", typeof(VariableOrValueDataType));
            this._slaName = (VariableOrValueDataType)stream.GetValue("slaName", typeof(VariableOrValueDataType));
            this._slaExternalId = (VariableOrValueDataType)stream.GetValue("_slaExtID", typeof(VariableOrValueDataType));
        }

        /// <summary>
        /// DonePath comes from BaseSLAComponent and is the only outgoing path offered.
        /// </summary>
        public override string[] GetConnectionPaths()
        {
            return new string[] { DonePath };
        }

        /// <summary>
        /// Empty for every path, because the SLA is changed in place and no variable is added.
        /// </summary>
        public LogicBase.Core.Data.DataDefinition[] GetAddedData(string path)
        {
            List<LogicBase.Core.Data.DataDefinition> list = new List<LogicBase.Core.Data.DataDefinition>();

            return list.ToArray();
        }

        /// <summary>
        /// Receives the SLA to change from BaseSLAComponent and modifies that object in place.
        /// </summary>
        public override string DoRun(SD.DataTypesCore.Data.Incident.SLA slaToEdit, LogicBase.Core.Data.IData data)
        {
            try
            {
                BusinessTimeSpan warn = (BusinessTimeSpan)this.warnTimeSpan.GetValue(data);
                BusinessTimeSpan late = (BusinessTimeSpan)this.lateTimeSpan.GetValue(data);
                // Both spans are resolved before this call so they are set together; if resolving
                // the name or the external id below throws, slaToEdit keeps the new spans.
                slaToEdit.SetOverallTimeSpans(warn, late);

                slaToEdit.SlaName = (string)_slaName.GetValue(data);
                slaToEdit.SlaExternalId = (string)_slaExternalId.GetValue(data);

                return DonePath;
            }
            catch (Exception e)
            {
                // Logs the message and rethrows, so the failure reaches the caller unchanged.
                LogDebug(data, e.Message);
                throw;
            }
        }
    }
}
