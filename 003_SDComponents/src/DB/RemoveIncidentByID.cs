/*
 * Removes an exchange entry by a plain string ID and routes the process by whether that entry
 * existed. Unlike the object-based variant, Run takes the ID directly from the ObjectId input,
 * evaluated against the process data, and passes it to the exchange as is. The string Run returns
 * is one of the two path names that GetConnectionPaths lists. The two inputs persist by key
 * through WriteToStream and ReadFromStream.
 */
namespace SD.Components.DB {
    using System;
    using System.ComponentModel;
    using LogicBase.Core;
    using LogicBase.Core.Data;
    using LogicBase.Core.Data.DataTypes;
    using LogicBase.Core.Licensing.New.Attributes;
    using LogicBase.Framework;
    using LogicBase.Core.Messaging;
    using LogicBase.Core.PropertySheets;
    using LogicBase.Core.Messaging.Implementations;
    using Brareza.ServiceDesk.Data;

    [ComponentCategory("ServiceDesk.Data.Incidents")]
    [PropertyPageJoinAttribute("Inputs", "Definition", "Message ID")]
    [ServiceContext("ServiceDesk")]
    public class RemoveIncidentByID : AbstractMultiPathProcessComponent, IStorable {

        private const string OBJECT_EXISTS_PATH = "Found";
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(String), "lme://server[:port]/queueName");
        private VariableOrValueDataType _objectId;

        [ComponentUsage("The message exchange to send this message to.")]
        [PropertyIndex(0)]
        [VariableType(typeof(string))]
        [Category("Inputs")]
        public VariableOrValueDataType ExchangeConnectionString {
            get { return _exchangeConnectionString; }
            set {
                _exchangeConnectionString = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// This input is declared as a string variable, which matches the string cast applied to
        /// its value in Run.
        /// </summary>
        [Category("Inputs")]
        [VariableOrValueNotEmptyRule()]
        [PropertyIndex(2)]
        [VariableType(typeof(string))]
        public VariableOrValueDataType ObjectId {
            get { return _objectId; }
            set {
                _objectId = value;
                IsValid(true);
            }
        }

        public override string Run(IData data) {
            string exchangeString = (string)_exchangeConnectionString.GetValue(data);
            IMessageExchange exchange = MessageExchangeFactory.GetExchange(exchangeString);

            // A value that is not a string throws InvalidCastException at this cast, while a null
            // reference passes the cast and goes to Contains unchanged.
            string id = (string)ObjectId.GetValue(data);
            // Checking Contains first means Remove is called only for an ID the exchange reports.
            // Any other ID returns Not Found and removes nothing.
            if (exchange.Contains(id)) {
                exchange.Remove(id);
                return OBJECT_EXISTS_PATH;
            }

            return OBJECT_DOES_NOT_EXISTS_PATH;
        }

        public override string[] GetConnectionPaths() {
            return new string[] { OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH };
        }

        /// <summary>
        /// The stream keys mirror the field names and must match the keys read back in
        /// ReadFromStream.
        /// </summary>
        public override void WriteToStream(ObjectWriteStream info) {
            base.WriteToStream(info);
			info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("_objectId", _objectId);
        }

        public override void ReadFromStream(ObjectReadStream info) {
            base.ReadFromStream(info);
			_exchangeConnectionString = (VariableOrValueDataType)info.GetValue("_exchangeConnectionString", typeof(VariableOrValueDataType));
            _objectId = (VariableOrValueDataType)info.GetValue("_objectId", typeof(VariableOrValueDataType));
        }
    }
}
