/*
 * Reads the warn date that an SLA holds for one named level and stores it in a workflow variable
 * as a DateTime. The SLA reaches DoRun as slaToEdit from the BaseSLAComponent base class. The
 * level name is taken from the levelName input, and the result is written under
 * ResultVariableName. RunValidation checks both inputs against their usage settings. WriteToStream
 * and ReadFromStream persist the same fields under matching keys. GetAddedData announces the
 * DateTime output on the Done path, which is the only path GetConnectionPaths offers.
 */
namespace SD.Components.SLAComponents
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Linq;
    using System.Text;
    using LogicBase.Core;
    using LogicBase.Core.Data;
    using LogicBase.Core.Data.DataTypes;
    using LogicBase.Core.Data.TypeEditors;
    using LogicBase.Core.PropertySheets;
    using LogicBase.Core.Utilities.PropertySheets;
    using LogicBase.Framework;


    using SD.DataTypesCore.Data.Incident;

    [PropertyPageJoin("Params Usage", new string[] {"input params", "output params"})]
    [ComponentCategory("ServiceDesk.Data.SLA.Advanced")]
    [Serializable]
    public class GetWarnDateComponentForSLAByLevel : BaseSLAComponent,IMultiPathDataAdded
    {
        #region Fields (7) 

        // Usage settings start as Variable. They decide which validation rule applies to each
        // input and whether its value box is hidden. ReadFromStream keeps these defaults when
        // saved data has no usage key.
        private WebParamUsageType _usage_Input_serviceLevelAgreement = WebParamUsageType.Variable;
        private WebParamUsageType _usage_Input_levelName = WebParamUsageType.Variable;

        private VariableOrValueDataType _serviceLevelAgreement = new VariableOrValueDataType(typeof(SD.DataTypesCore.Data.Incident.SLA));
        private VariableOrValueDataType _levelName = new VariableOrValueDataType(typeof(string));
        // This default is the variable name that DoRun writes to and that GetAddedData declares.
        // It must stay non-empty, or GetAddedData declares nothing while DoRun still writes under
        // the empty key.
        private string _resultName = "GetWarnDateComponent1_Result";

        // Done is the only path GetConnectionPaths returns, and the only path for which
        // GetAddedData declares the result variable.
        public const string DonePath = "Done";
        public const string NoResultPath = "NoResult";

        #endregion Fields 

        #region Properties (5) 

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

        #region Inputs (2) 

        // The editor hides this value when usage is Input. DoRun here does not read it; it works
        // on the SLA passed in as slaToEdit.
        [Category("input")]
        [HideIfValueIs("Usage_Input_serviceLevelAgreement", WebParamUsageType.Input)]
        [VariableType(typeof(SD.DataTypesCore.Data.Incident.SLA))]
        public VariableOrValueDataType serviceLevelAgreement
        {
            get { return _serviceLevelAgreement; }
            set
            {
                _serviceLevelAgreement = value;
                IsValid(true);
            }
        }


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


        #endregion Inputs 

        #region Outputs (1) 

        // The DateTime variable type matches the DataDefinition that GetAddedData builds for the
        // same name. StringNotEmptyRule makes an empty name a validation failure.
        [Category("output")]
        [VariableType(typeof(DateTime), false, true)]
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        [StringNotEmptyRule("'ResultVariableName' must be supplied")]
        public string ResultVariableName
        {
            get { return _resultName; }
            set
            {
                _resultName = value;
                IsValid(true);
            }
        }


        #endregion Outputs 

        #endregion Properties 

        #region Methods (4) 

        // Each input gets at most one reason, and only when it is not filled in. Usage Variable
        // gives a Bad reason and usage Static gives a NoSave reason. Any other usage, such as
        // Input, adds nothing. For example, an empty levelName with usage Input passes, while the
        // same empty value with usage Static blocks saving.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList l = new InvalidReasonsList();

            #region Validation for serviceLevelAgreement

            if (!serviceLevelAgreement.IsFilledIn())
            {
                if (Usage_Input_serviceLevelAgreement == WebParamUsageType.Variable)
                {
                    l.Add(new InvalidReason(this, "serviceLevelAgreement is empty", BreakLevel.Bad, new string[] { "serviceLevelAgreement" }));
                }
                else
                {
                    if (Usage_Input_serviceLevelAgreement == WebParamUsageType.Static)
                    {
                        l.Add(new InvalidReason(this, "serviceLevelAgreement must be filled in", BreakLevel.NoSave, new string[] { "serviceLevelAgreement" }));
                    }

                }
            }

            #endregion Validation for serviceLevelAgreement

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

            return l.GetInvalidReasons();
        }

        // The base state is written first so ReadFromStream can restore it in the same order. Each
        // key here must match the one ReadFromStream looks up.
        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_serviceLevelAgreement", _serviceLevelAgreement);
            stream.AddValue("_levelName", _levelName);
            stream.AddValue("_resultName", _resultName);
            stream.AddValue("_usage_Input_serviceLevelAgreement", _usage_Input_serviceLevelAgreement);
            stream.AddValue("_usage_Input_levelName", _usage_Input_levelName);
        }

        // The inputs and result name are read without a presence check, so those keys must exist
        // in the stream. The usage keys are optional, and when one is missing the field keeps its
        // Variable default.
        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            _serviceLevelAgreement = (VariableOrValueDataType)stream.GetValue("_serviceLevelAgreement", typeof(VariableOrValueDataType));
            _levelName = (VariableOrValueDataType)stream.GetValue("_levelName", typeof(VariableOrValueDataType));
            _resultName = (string)stream.GetString("_resultName");
            if (stream.ContainsValue("_usage_Input_serviceLevelAgreement")) _usage_Input_serviceLevelAgreement = (WebParamUsageType)stream.GetValue("_usage_Input_serviceLevelAgreement", typeof(WebParamUsageType));
            if (stream.ContainsValue("_usage_Input_levelName")) _usage_Input_levelName = (WebParamUsageType)stream.GetValue("_usage_Input_levelName", typeof(WebParamUsageType));
        }

        public override string[] GetConnectionPaths()
        {
            return new string[] { DonePath };
        }

        #endregion Methods 

        #region IMultiPathDataAdded Members

        // Returns one DateTime definition named by ResultVariableName only when the name is
        // non-null and non-empty and the path is Done. For example, path NoResult or an empty name
        // gives an empty array.
        public DataDefinition[] GetAddedData(string path)
        {
            List<DataDefinition> dataList = new List<DataDefinition>();
            if (ResultVariableName != null && ResultVariableName != "" && path == DonePath) { dataList.Add(new DataDefinition(ResultVariableName, typeof(DateTime), false)); }
            return dataList.ToArray();
        }

        #endregion
 
        // Evaluates levelName against the current data and casts it to string. It then stores
        // whatever GetWarnDateForLevel returns on the given SLA under ResultVariableName and
        // reports Done.
        public override string DoRun(SD.DataTypesCore.Data.Incident.SLA slaToEdit, LogicBase.Core.Data.IData data)
        {
            try
            {
                string levelname = (string)levelName.GetValue(data);
                string objKey = ResultVariableName;
                data[objKey] = slaToEdit.GetWarnDateForLevel(levelname);
                return DonePath;
            }
            catch (Exception ex)
            {
                // The message is logged and the exception is rethrown with throw, which keeps the
                // original stack trace; no path is returned on failure.
                LogDebug(data, ex.Message);
                throw;
            }
        }
    }
}
