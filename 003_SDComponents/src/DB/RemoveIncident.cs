/*
 * Removes a stored incident from a message exchange and routes the process by whether it was found
 * there. Run evaluates the exchange connection string and the incident input against the current
 * process data, then resolves the exchange. It checks that the incident has been saved and has a
 * primary key, and uses that key as the entry ID to look up and remove. The string Run returns
 * names the outgoing path, and GetConnectionPaths lists both possible values. The inputs persist
 * through WriteToStream and ReadFromStream under matching string keys.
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
    public class RemoveIncident : AbstractMultiPathProcessComponent, IStorable {

        /// <summary>
        /// These are Run's return values, and GetConnectionPaths lists the same two constants, so
        /// renaming one changes both.
        /// </summary>
        private const string OBJECT_EXISTS_PATH = "Found";
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(String), "lme://server[:port]/queueName");

        private Type _dataType = typeof(ServiceDeskIncident);
        private VariableOrValueDataType _objectToRemove;

        [Category("Inputs")]
        [PropertyIndexAttribute(0)]
        [ComponentUsage("The message exchange to send this message to.")]
        [VariableType(typeof(string))]
        public VariableOrValueDataType ExchangeConnectionString {
            get { return _exchangeConnectionString; }
            set {
                _exchangeConnectionString = value;
                IsValid(true);
            }
        }

        [Category("Inputs")]
        [PropertyIndex(2)]
        [VariableType(typeof(ServiceDeskIncident), false)]
        [VariableOrValueNotEmptyRule()]
        public VariableOrValueDataType ObjectToRemove {
            get { return _objectToRemove; }
            set { _objectToRemove = value; IsValid(true); }
        }

        public override string Run(IData data) {
            string exchangeString = (string)_exchangeConnectionString.GetValue(data);
            IMessageExchange exchange = MessageExchangeFactory.GetExchange(exchangeString);

            // The input is cast to the mapping base type, so a value of any other type raises
            // InvalidCastException here, before anything is removed.
            AbstractRelationalMappingObject objToRemove = (AbstractRelationalMappingObject)ObjectToRemove.GetValue(data);
            // A new object is rejected before its key is examined, and both checks throw rather
            // than returning the Not Found path.
            if (objToRemove.NewObject)
                throw new Exception("Object to remove cannot be a New Object");
            if (string.IsNullOrEmpty(objToRemove.PrimaryKeyID))
                throw new Exception("Object to remove must have a PrimaryKey ID");
            // The primary key serves as the entry ID in the exchange. Contains is checked first,
            // so an absent ID takes the Not Found path without calling Remove.
            if (exchange.Contains(objToRemove.PrimaryKeyID)) {
                exchange.Remove(objToRemove.PrimaryKeyID);
                return OBJECT_EXISTS_PATH;
            }

            return OBJECT_DOES_NOT_EXISTS_PATH;
        }

        public override string[] GetConnectionPaths() {
            return new string[] { OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH };
        }

        /// <summary>
        /// Each key written here must match the key read back in ReadFromStream. The read order
        /// differs, but values are fetched by key.
        /// </summary>
        public override void WriteToStream(ObjectWriteStream info) {
            base.WriteToStream(info);
			info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("_dataType", _dataType);
            info.AddValue("_objectToRemove", _objectToRemove);
        }

        public override void ReadFromStream(ObjectReadStream info) {
            base.ReadFromStream(info);
            _dataType = (Type)info.GetValue("_dataType", typeof(Type));
			_exchangeConnectionString = (VariableOrValueDataType)info.GetValue("_exchangeConnectionString", typeof(VariableOrValueDataType));
            _objectToRemove = (VariableOrValueDataType)info.GetValue("_objectToRemove", typeof(VariableOrValueDataType));
        }
    }
}
