/*
 * Sets the warn and late business time spans for one named level on an SLA. The SLA arrives in
 * DoRun as slaToEdit from the BaseSLAComponent base class, and DoRun changes it in place. The
 * level name and both spans are evaluated from their inputs against the workflow data. No result
 * variable is written, so GetAddedData declares nothing and Done is the only path offered.
 * RunValidation checks the three value inputs against their usage settings. The stream methods
 * persist those inputs and all four usage settings under matching keys.
 */
namespace SD.Components.SLAComponents
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using LogicBase.Core;
    using LogicBase.Core.Data;
    using LogicBase.Core.Data.DataTypes;
    using LogicBase.Core.PropertySheets;
    using LogicBase.Core.Utilities.PropertySheets;
    using LogicBase.Framework;

    using SD.DataTypesCore.Data.Incident;

    [PropertyPageJoin("Params Usage", new string[] {"input params", "output params"})]
    [ComponentCategory("ServiceDesk.Data.SLA.Advanced")]
    [Serializable]
    public class SetTimeSpanForSLAByLevel : BaseSLAComponent, IMultiPathDataAdded
    {
        #region Fields (9) 

        // The SLA usage setting is kept, persisted and restored, but this class has no SLA value
        // field. RunValidation does not check this usage setting either.
        private WebParamUsageType _usage_Input_serviceLevelAgreement = WebParamUsageType.Variable;
        private WebParamUsageType _usage_Input_levelName = WebParamUsageType.Variable;
        private WebParamUsageType _usage_Input_warnTimeSpan = WebParamUsageType.Variable;
        private WebParamUsageType _usage_Input_lateTimeSpan = WebParamUsageType.Variable;

        private VariableOrValueDataType _levelName = new VariableOrValueDataType(typeof(string));
        // Both spans hold BusinessTimeSpan values. DoRun casts them to that type before passing
        // them to SetTimeSpansForLevel.
        private VariableOrValueDataType _warnTimeSpan = new VariableOrValueDataType(typeof(BusinessTimeSpan));
        private VariableOrValueDataType _lateTimeSpan = new VariableOrValueDataType(typeof(BusinessTimeSpan));

        // Done is the single path GetConnectionPaths returns and the value DoRun returns on
        // success.
        public const string DonePath = "Done";
        public const string NoResultPath = "NoResult";

        #endregion Fields 

        #region Properties (7) 

        [Category("input params")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        [DisplayName("serviceLevelAgreement")]
        public WebParamUsageType Usage_Input_serviceLevelAgreement
        {
            get { return _usage_Input_serviceLevelAgreement; }
            set
            {
                _usage_Input_serviceLevelAgreement = value;
                // Need to keep validation up to date
                IsValid(true);
            }
        }

        [Category("input params")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        [DisplayName("levelName")]
        public WebParamUsageType Usage_Input_levelName
        {
            get { return _usage_Input_levelName; }
            set
            {
                _usage_Input_levelName = value;
                // Need to keep validation up to date
                IsValid(true);
            }
        }

        [Category("input params")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        [DisplayName("warnTimeSpan")]
        public WebParamUsageType Usage_Input_warnTimeSpan
        {
            get { return _usage_Input_warnTimeSpan; }
            set
            {
                _usage_Input_warnTimeSpan = value;
                // Need to keep validation up to date
                IsValid(true);
            }
        }

        [Category("input params")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        [DisplayName("lateTimeSpan")]
        public WebParamUsageType Usage_Input_lateTimeSpan
        {
            get { return _usage_Input_lateTimeSpan; }
            set
            {
                _usage_Input_lateTimeSpan = value;
                // Need to keep validation up to date
                IsValid(true);
            }
        }

        // DoRun uses the evaluated string to choose which level of slaToEdit receives the spans.
        // The editor hides this value when usage is Input.
        [HideIfValueIs("Usage_Input_levelName", WebParamUsageType.Input)]
        [Category("input")]
        [VariableType(typeof(string))]
        public VariableOrValueDataType levelName
        {
            get { return _levelName; }
            set
            {
                _levelName = value;
                IsValid(true);
            }
        }


        [Category("input")]
        [HideIfValueIs("Usage_Input_warnTimeSpan", WebParamUsageType.Input)]
        [VariableType(typeof(BusinessTimeSpan))]
        public VariableOrValueDataType warnTimeSpan
        {
            get { return _warnTimeSpan; }
            set
            {
                _warnTimeSpan = value;
                IsValid(true);
            }
        }

        [Category("input")]
        [HideIfValueIs("Usage_Input_lateTimeSpan", WebParamUsageType.Input)]
        [VariableType(typeof(BusinessTimeSpan))]
        public VariableOrValueDataType lateTimeSpan
        {
            get { return _lateTimeSpan; }
            set
            {
                _lateTimeSpan = value;
                IsValid(true);
            }
        }


        #endregion Properties 

        #region Methods (4) 

        // The three inputs follow the same rule: an unfilled value adds a Bad reason under usage
        // Variable and a NoSave reason under usage Static. Under any other usage it adds nothing.
        // So with levelName empty under Variable and warnTimeSpan empty under Static, two reasons
        // are returned.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList l = new InvalidReasonsList();

            #region Validation for levelName

            if (!levelName.IsFilledIn())
            {
                if (Usage_Input_levelName == WebParamUsageType.Variable)
                {
                    l.Add(new InvalidReason(this, "levelName is empty", BreakLevel.Bad, new string[] { "levelName" }));
                }
                else
                {
                    if (Usage_Input_levelName == WebParamUsageType.Static)
                    {
                        l.Add(new InvalidReason(this, "levelName must be filled in", BreakLevel.NoSave, new string[] { "levelName" }));
                    }

                }
            }

            #endregion Validation for levelName

            #region Validation for warnTimeSpan

            if (!warnTimeSpan.IsFilledIn())
            {
                if (Usage_Input_warnTimeSpan == WebParamUsageType.Variable)
                {
                    l.Add(new InvalidReason(this, "warnTimeSpan is empty", BreakLevel.Bad, new string[] { "warnTimeSpan" }));
                }
                else
                {
                    if (Usage_Input_warnTimeSpan == WebParamUsageType.Static)
                    {
                        l.Add(new InvalidReason(this, "warnTimeSpan must be filled in", BreakLevel.NoSave, new string[] { "warnTimeSpan" }));
                    }

                }
            }

            #endregion Validation for warnTimeSpan

            #region Validation for lateTimeSpan

            if (!lateTimeSpan.IsFilledIn())
            {
                if (Usage_Input_lateTimeSpan == WebParamUsageType.Variable)
                {
                    l.Add(new InvalidReason(this, "lateTimeSpan is empty", BreakLevel.Bad, new string[] { "lateTimeSpan" }));
                }
                else
                {
                    if (Usage_Input_lateTimeSpan == WebParamUsageType.Static)
                    {
                        l.Add(new InvalidReason(this, "lateTimeSpan must be filled in", BreakLevel.NoSave, new string[] { "lateTimeSpan" }));
                    }

                }
            }

            #endregion Validation for lateTimeSpan

            return l.GetInvalidReasons();
        }

        // The base state comes first, then the three inputs, then the four usage settings. Every
        // key here must match what ReadFromStream looks up.
        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_levelName", _levelName);
            stream.AddValue("_warnTimeSpan", _warnTimeSpan);
            stream.AddValue("_lateTimeSpan", _lateTimeSpan);
            stream.AddValue("_usage_Input_serviceLevelAgreement", _usage_Input_serviceLevelAgreement);
            stream.AddValue("_usage_Input_levelName", _usage_Input_levelName);
            stream.AddValue("_usage_Input_warnTimeSpan", _usage_Input_warnTimeSpan);
            stream.AddValue("_usage_Input_lateTimeSpan", _usage_Input_lateTimeSpan);
        }

        // The three inputs are read without a presence check, so their keys must be in the stream.
        // Each usage setting is restored only if its key exists and otherwise stays Variable.
        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            _levelName = (VariableOrValueDataType)stream.GetValue("_levelName", typeof(VariableOrValueDataType));
            _warnTimeSpan = (VariableOrValueDataType)stream.GetValue("_warnTimeSpan", typeof(VariableOrValueDataType));
            _lateTimeSpan = (VariableOrValueDataType)stream.GetValue("_lateTimeSpan", typeof(VariableOrValueDataType));
            if (stream.ContainsValue("_usage_Input_serviceLevelAgreement")) _usage_Input_serviceLevelAgreement = (WebParamUsageType)stream.GetValue("_usage_Input_serviceLevelAgreement", typeof(WebParamUsageType));
            if (stream.ContainsValue("_usage_Input_levelName")) _usage_Input_levelName = (WebParamUsageType)stream.GetValue("_usage_Input_levelName", typeof(WebParamUsageType));
            if (stream.ContainsValue("_usage_Input_warnTimeSpan")) _usage_Input_warnTimeSpan = (WebParamUsageType)stream.GetValue("_usage_Input_warnTimeSpan", typeof(WebParamUsageType));
            if (stream.ContainsValue("_usage_Input_lateTimeSpan")) _usage_Input_lateTimeSpan = (WebParamUsageType)stream.GetValue("_usage_Input_lateTimeSpan", typeof(WebParamUsageType));
        }

        public override string[] GetConnectionPaths()
        {
            return new string[] { DonePath };
        }

        #endregion Methods 

        #region IMultiPathDataAdded Members

        // The list is never filled, so every path, including Done, adds no variables to the
        // workflow data.
        public DataDefinition[] GetAddedData(string path)
        {
            List<DataDefinition> dataList = new List<DataDefinition>();

            return dataList.ToArray();
        }

        #endregion

        // Works on slaToEdit directly and writes nothing into data. Any effect is the change
        // SetTimeSpansForLevel makes to that SLA object.
        public override string DoRun(SD.DataTypesCore.Data.Incident.SLA slaToEdit, LogicBase.Core.Data.IData data)
        {
            try
            {
                // All three inputs are evaluated and cast before the SLA is touched. A failing
                // read or cast therefore throws before SetTimeSpansForLevel is called.
                string levelname = (string)levelName.GetValue(data);
                BusinessTimeSpan warnTimespan = (BusinessTimeSpan)warnTimeSpan.GetValue(data);
                BusinessTimeSpan lateTimespan = (BusinessTimeSpan)lateTimeSpan.GetValue(data);
                // The level name and both spans go to the SLA in one call, so the warn and late
                // spans for the level are set together.
                slaToEdit.SetTimeSpansForLevel(levelname, warnTimespan, lateTimespan);
                return DonePath;
            }
            catch (Exception ex)
            {
                // Only the message reaches the debug log. throw rethrows the original exception,
                // so no path is returned on failure.
                LogDebug(data, ex.Message);
                throw;
            }
        }
    }

}
