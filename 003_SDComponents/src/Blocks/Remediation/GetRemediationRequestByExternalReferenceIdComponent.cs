/*
 * Looks up a remediation request in a relational-mapper message exchange by its
 * ExternalReferenceId field and stores the first match in a workflow variable. Run resolves the
 * queue name and the reference id against the current workflow data, queries the exchange, and
 * either writes the found object or throws when nothing matches. The three configured values are
 * saved and restored under fixed keys by WriteToStream and ReadFromStream. GetAddedData declares
 * the output variable so later workflow steps can see its name and type. Because the component has
 * a single path, a missing record stops the flow with an exception instead of taking another
 * route.
 */
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;
using System;
using System.ComponentModel;
using System.Text;
using SD.DataTypesCore.Data.Remediation;
using SD.DataTypesCore.Data.DataDefinitions;

namespace Alvovio.Workflow.Integrations.CCS.Remediation.Core.Components
{
    [Serializable]
    [ComponentName("Get Remediation Request By External Reference ID")]
    [ComponentCategory("ServiceDesk.Data.Remediation")]
    [ServiceContext("ServiceDesk")]
    public class GetRemediationRequestByExternalReferenceIdComponent : AbstractSinglePathProcessComponent, ISinglePathDataAdded
    {
        #region Variables
        /// <summary>
        /// Both inputs are string-typed variable-or-value holders, resolved against the IData
        /// passed to each Run rather than fixed at design time.
        /// </summary>
        private VariableOrValueDataType _storageQueueName = new VariableOrValueDataType(typeof(string));
        private VariableOrValueDataType _externalReferenceId = new VariableOrValueDataType(typeof(string));
        /// <summary>
        /// Default output variable name; GetAddedData reads this field directly, so changing it
        /// also changes the declared output.
        /// </summary>
        private string _remediationRequestObjectVariableName = "RemediationRequest";
        #endregion

        #region Properties
        /// <summary>
        /// the exchange to use
        /// </summary>
        [PropertyIndex(0)]
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [ComponentUsage("The message exchange to send this message to.")]
        [VariableOrValueNotEmptyRule]
        public VariableOrValueDataType StorageQueueName
        {
            get
            {
                return this._storageQueueName;
            }
            set
            {
                this._storageQueueName = value;
            }
        }
        /// <summary>
        /// the external reference id to look up
        /// </summary>
        [Category("Inputs")]
        [VariableType(typeof(string), false, false)]
        [VariableOrValueNotEmptyRule]
        public VariableOrValueDataType ExternalReferenceId
        {
            get
            {
                return this._externalReferenceId;
            }
            set
            {
                this._externalReferenceId = value;
            }
        }

        /// <summary>
        /// the variable name where the found remediation request will be stored
        /// </summary>
        [Category("Outputs")]
        [VariableType(typeof(RemediationRequest), false, true)]
        [StringNotEmptyRule()]
        public string RemediationRequestVariableName
        {
            get
            {
                return this._remediationRequestObjectVariableName;
            }
            set
            {
                this._remediationRequestObjectVariableName = value;
            }
        }
        #endregion

        #region Run
        /// <summary>
        /// Precondition: the resolved queue name must yield an exchange that is a
        /// RelationalMapperExchange, otherwise the cast throws InvalidCastException before any
        /// query runs.
        /// </summary>
        public override void Run(IData data)
        {
            string queueName = StorageQueueName.GetString(data);
            RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(queueName);
            // Equality filter on the ExternalReferenceId field, using the resolved value as
            // returned by GetValue without converting it to a string.
            WhereCondition referenceIdCondition = new FieldWhereCondition("ExternalReferenceId", MessageQueryAttributeQueryType.Equals, ExternalReferenceId.GetValue(data));

            Array remediationRequests = exchange.GetObjectsWhere(typeof(RemediationRequest), new WhereCondition[] { referenceIdCondition });
            // A null result and an empty array are both treated as not found; when several records
            // match, only index 0 is kept, in whatever order the exchange returned them.
            if (remediationRequests != null && remediationRequests.Length > 0)
            {
                data[RemediationRequestVariableName] = remediationRequests.GetValue(0);
            }
            else
            {
                // The reference id is resolved a second time here only to put it in the error
                // message.
                throw new Exception("No Remediation Request was found with the provided external reference id [" + ExternalReferenceId.GetValue(data) + "]");
            }
        } 
        #endregion

        #region Serialization

        /// <summary>
        /// Keys written here must match those read in ReadFromStream; the base state is written
        /// first so that both methods handle it in the same order.
        /// </summary>
        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("storageQueueName", StorageQueueName);
            info.AddValue("externalReferenceId", ExternalReferenceId);
            info.AddValue("remediationRequestVariableName", _remediationRequestObjectVariableName);
        }

        /// <summary>
        /// Mirrors WriteToStream key for key; values go through the property setters, which only
        /// assign the backing fields.
        /// </summary>
        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            StorageQueueName = info.GetValue<VariableOrValueDataType>("storageQueueName");
            ExternalReferenceId = info.GetValue<VariableOrValueDataType>("externalReferenceId");
            RemediationRequestVariableName = info.GetString("remediationRequestVariableName");
        }

        #endregion


        #region ISinglePathDataAdded Members

        /// <summary>
        /// The false flag matches the single object Run stores, whereas the list components pass
        /// true for the arrays they store.
        /// </summary>
        public DataDefinition[] GetAddedData()
        {
            return new DataDefinition[] { new DataDefinition(_remediationRequestObjectVariableName, typeof(RemediationRequest), false) };
        }

        #endregion
    }
}
