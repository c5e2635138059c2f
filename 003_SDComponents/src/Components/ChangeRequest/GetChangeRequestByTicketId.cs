/*
 * Workflow component that looks up one change request by its ticket id. Run resolves the exchange
 * queue name and the ticket id from the process data, calls
 * ChangeRequestDBComponents.GetChangeRequestByTicketId and stores the result under
 * ResultVariableName. MethodCanReturnNull ties three members together: it decides whether
 * GetConnectionPaths offers a NoResult exit, whether Run takes that exit or throws when the lookup
 * gives null, and, with GetAddedData, whether the result variable is declared for a path. The
 * setters for the inputs, the usage modes and the result name call IsValid(true), so RunValidation
 * runs again after each edit. WriteToStream and ReadFromStream persist the same keys.
 */
using System;
using System.Drawing.Design;
using System.Collections.Generic;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Framework;
using SD.Components.DB;
using System.ComponentModel;

namespace SD.Components.DB
{
    /// <summary>
    /// Implementing IMultiPathDataAdded lets the designer ask GetAddedData, path by path, which
    /// variables this component adds to the process data.
    /// </summary>
    [Serializable]
    [ComponentCategoryAttribute("ServiceDesk.Data.Changes")]
    [PropertyPageJoinAttribute("Params Usage", "input params", "output params")]
    [LogicBase.Core.Licensing.New.Attributes.ServiceContextAttribute("ServiceDesk")]
    public class GetChangeRequestByTicketId : LogicBase.Core.AbstractMultiPathProcessComponent,
            LogicBase.Core.IMultiPathDataAdded
    {
        /// <summary>
        /// Run returns these exit names, and they must match the strings from GetConnectionPaths,
        /// because connections leaving the component are matched by these names.
        /// </summary>
        public const string DonePath = "Done";
        public const string NoResultPath = "NoResult";

        /// <summary>
        /// False by default, so a new component has only the Done exit and a missing ticket raises
        /// an exception instead of branching.
        /// </summary>
        private bool _canReturnNull = false;

        /// <summary>
        /// Changing this setting does not trigger revalidation. It only changes the exits reported
        /// by GetConnectionPaths and the branch Run takes on a null result.
        /// </summary>
        [Category("output")]
        public bool MethodCanReturnNull
        {
            get { return _canReturnNull; }
            set { _canReturnNull = value; }
        }

        /// <summary>
        /// Sets how exchangeQueueName is supplied. RunValidation uses it to decide how severe an
        /// empty input is, and the HideIfValueIs attribute on exchangeQueueName refers to this
        /// property by its name string, so renaming it breaks that link.
        /// </summary>
        private WebParamUsageType _usage_Input_exchangeQueueName = WebParamUsageType.Variable;

        [PropertyEditor(typeof(LogicBase.Core.Utilities.PropertySheets.RadioButtonGroup))]
        [DisplayName("exchangeQueueName")]
        [Category("input params")]
        public WebParamUsageType Usage_Input_exchangeQueueName
        {
            get { return _usage_Input_exchangeQueueName; }
            set { _usage_Input_exchangeQueueName = value; IsValid(true); }
        }

        private WebParamUsageType _usage_Input_ticketId = WebParamUsageType.Variable;

        [PropertyEditor(typeof(LogicBase.Core.Utilities.PropertySheets.RadioButtonGroup))]
        [DisplayName("ticketId")]
        [Category("input params")]
        public WebParamUsageType Usage_Input_ticketId
        {
            get { return _usage_Input_ticketId; }
            set { _usage_Input_ticketId = value; IsValid(true); }
        }

        /// <summary>
        /// Holds either a fixed string or a reference to a process variable. Run resolves it
        /// against the current data with GetValue and casts the result to string.
        /// </summary>
        private VariableOrValueDataType _exchangeQueueName = new VariableOrValueDataType(typeof(string));

        [Category("input"), VariableTypeAttribute(typeof(string)), HideIfValueIs("Usage_Input_exchangeQueueName", WebParamUsageType.ManualInput)]
        public VariableOrValueDataType exchangeQueueName
        {
            get { return _exchangeQueueName; }
            set { _exchangeQueueName = value;
            IsValid(true);
            }
        }

        /// <summary>
        /// Passed to the lookup, which matches it against the process_id column.
        /// </summary>
        private VariableOrValueDataType _ticketId = new VariableOrValueDataType(typeof(string));

        [Category("input"), VariableTypeAttribute(typeof(string)), HideIfValueIs("Usage_Input_ticketId", WebParamUsageType.ManualInput)]
        public VariableOrValueDataType
            ticketId
        {
            get { return _ticketId; }
            set { _ticketId = value;
            IsValid(true);
            }
        }

        /// <summary>
        /// Names the process variable that receives the lookup result. GetAddedData declares it as
        /// ChangeRequestSearchResult, the type the lookup returns.
        /// </summary>
        [VariableTypeAttribute(typeof(ChangeRequestSearchResult), false, true),
        Category("output"), Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        public string ResultVariableName
        {
            get { return _resultName; }
            set { _resultName = value;
            IsValid(true);
            }
        }
        private string _resultName = "GetChangeRequestByTicketId_Result";

        /// <summary>
        /// Each input is checked the same way. If it is not filled in, usage None adds a
        /// NotCritical warning, usage Variable adds a CriticalNoRun reason that stops the component
        /// from running, and any other usage, such as ManualInput, adds nothing. For example,
        /// ticketId left empty with the default Variable usage yields "ticketId must be filled in"
        /// at CriticalNoRun.
        /// </summary>
        protected override LogicBase.Framework.InvalidReason[] RunValidation()
        {
            var reasons = new LogicBase.Framework.InvalidReasonsList();

            if (!(exchangeQueueName.IsFilledIn()))
            {
                if (Usage_Input_exchangeQueueName == WebParamUsageType.None)
                {
                    reasons.Add(new InvalidReason(this, "exchangeQueueName is empty", BreakLevel.NotCritical, "exchangeQueueName"));
                }
                else if (Usage_Input_exchangeQueueName == WebParamUsageType.Variable)
                {
                    reasons.Add(new InvalidReason(this, "exchangeQueueName must be filled in", BreakLevel.CriticalNoRun, "exchangeQueueName"));
                }
            }
            if (!(ticketId.IsFilledIn()))
            {
                if (Usage_Input_ticketId == WebParamUsageType.None)
                {
                    reasons.Add(new InvalidReason(this, "ticketId is empty", BreakLevel.NotCritical, "ticketId"));
                }
                else if (Usage_Input_ticketId == WebParamUsageType.Variable)
                {
                    reasons.Add(new InvalidReason(this, "ticketId must be filled in", BreakLevel.CriticalNoRun, "ticketId"));
                }
            }
            return reasons.GetInvalidReasons();
        }

        #region IStorable Members

        /// <summary>
        /// The base state is written first, and ReadFromStream reads it first as well. The usage
        /// modes are stored as ints and cast back on read, so the key names and these casts must
        /// stay in step between the two methods.
        /// </summary>
        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);

            stream.AddValue("_canReturnNull", _canReturnNull);
            stream.AddValue("_exchangeQueueName", _exchangeQueueName);
            stream.AddValue("_ticketId", _ticketId);
            stream.AddValue("_resultName", _resultName);
            stream.AddValue("_usage_Input_exchangeQueueName", (int)_usage_Input_exchangeQueueName);
            stream.AddValue("_usage_Input_ticketId", (int)_usage_Input_ticketId);

        }

        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {
            base.ReadFromStream(stream);

            _canReturnNull = stream.GetBoolean("_canReturnNull");
            _exchangeQueueName = (VariableOrValueDataType)stream.GetValue("_exchangeQueueName", typeof(VariableOrValueDataType));
            _ticketId = (VariableOrValueDataType)stream.GetValue("_ticketId", typeof(VariableOrValueDataType));
            _resultName = stream.GetString("_resultName");
            // The usage keys are read only when the stream contains them; otherwise the fields
            // keep their initializer default of Variable.
            if (stream.ContainsValue("_usage_Input_exchangeQueueName")) _usage_Input_exchangeQueueName = (WebParamUsageType)stream.GetInt("_usage_Input_exchangeQueueName");
            if (stream.ContainsValue("_usage_Input_ticketId")) _usage_Input_ticketId = (WebParamUsageType)stream.GetInt("_usage_Input_ticketId");
        }

        #endregion

        #region IMultiPathComponent Members

        /// <summary>
        /// The NoResult exit exists only while MethodCanReturnNull is true, which is the only case
        /// in which Run returns NoResultPath.
        /// </summary>
        public override string[] GetConnectionPaths()
        {
            if (MethodCanReturnNull)
            {
                return new string[] { DonePath, NoResultPath };
            }
            else
            {
                return new string[] { DonePath };
            }
        }

        /// <summary>
        /// The component runs in this order: resolve the inputs, query, store the result, then
        /// choose an exit or throw.
        /// </summary>
        public override string Run(IData data)
        {
            try
            {
                string sExchangeQueueName = (string)exchangeQueueName.GetValue(data);
                string sTicketId = (string)ticketId.GetValue(data);

                string sResultVariableName = ResultVariableName;

                // The result is written into the data before the null checks, so on either null
                // branch the variable is already set to null.
                data[sResultVariableName] = ChangeRequestDBComponents.GetChangeRequestByTicketId(
                    @sExchangeQueueName,
                    sTicketId);

                // A null result with MethodCanReturnNull set routes to NoResult. Without the flag,
                // a null result is treated as an error below.
                if (data[sResultVariableName] == null && MethodCanReturnNull)
                {
                    return NoResultPath;
                }
                if (data[sResultVariableName] == null && !MethodCanReturnNull)
                {
                    // The error is logged here when error logging is on. The catch below then logs
                    // its message again at debug level before rethrowing.
                    var ex = new Exception("Null return is not allowed");
                    if (IsErrorEnabled) LogError(data, ex);
                    throw ex;
                }
                return DonePath;
            }
            catch (Exception err)
            {
                // Every failure, including errors from the data layer, is logged at debug level
                // and rethrown with throw;, which keeps the original stack trace.
                LogDebug(data, err.Message);
                throw;
            }
        }

        #endregion

        #region IMultiPathDataAdded Members

        /// <summary>
        /// Only the Done path adds the result variable, and only when ResultVariableName is
        /// non-empty. NoResult and any other path name get an empty array.
        /// </summary>
        public DataDefinition[] GetAddedData(string path)
        {
            List<DataDefinition> definitions = new List<DataDefinition>();

            if (!(ResultVariableName == null || ResultVariableName == string.Empty) && path == DonePath)
                definitions.Add(new DataDefinition(ResultVariableName, typeof(ChangeRequestSearchResult), false));

            return definitions.ToArray();
        }

        #endregion
    }
}
