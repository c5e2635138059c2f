/*
 * Loads every recurring change request held by a relational mapper exchange and routes the
 * workflow down Found or Not Found. Run resolves the connection string against the workflow data
 * and asks the exchange for all objects of the RecurringChangeRequest type. It stores the returned
 * array under the result variable only when the array has at least one element. GetAddedData
 * mirrors this by declaring that variable only for the Found path and only when a name is set.
 * RunValidation passes through the base class reasons, and the two settings are persisted under
 * matching stream keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using LogicBase;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.PropertySheets;
using LogicBase.Framework;
using SD.DataTypesCore.Data.Change;
using LogicBase.Core.Licensing.New.Attributes;

namespace SD.Components.DB
{
    [ServiceContext("ServiceDesk")]
    [ComponentCategory("ServiceDesk.Data.Changes.Recurring")] // What category should the component fall in the toolbox?
    public class GetAllRecurringChanges : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");
        /// <summary>
        /// Has no initial value, so it stays null until set in the designer or loaded from a
        /// stream; with no name, GetAddedData declares nothing.
        /// </summary>
        private string _resultVariable;
        private const string OBJECT_EXISTS_PATH = "Found";
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";

        #region Properties

        [Category("Inputs")]
        [ComponentUsage("The message exchange to send this message to.")]
        [VariableType(typeof(string))]
        [PropertyIndex(0)]
        public VariableOrValueDataType ExchangeConnectionString
        {
            get { return _exchangeConnectionString; }
            set { _exchangeConnectionString = value; IsValid(true); }
        }

        [Category("Outputs")]
        [VariableType(typeof(RecurringChangeRequest), true, true)] //what kind of data type is this variable
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))] //set up so the user can bind a variable to the property
        public string ResultVariable
        {
            get { return _resultVariable; }
            set { _resultVariable = value; IsValid(true); }
        }

        #endregion

        public override string Run(IData data)
        {
            List<ExchangeAttributeQuery> attQuery = new List<ExchangeAttributeQuery>();
            string exchangeConnenctionString = (string)_exchangeConnectionString.GetValue(data);

            // The exchange must be a RelationalMapperExchange; any other kind fails this cast with
            // InvalidCastException.
            RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(exchangeConnenctionString);
            System.Array results = exchange.GetAllObjects(typeof(RecurringChangeRequest));

            //if we found some changes put them into our data spot and return found
            if (results != null && results.Length > 0)
            {
                data[ResultVariable] = results;
                return OBJECT_EXISTS_PATH;
            }
            //we didn't find our changes
            return OBJECT_DOES_NOT_EXISTS_PATH;
        }
        public DataDefinition[] GetAddedData(string path)
        {
            if (path == OBJECT_EXISTS_PATH && !string.IsNullOrEmpty(ResultVariable))
            {
                return new DataDefinition[] { new DataDefinition(ResultVariable, typeof(RecurringChangeRequest), true) };
            }
            return new DataDefinition[0];
        }
        protected override InvalidReason[] RunValidation()
        {
            // The base reasons may be null, which is why they are copied into the list only when
            // present.
            InvalidReason[] otherRetVal = base.RunValidation();

            System.Collections.Generic.List<InvalidReason> retVal = new System.Collections.Generic.List<InvalidReason>();
            if (otherRetVal != null)
                retVal.AddRange(otherRetVal);
            // Returns the base reasons unchanged, or an empty array when the base returned null.
            return retVal.ToArray();
        }
        public override string[] GetConnectionPaths()
        {
            // These names must equal the strings Run returns.
            return new string[] { OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH };
        }

        #region Serialization
        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream info)
        {
            base.ReadFromStream(info);
            _exchangeConnectionString = info.GetValue<VariableOrValueDataType>("_exchangeConnectionString");
            // Keys must match those written in WriteToStream.
            _resultVariable = info.GetString("_resultVariable");
        }

        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("_resultVariable", _resultVariable);
        }
        #endregion
    }
}
