/*
 * Workflow component that records a change task id on a change request. Run resolves three string
 * inputs from the process data and passes them to
 * ChangeRequestDBComponents.AddChangeTaskIdToChange, which updates the matching row. It produces
 * no output variable and offers only the Done exit, so a failure shows up as an exception, not as
 * a branch. The inputs are plain variable-or-value properties ordered by PropertyIndexAttribute,
 * and WriteToStream and ReadFromStream persist all three under matching keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Framework;
using SD.Components.DB;

namespace SD.Components.DB
{
    [Serializable]
    [ComponentCategoryAttribute("ServiceDesk.Data.Changes")]
    [PropertyPageJoinAttribute("Params Usage", "input params", "output params")]
    [LogicBase.Core.Licensing.New.Attributes.ServiceContextAttribute("ServiceDesk")]
    public class AddChangeTaskIdToChangeComponent : LogicBase.Core.AbstractMultiPathProcessComponent,
            LogicBase.Core.IMultiPathDataAdded
    {
        public const string DonePath = "Done";
        public const string NoResultPath = "NoResult";

        /// <summary>
        /// Names the exchange that carries the update. It is resolved at run time, so it may come
        /// from a process variable.
        /// </summary>
        private VariableOrValueDataType _exchangeQueueName = new VariableOrValueDataType(typeof(string));

        [Category("input"), VariableTypeAttribute(typeof(string)), PropertyIndexAttribute(0)]
        public VariableOrValueDataType exchangeQueueName
        {
            get { return _exchangeQueueName; }
            set { _exchangeQueueName = value;
            IsValid(true);
            }
        }

        /// <summary>
        /// Written into the task_idof_implementation_action column of the matched row.
        /// </summary>
        private VariableOrValueDataType _changeTaskId = new VariableOrValueDataType(typeof(string));

        [Category("input"), VariableTypeAttribute(typeof(string)), PropertyIndexAttribute(1)]
        public VariableOrValueDataType
            changeTaskId
        {
            get { return _changeTaskId; }
            set { _changeTaskId = value;
            IsValid(true);
            }
        }

        /// <summary>
        /// Matched against the tracking_id column to choose which rows are updated.
        /// </summary>
        private VariableOrValueDataType _changeRequestWorkflowId = new VariableOrValueDataType(typeof(string));

        [Category("input"), VariableTypeAttribute(typeof(string)), PropertyIndexAttribute(2)]
        public VariableOrValueDataType changeRequestWorkflowId
        {
            get { return _changeRequestWorkflowId; }
            set
            {
                _changeRequestWorkflowId = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Adds no checks of its own, so empty inputs raise no reason here at design time.
        /// </summary>
        protected override LogicBase.Framework.InvalidReason[] RunValidation()
        {
            return base.RunValidation();
        }

        #region IStorable Members

        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);

            stream.AddValue("_exchangeQueueName", _exchangeQueueName);
            stream.AddValue("_changeTaskId", _changeTaskId);
            stream.AddValue("_changeRequestWorkflowId", _changeRequestWorkflowId);
        }

        /// <summary>
        /// Reads the same three keys that WriteToStream writes, each without a ContainsValue check.
        /// </summary>
        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {
            base.ReadFromStream(stream);

            _exchangeQueueName = (VariableOrValueDataType)stream.GetValue("_exchangeQueueName", typeof(VariableOrValueDataType));
            _changeTaskId = (VariableOrValueDataType)stream.GetValue("_changeTaskId", typeof(VariableOrValueDataType));
            _changeRequestWorkflowId = (VariableOrValueDataType)stream.GetValue("_changeRequestWorkflowId", typeof(VariableOrValueDataType));
        }

        #endregion

        #region IMultiPathComponent Members

        /// <summary>
        /// Only Done is offered, so every non-throwing run continues on the same connection.
        /// </summary>
        public override string[] GetConnectionPaths()
        {
            return new string[] { DonePath };
        }

        /// <summary>
        /// The update returns nothing, so once the call completes Run returns Done. Exceptions are
        /// logged at debug level and rethrown.
        /// </summary>
        public override string Run(IData data)
        {
            try
            {
                string sExchangeQueueName = (string)exchangeQueueName.GetValue(data);
                string sChangeTaskId = (string)changeTaskId.GetValue(data);
                string sChangeRequestWorkflowId = (string)changeRequestWorkflowId.GetValue(data);

                ChangeRequestDBComponents.AddChangeTaskIdToChange(
                    sExchangeQueueName,
                    sChangeTaskId,
                    sChangeRequestWorkflowId);

                return DonePath;
            }
            catch (Exception err)
            {
                LogDebug(data, err.Message);
                throw;
            }
        }

        #endregion

        #region IMultiPathDataAdded Members

        /// <summary>
        /// Returns an empty array for every path, because this component adds no variables.
        /// </summary>
        public DataDefinition[] GetAddedData(string path)
        {
            List<DataDefinition> definitions = new List<DataDefinition>();

            return definitions.ToArray();
        }

        #endregion
    }
}
