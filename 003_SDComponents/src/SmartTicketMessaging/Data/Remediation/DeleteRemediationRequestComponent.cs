/*
 * Deletes one stored remediation request from a message exchange. Run resolves the exchange name
 * from StorageQueueName and casts the exchange returned by MessageExchangeFactory to
 * RelationalMapperExchange. It removes the entry for RemediationRequestId only when the exchange
 * contains it, so an unknown ID leaves the exchange unchanged. Both inputs are saved under stream
 * keys that match their field names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using LogicBase.Core;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Framework;
using LogicBase.Core.Data;
using LogicBase.Components.Default;
using SD.Data.Definitions;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using Alvovio.SymQ;

namespace SD.Components.ExchangeComponents.Remediation
{
    [ComponentCategory("ServiceDesk.Data.Remediation")]
    [ComponentName("Delete Remediation Request")]
    [ServiceContext("ServiceDesk")]
    public class DeleteRemediationRequestComponent : AbstractSinglePathProcessComponent
    {
        /// <summary>
        /// Both inputs start as string-typed values, so a new component has non-null inputs before
        /// any settings are read from a stream.
        /// </summary>
        VariableOrValueDataType storageQueueName = new VariableOrValueDataType(typeof(string));
        VariableOrValueDataType remediationRequestId = new VariableOrValueDataType(typeof(string));

        [PropertyIndex(0)]
        [Category("Inputs")]
        [VariableOrValueNotEmptyRule]
        [VariableType(typeof(String))]
        [ComponentUsage("The message exchange to send this message to.")]
        public VariableOrValueDataType StorageQueueName
        {
            get { return storageQueueName; }
            set { storageQueueName = value; }
        }

        [Category("Inputs")]
        [VariableOrValueNotEmptyRule]
        [VariableType(typeof(string), false, false)]
        public VariableOrValueDataType RemediationRequestId
        {
            get { return remediationRequestId; }
            set { remediationRequestId = value; }
        }

        #region Serialization

        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("storageQueueName", this.storageQueueName);
            info.AddValue("remediationRequestId", this.remediationRequestId);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            // Reading replaces the default values created in the field initializers.
            this.storageQueueName = info.GetValue<VariableOrValueDataType>("storageQueueName");
            this.remediationRequestId = info.GetValue<VariableOrValueDataType>("remediationRequestId");
        }

        #endregion

        #region Component Overrides

        public override void Run(IData data)
        {
            string queueName = StorageQueueName.GetString(data);
            // The cast throws if the named exchange is of any other kind.
            RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(queueName);
            // The ID is evaluated twice, once for the check and once for the removal.
            if (exchange.Contains(RemediationRequestId.GetString(data)))
                exchange.Remove(RemediationRequestId.GetString(data));
        }

        #endregion
    }
}
