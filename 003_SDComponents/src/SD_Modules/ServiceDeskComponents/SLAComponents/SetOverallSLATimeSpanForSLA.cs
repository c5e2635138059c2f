/*
 * Sets the overall warning and late time spans of the SLA from two BusinessTimeSpan inputs. Each
 * input may be a literal or a variable reference; both are resolved against the process data when
 * DoRun runs and are then passed together to SetOverallTimeSpans. Three usage settings, edited as
 * radio buttons, control how the inputs are treated. The two time-span settings decide whether an
 * input is hidden in the designer and how serious a missing value is in RunValidation, while the
 * serviceLevelAgreement setting is only stored and loaded. The only path returned is Done, and the
 * component adds no data definitions to any path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LogicBase.Core;
using LogicBase.Core.Data;
using SD.DataTypesCore.Data.Incident;
using LogicBase.Framework;
using LogicBase.Core.Data.DataTypes;

namespace SD.Components.SLAComponents
{
    [Serializable]
    [ComponentCategory("ServiceDesk.Data.SLA"), LogicBase.Core.PropertySheets.PropertyPageJoin(@"Params Usage", "input params", "output params")]
    public class SetOverallSLATimeSpanForSLA : BaseSLAComponent, IMultiPathDataAdded
    {
        public const string DonePath = "Done";
        public const string NoResultPath = "NoResult";

        /// <summary>
        /// Not read by validation or by DoRun in this class; it only passes through WriteToStream
        /// and ReadFromStream.
        /// </summary>
        private WebParamUsageType _usage_Input_serviceLevelAgreement = WebParamUsageType.displayed_Is_Out;
        [LogicBase.Core.PropertySheets.PropertyEditor(typeof(LogicBase.Core.Utilities.PropertySheets.RadioButtonGroup)), DisplayName("serviceLevelAgreement"), Category("input params")]
        public WebParamUsageType Usage_Input_serviceLevelAgreement
        {
            get { return this._usage_Input_serviceLevelAgreement; }
            set
            {
                this._usage_Input_serviceLevelAgreement = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Also drives HideIfValueIs on warnTimeSpan and the severity that RunValidation chooses
        /// for it.
        /// </summary>
        private WebParamUsageType _usage_Input_warnTimeSpan = WebParamUsageType.displayed_Is_Out;
        [LogicBase.Core.PropertySheets.PropertyEditor(typeof(LogicBase.Core.Utilities.PropertySheets.RadioButtonGroup)), DisplayName("warnTimeSpan"), Category("input params")]
        public WebParamUsageType Usage_Input_warnTimeSpan
        {
            get { return this._usage_Input_warnTimeSpan; }
            set
            {
                this._usage_Input_warnTimeSpan = value;
                IsValid(true);
            }
        }

        private WebParamUsageType _usage_Input_lateTimeSpan = WebParamUsageType.displayed_Is_Out;
        [LogicBase.Core.PropertySheets.PropertyEditor(typeof(LogicBase.Core.Utilities.PropertySheets.RadioButtonGroup)), DisplayName("lateTimeSpan"), Category("input params")]
        public WebParamUsageType Usage_Input_lateTimeSpan
        {
            get { return this._usage_Input_lateTimeSpan; }
            set
            {
                this._usage_Input_lateTimeSpan = value;
                IsValid(true);
            }
        }

        private VariableOrValueDataType _warnTimeSpan = new VariableOrValueDataType(typeof(BusinessTimeSpan));
        /// <summary>
        /// HideIfValueIs ties whether this property is visible to Usage_Input_warnTimeSpan being
        /// set to hidden.
        /// </summary>
        [Category("input"), LogicBase.Core.Utilities.PropertySheets.HideIfValueIs("Usage_Input_warnTimeSpan", WebParamUsageType.hidden), VariableType(typeof(BusinessTimeSpan))]
        public VariableOrValueDataType warnTimeSpan
        {
            get { return this._warnTimeSpan; }
            set
            {
                this._warnTimeSpan = value;
                IsValid(true);
            }
        }

        private VariableOrValueDataType _lateTimeSpan = new VariableOrValueDataType(typeof(BusinessTimeSpan));
        [Category("input"), LogicBase.Core.Utilities.PropertySheets.HideIfValueIs("Usage_Input_lateTimeSpan", WebParamUsageType.hidden), VariableType(typeof(BusinessTimeSpan))]
        public VariableOrValueDataType lateTimeSpan
        {
            get { return this._lateTimeSpan; }
            set
            {
                this._lateTimeSpan = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// The list starts empty and base.RunValidation() is not called, so the result covers only
        /// the two time-span inputs and not the SLA-name check in BaseSLAComponent.
        /// </summary>
        override protected LogicBase.Framework.InvalidReason[] RunValidation()
        {
            LogicBase.Framework.InvalidReasonsList result = new LogicBase.Framework.InvalidReasonsList();

            // An unfilled input counts only under two usages. displayed_Is_Out gives a
            // ValidProperty reason saying the input is empty, and required_Is_In gives a
            // ValidComponent reason saying it must be filled in. Any other usage, such as hidden,
            // adds nothing. For example, a blank warnTimeSpan with the default usage yields one
            // ValidProperty reason.
            if (!warnTimeSpan.IsFilledIn())
            {
                if (Usage_Input_warnTimeSpan == WebParamUsageType.displayed_Is_Out) result.Add(new LogicBase.Framework.InvalidReason(this, "warnTimeSpan is empty", LogicBase.Framework.BreakLevel.ValidProperty, "warnTimeSpan")); // handle displayed_Is_Out
                else if (Usage_Input_warnTimeSpan == WebParamUsageType.required_Is_In) result.Add(new LogicBase.Framework.InvalidReason(this, "warnTimeSpan must be filled in", LogicBase.Framework.BreakLevel.ValidComponent, "warnTimeSpan")); // handle required_Is_In
            }
            // The same rule as above, applied to lateTimeSpan and its usage setting.
            if (!lateTimeSpan.IsFilledIn())
            {
                if (Usage_Input_lateTimeSpan == WebParamUsageType.displayed_Is_Out) result.Add(new LogicBase.Framework.InvalidReason(this, "lateTimeSpan is empty", LogicBase.Framework.BreakLevel.ValidProperty, "lateTimeSpan")); // handle displayed_Is_Out
                else if (Usage_Input_lateTimeSpan == WebParamUsageType.required_Is_In) result.Add(new LogicBase.Framework.InvalidReason(this, "lateTimeSpan must be filled in", LogicBase.Framework.BreakLevel.ValidComponent, "lateTimeSpan")); // handle required_Is_In
            }
            return result.GetInvalidReasons();

        }

        #region IStorable Members

        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {

            base.WriteToStream(stream);
            // Saves the configured inputs, not resolved time spans; the time spans exist only
            // while DoRun runs.
            stream.AddValue("_warnTimeSpan", warnTimeSpan);
            stream.AddValue("_lateTimeSpan", lateTimeSpan);
            stream.AddValue("_usage_Input_serviceLevelAgreement", _usage_Input_serviceLevelAgreement);
            stream.AddValue("_usage_Input_warnTimeSpan", _usage_Input_warnTimeSpan);
            stream.AddValue("_usage_Input_lateTimeSpan", _usage_Input_lateTimeSpan);
        }

        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {

            base.ReadFromStream(stream);
            // The time spans are read without a ContainsValue check. Each usage value is read only
            // if its key exists, and otherwise it keeps the displayed_Is_Out default.
            _warnTimeSpan = (LogicBase.Core.Data.DataTypes.VariableOrValueDataType)stream.GetValue("_warnTimeSpan", typeof(LogicBase.Core.Data.DataTypes.VariableOrValueDataType));
            _lateTimeSpan = (LogicBase.Core.Data.DataTypes.VariableOrValueDataType)stream.GetValue("_lateTimeSpan", typeof(LogicBase.Core.Data.DataTypes.VariableOrValueDataType));
            if (stream.ContainsValue("_usage_Input_serviceLevelAgreement")) _usage_Input_serviceLevelAgreement = (WebParamUsageType)stream.GetValue("_usage_Input_serviceLevelAgreement", typeof(WebParamUsageType));
            if (stream.ContainsValue("_usage_Input_warnTimeSpan")) _usage_Input_warnTimeSpan = (WebParamUsageType)stream.GetValue("_usage_Input_warnTimeSpan", typeof(WebParamUsageType));
            if (stream.ContainsValue("_usage_Input_lateTimeSpan")) _usage_Input_lateTimeSpan = (WebParamUsageType)stream.GetValue("_usage_Input_lateTimeSpan", typeof(WebParamUsageType));
        }

        #endregion

        public override string[] GetConnectionPaths()
        {
            return new string[] { DonePath };
        }

        #region IMultiPathDataAdded Members

        /// <summary>
        /// Returns an empty array whatever path is asked for, so no path gets any added data
        /// definitions.
        /// </summary>
        public DataDefinition[] GetAddedData(string path)
        {
            List<DataDefinition> result = new List<DataDefinition>();
            return result.ToArray();
        }

        #endregion

        public override string DoRun(SLA slaToEdit, IData data)
        {
            try
            {

                // These locals hide the properties of the same names. The casts throw
                // InvalidCastException if a resolved value is of some other type, and the catch
                // logs it and rethrows it.
                BusinessTimeSpan warnTimeSpan = (BusinessTimeSpan)this.warnTimeSpan.GetValue(data);
                BusinessTimeSpan lateTimeSpan = (BusinessTimeSpan)this.lateTimeSpan.GetValue(data);
                slaToEdit.SetOverallTimeSpans(warnTimeSpan, lateTimeSpan);
                return DonePath;
            }
            catch (Exception ex)
            {
                LogDebug(data, ex.Message);
                throw;
            }
        }
    }
}
