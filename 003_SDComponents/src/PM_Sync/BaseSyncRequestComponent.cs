/*
 * Base for workflow components that work with a message exchange chosen by name at run time. The
 * Exchange property holds a variable-or-value that is saved under the key "_mxConnection".
 * GetExchange evaluates that value against the current process data as a string and asks
 * MessageExchangeFactory for the matching exchange. The subclasses in this namespace call
 * GetExchange from their Run methods.
 */
using LogicBase.Core;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Framework;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data;
using LogicBase.Components.Default;
using LogicBase.Core.Messaging;
using LogicBase.Core.PropertySheets;
using System.ComponentModel;

namespace SD.Components.ExchangeComponents.PMSync
{
    [ServiceContext("ServiceDesk")]
    public abstract class BaseSyncRequestComponent : AbstractSinglePathProcessComponent
    {
        protected static LogicBase.Framework.Log LOG = new Log("Send Sync Request Component");

        VariableOrValueDataType exchange;

        #region Reader/Writer Methods

        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            // The stored key differs from the property name, and ReadFromStream must read the same
            // key or saved components lose their exchange setting.
            info.AddValue("_mxConnection", exchange);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            exchange = info.GetValue<VariableOrValueDataType>("_mxConnection");
        }

        #endregion

        [PropertyIndex(0)]
        [VariableOrValueNotEmptyRule]
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [ComponentUsage("The message exchange to send this message to.")]
        public VariableOrValueDataType Exchange
        {
            get { return exchange; }
            set { exchange = value; }
        }

        public IMessageExchange GetExchange(IData data)
        {
            // The exchange is looked up on every call, so a variable-bound Exchange can point to a
            // different exchange on each run. The cast requires the resolved value to be a string.
            return MessageExchangeFactory.GetExchange((string)exchange.GetValue(data));
        }
    }
}
