/*
 * Saves service desk incident objects by putting each one on a message exchange as a message
 * payload. Run resolves the connection string against the current workflow data, gets the exchange
 * from the factory, evaluates the designer-built array of incidents and puts one message per
 * element. The code itself makes no choice between insert and update. The property setters rerun
 * validation, and WriteToStream and ReadFromStream persist the settings under matching key names.
 */
using System;
using System.ComponentModel;
using LogicBase;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.Builders;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Delivery;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.ResourceHandlers;
using LogicBase.Framework;
using LogicBase.Core.Messaging.Implementations;
using Brareza.ServiceDesk.Data;
using LogicBase.Core.Licensing.New.Attributes;

namespace SD.Components.DB
{
    /// <summary>
    /// This component inserts or updates an object in the database.
    /// </summary>
    [ServiceContext("ServiceDesk")]
    [ComponentCategory("ServiceDesk.Data.Incidents")]
    [PropertyPageJoin("Inputs", new String[] { "Definition", "Message ID" })]
    public class InsertOrUpdateIncident : AbstractSinglePathProcessComponent, IStorable
    {
        // The default text only shows the expected form: lme scheme, server, optional port and
        // queue name.
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");

        private System.Type _dataType = typeof(ServiceDeskIncident);
        private ArrayBuilderDataType _itemsToInsert;

        #region properties

        [Category("Inputs")]
        [ComponentUsage("The message exchange to send this message to.")]
        [VariableType(typeof(string))]
        [PropertyIndex(0)]
        public VariableOrValueDataType ExchangeConnectionString
        {
            get { return _exchangeConnectionString; }
            set { _exchangeConnectionString = value; IsValid(true); }
        }

        [Category("Inputs")]
        [VariableType(typeof(Brareza.ServiceDesk.Data.ServiceDeskIncident), true)]
        [PropertyIndex(2)]
        [ArrayBuilderNotEmptyRule]
        public ArrayBuilderDataType ItemsToInsert
        {
            get { return _itemsToInsert; }
            // Setting the builder reruns validation, so the attribute rules on this property,
            // including the not-empty rule, are checked again.
            set { _itemsToInsert = value; IsValid(true); }
        }
        #endregion

        public override void Run(IData data)
        {
            string exchangeConnectionString = (string)_exchangeConnectionString.GetValue(data);
            IMessageExchange messageExchange = LogicBase.Core.Messaging.MessageExchangeFactory.GetExchange(exchangeConnectionString);
            // An empty array puts no messages, and the component simply finishes.
            Array results = ItemsToInsert.GetValue(data);

            //Loop through all objects and save them to exchange
            foreach (AbstractRelationalMappingObject result in results)
            {
                // Each object gets a new message, so three incidents produce three separate Put
                // calls.
                Message messageOut = new Message();
                messageOut.PayLoad = result;
                messageExchange.Put(messageOut);
            }
        }

        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("_itemsToInsert", this._itemsToInsert);
            info.AddValue("_exchangeConnectionString", this._exchangeConnectionString);

            info.AddValue("_dataType", this._dataType);
        }

        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream info)
        {
            base.ReadFromStream(info);

            // Values are fetched by key, so the read order need not match the write order, but the
            // key strings must match WriteToStream exactly.
            _dataType = (Type)info.GetValue("_dataType", typeof(Type));
            _itemsToInsert = (ArrayBuilderDataType)info.GetValue("_itemsToInsert", typeof(ArrayBuilderDataType));
            this._exchangeConnectionString = (VariableOrValueDataType)info.GetValue("_exchangeConnectionString", typeof(VariableOrValueDataType));
        }
    }
}
