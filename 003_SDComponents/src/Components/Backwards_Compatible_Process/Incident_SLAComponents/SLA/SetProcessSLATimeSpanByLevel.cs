/*
 * Sets the warning and late business time spans for one level of an SLA, identified by a level
 * name and an optional external ID. Each of the four inputs can hold a literal or a process
 * variable. Setters rerun validation, and RunValidation reports any required input that is
 * missing. DoRun resolves the inputs against the runtime data and writes them onto the SLA passed
 * in. The stream methods persist the inputs, and the single exit path, Done, adds no data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LogicBase.Core.PropertySheets;
using LogicBase.Core;
using LogicBase.Core.Data;
using SD.DataTypesCore.Data.Other;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Framework;
using SD.DataTypesCore.Data.Incident;
using System.ComponentModel;

namespace SD.Components.SLAComponents
{
    //-------------------------------------------------------------------------------------
    #region Attributes
    [Serializable]
    [ComponentCategory("ServiceDesk.Data.SLA")]
    [PropertyPageJoin("Params Usage",
        new string[] { "input params", "output params" })]
    #endregion

    public class SetProcessSLATimeSpanByLevel : BaseSLAComponent, IMultiPathComponent, IMultiPathDataAdded,
                                                    IOrchestrationComponent,
                                                    IValidWithNofication
    {
        // The only outgoing path name, returned by GetConnectionPaths and by DoRun on success.
        public const string DonePath = "Done";

        #region datamembers

        [Category("input"), VariableType(typeof(string))]
        public VariableOrValueDataType LevelName
        {
            // Each setter calls IsValid(true) right after storing the new value, so validation is
            // rerun on every change.
            set { _levelName = value; IsValid(true); }
            get { return _levelName; }
        }

        // Unlike the other three inputs, the external ID is not checked in RunValidation, so it
        // may be left empty.
        [Category("input"), VariableType(typeof(string))]
        public VariableOrValueDataType LevelExternalID
        {
            set { _levelExtId = value; IsValid(true); }
            get { return _levelExtId; }
        }

        [Category("input"), VariableType(typeof(BusinessTimeSpan))]
        public VariableOrValueDataType WarnTimeSpan
        {
            set { _warnTimeSpan = value; IsValid(true); }
            get { return _warnTimeSpan; }
        }

        [Category("input"), VariableType(typeof(BusinessTimeSpan))]
        public VariableOrValueDataType LateTimeSpan
        {
            set { _lateTimeSpan = value; IsValid(true); }
            get { return _lateTimeSpan; }
        }

        // The fields start as empty holders of their declared type, so until a stream read
        // replaces them the properties return these instances rather than null.
        private VariableOrValueDataType _levelName = new VariableOrValueDataType(typeof(string));
        private VariableOrValueDataType _levelExtId = new VariableOrValueDataType(typeof(string));
        private VariableOrValueDataType _warnTimeSpan = new VariableOrValueDataType(typeof(BusinessTimeSpan));
        private VariableOrValueDataType _lateTimeSpan = new VariableOrValueDataType(typeof(BusinessTimeSpan));
        #endregion

        #region IValidWithNofication
        // Each missing required input adds its own CannotRun reason naming its property, so
        // several missing fields are all reported together.
        protected override InvalidReason[] RunValidation()
        {
            var result = new InvalidReasonsList();

            if (!(LevelName.IsFilledIn()))
                result.Add(new InvalidReason(this, "levelName must be filled in", BreakLevel.CannotRun, "LevelName"));
            if (!(WarnTimeSpan.IsFilledIn()))
                result.Add(new InvalidReason(this, "warnTimeSpan must be filled in", BreakLevel.CannotRun, "WarnTimeSpan"));
            if (!(LateTimeSpan.IsFilledIn()))
                result.Add(new InvalidReason(this, "lateTimeSpan must be filled in", BreakLevel.CannotRun, "LateTimeSpan"));

            return result.GetInvalidReasons();
        }

        #endregion

        #region methods to write/read variables to/from stream

        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("_levelName", _levelName);
            // The external ID is stored under the key "_levelId", and ReadFromStream must use the
            // same key.
            stream.AddValue("_levelId", _levelExtId);
            stream.AddValue("_warnTimeSpan", _warnTimeSpan);
            stream.AddValue("_lateTimeSpan", _lateTimeSpan);
        }
        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            _levelName = (VariableOrValueDataType)stream.GetValue("_levelName", typeof(VariableOrValueDataType));
            _warnTimeSpan = (VariableOrValueDataType)stream.GetValue("_warnTimeSpan", typeof(VariableOrValueDataType));
            _lateTimeSpan = (VariableOrValueDataType)stream.GetValue("_lateTimeSpan", typeof(VariableOrValueDataType));
            // The external ID is read only when its key is present, so a stream written without it
            // leaves the field with its empty default.
            if (stream.ContainsValue("_levelId"))
            {
                _levelExtId = (VariableOrValueDataType)stream.GetValue("_levelId", typeof(VariableOrValueDataType));
            }
        }
        #endregion

        #region IMultiPathComponent Members

        /// <summary>
        /// Return the possible paths
        /// </summary>
        public override string[] GetConnectionPaths()
        {
            // Done is the only path.
            return new string[] { DonePath };
        }

        #endregion

        #region IMultiPathDataAdded Members

        public DataDefinition[] GetAddedData(string path)
        {
            // No data is added on any path, so an empty array is returned whatever path is asked
            // for.
            List<DataDefinition> dataDefinitions = new List<DataDefinition>();
            return dataDefinitions.ToArray();
        }

        #endregion

        /// <summary>
        /// Set the warning and late time spans for the given level on the SLA.
        /// </summary>
        public override string DoRun(SD.DataTypesCore.Data.Incident.SLA slaToEdit, IData data)
        {
            try
            {
                // Values are resolved against the current process data and cast directly, so a
                // value of another type throws here and reaches the catch below.
                var levelName = (string)_levelName.GetValue(data);
                var levelExternalId = (string)_levelExtId.GetValue(data);
                var warnTimespan = (BusinessTimeSpan)_warnTimeSpan.GetValue(data);
                var lateTimespan = (BusinessTimeSpan)_lateTimeSpan.GetValue(data);

                slaToEdit.SetTimeSpansForLevel(levelName, warnTimespan, lateTimespan, levelExternalId);

                return DonePath;
            }
            catch (Exception ex)
            {
                // The message is logged, and then the plain throw rethrows the original exception
                // with its stack intact, so the caller still sees the failure.
                LogDebug(data, ex.Message);
                throw;
            }
        }
    }
}
