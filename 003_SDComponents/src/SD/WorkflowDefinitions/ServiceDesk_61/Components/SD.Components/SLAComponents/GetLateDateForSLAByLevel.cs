/*
 * Takes an SLA and a level name, asks the SLA for that level's late date through
 * GetLateDateForLevel, and stores the DateTime in a configurable process variable. Each input has
 * its own usage setting, and RunValidation checks the two independently, so either, both or
 * neither may produce a reason. WriteToStream and ReadFromStream persist both inputs, both usages
 * and the result name under matching keys, with the usage keys optional on read. Run returns Done
 * once the value is written, and GetAddedData declares the DateTime variable on that path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Framework;
using SD.DataTypesCore.Data.Incident;

namespace SD.Components.SLAComponents
{
    ///<summary>
    ///Retrieves Get Late Date for SLA By Level from an SLA
    ///</summary>
    [ComponentCategory("ServiceDesk.Data.SLA.Advanced")]		// Assigns this component to a category in the component pallete
    [PropertyPageJoin("Params Usage", new[] { "input params", "output params" })]
    [Serializable]
    public class GetLateDateForSLAByLevel : AbstractMultiPathProcessComponent, IMultiPathDataAdded, IStorable
    {

        #region Properties

        #region Parameters/Results

        #region Variables

        #region Usage
        // Usage of the SLA input, defaulting to Runtime; only Runtime and Design make
        // RunValidation report an empty SLA.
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

        // Usage of the level name, separate from the SLA usage. It defaults to Runtime, and only
        // Runtime or Design make an empty level name a reason.
        private WebParamUsageType _usage_Input_levelName = WebParamUsageType.Runtime;
        [DisplayName("levelName")]
        [Category("input params")]
        [PropertyEditor(typeof(RadioButtonGroup))]
        public WebParamUsageType Usage_Input_levelName
        {
            get { return _usage_Input_levelName; }
            set
            {
                _usage_Input_levelName = value;
                IsValid(true);
            }
        }
        #endregion

        #region Input
        // SLA source as a variable or literal, resolved in Run.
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

        // Level name as a string variable or literal. It is passed unchanged to
        // GetLateDateForLevel, so how a name is matched to a level is decided by the SLA type.
        VariableOrValueDataType _levelName = new VariableOrValueDataType(typeof(string));
        [HideIfValueIs("Usage_Input_levelName", WebParamUsageType.NotUsed)]
        [VariableType(typeof(string))]
        [Category("input")]
        public VariableOrValueDataType levelName
        {
            get { return _levelName; }
            set
            {
                _levelName = value;
                IsValid(true);
            }
        }
        #endregion

        #region Output
        // Receives the late date for the level, typed DateTime both here and in GetAddedData.
        private string _resultName = "GetLateDateComponent1_Result";
        [Editor(typeof(VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("output")]
        [VariableType(typeof(System.DateTime), false, true)]
        [LogicBase.Framework.StringNotEmptyRule("'ResultVariableName' must be supplied")]
        public string ResultVariableName
        {
            get { return _resultName; }
            set
            {
                _resultName = value;
                IsValid(true);
            }
        }
        #endregion
        #endregion
        #endregion

        #region Path Names
        // Only DonePath is offered by GetConnectionPaths and returned by Run.
        public const string DonePath = "Done";
        public const string NoResultPath = "NoResult";
        #endregion
        #endregion

        #region Validation
        // Example: with both inputs empty, SLA usage Runtime and level usage Design, the list
        // holds "serviceLevelAgreement is empty" at BreakLevel.Design and "levelName must be
        // filled in" at BreakLevel.Runtime.
        protected override InvalidReason[] RunValidation()
        {
            InvalidReasonsList reasons = new InvalidReasonsList();

            if(!serviceLevelAgreement.IsFilledIn())
            {
                if(Usage_Input_serviceLevelAgreement == WebParamUsageType.Runtime)
                {
                    reasons.Add(new InvalidReason(this, "serviceLevelAgreement is empty", BreakLevel.Design, "serviceLevelAgreement"));
                }
                else if(Usage_Input_serviceLevelAgreement == WebParamUsageType.Design)
                {
                    reasons.Add(new InvalidReason(this, "serviceLevelAgreement must be filled in", BreakLevel.Runtime, "serviceLevelAgreement"));
                }
            }

            // This check runs whatever the SLA check above found, so both reasons can be reported
            // together.
            if (!levelName.IsFilledIn())
            {
                if (Usage_Input_levelName == WebParamUsageType.Runtime)
                {
                    reasons.Add(new InvalidReason(this, "levelName is empty", BreakLevel.Design, "levelName"));
                }
                else if (Usage_Input_levelName == WebParamUsageType.Design)
                {
                    reasons.Add(new InvalidReason(this, "levelName must be filled in", BreakLevel.Runtime, "levelName"));
                }
            }
            return reasons.GetInvalidReasons();
        }

        #endregion

        #region Framework Members
        #region Persisting Data
        // Writes the base state first, then five keys that ReadFromStream reads back under the
        // same names.
        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_serviceLevelAgreement", _serviceLevelAgreement);
            stream.AddValue("_levelName", _levelName);
            stream.AddValue("_resultName", _resultName);
            stream.AddValue("_usage_Input_serviceLevelAgreement", _usage_Input_serviceLevelAgreement);
            stream.AddValue("_usage_Input_levelName", _usage_Input_levelName);
        }

        // Both inputs and the result name are read without a presence check; only the two usage
        // keys below are optional.
        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            _serviceLevelAgreement = (VariableOrValueDataType)stream.GetValue("_serviceLevelAgreement", typeof(VariableOrValueDataType));
            _levelName = (VariableOrValueDataType)stream.GetValue("_levelName", typeof(VariableOrValueDataType));
            _resultName = stream.GetString("_resultName");
            if (stream.ContainsValue("_usage_Input_serviceLevelAgreement")) _usage_Input_serviceLevelAgreement = (WebParamUsageType)stream.GetValue("_usage_Input_serviceLevelAgreement", typeof(WebParamUsageType));
            // Each usage key is checked on its own, so a stream missing one keeps that input's
            // Runtime default while the other is still restored.
            if (stream.ContainsValue("_usage_Input_levelName")) _usage_Input_levelName = (WebParamUsageType)stream.GetValue("_usage_Input_levelName", typeof(WebParamUsageType));
        }


        #endregion

        // Single connector, returned by Run after the late date is stored.
        public override string[] GetConnectionPaths()
        {
            return new string[] { DonePath };
        }

        //* Method : Run
        //* Inputs : Data
        //* Returns: Path name
        //* Effects:
        //*  Stores the late date of the SLA for the given level
        //*
        //*******************************************************************
        public override string Run(IData data)
        {
            try
            {
                // A null SLA fails at the GetLateDateForLevel call with NullReferenceException,
                // and a value of another type fails this cast; both reach the catch.
                SLA sla = (SLA)serviceLevelAgreement.GetValue(data);
                // Casting null to string succeeds, so a null level name is passed on to
                // GetLateDateForLevel, while a value of another type throws InvalidCastException.
                string levelNameString = (string)levelName.GetValue(data);
                string varName = ResultVariableName;
                // Stores the level's late date under the configured name, which is
                // GetLateDateComponent1_Result by default.
                data[varName] = sla.GetLateDateForLevel(levelNameString);
                return DonePath;
            }
            catch (System.Exception e)
            {
                // Logs the message, then rethrows with throw; so the stack trace and the failure
                // reach the workflow unchanged.
                LogDebug(data, e.Message);
                throw;
            }
        }
        #endregion

        #region IMultiPathDataAdded Members

        // Declares the DateTime result only for Done and only when a result name is set; any other
        // path gets an empty array.
        public DataDefinition[] GetAddedData(string path)
        {
            List<DataDefinition> results = new List<DataDefinition>();
            if (ResultVariableName != null && ResultVariableName != "" && path == DonePath)
                results.Add(new DataDefinition(ResultVariableName, typeof(System.DateTime), false));

            return results.ToArray();
        }

        #endregion

    }
}
