/*
 * Looks up a ChangeRequest by tracking ID through a message exchange. Run resolves the exchange
 * from the connection string input and queries for objects whose tracking_id equals the TrackingID
 * input. On a match it stores the first one in the variable named by ResultVariable. The Found and
 * Not Found exits are fixed, and GetAddedData declares the result variable only for Found.
 * WriteToStream and ReadFromStream persist the three settings by key, so the key strings in both
 * must stay identical.
 */
using System;
using System.Collections.Generic;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.PropertySheets;
using LogicBase.Framework;
using Brareza.ServiceDesk.Data;
using LogicBase.Components;

namespace SD.Components.DB
{
    [ComponentCategory("ServiceDesk.Data.Changes")]
    [LogicBase.Core.Licensing.New.Attributes.ServiceContext("ServiceDesk")]
    public class GetChangeByTrackingID : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        /// <summary>
        /// Exit names used by Run, GetConnectionPaths and GetAddedData; the space in "Not Found" is
        /// part of the name.
        /// </summary>
        private const string OBJECT_EXISTS_PATH = "Found";
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";

        private VariableOrValueDataType _trackingID = new VariableOrValueDataType(typeof(string));
        [System.ComponentModel.Category("Inputs")]
        [VariableType(typeof(string))]
        public VariableOrValueDataType TrackingID {
            get { return this._trackingID; }
            set {
                this._trackingID = value;
                this.IsValid(true);
            }
        }

        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");
        [ComponentUsage("The message exchange to send this message to.")]
        [VariableType(typeof(string))]
        [System.ComponentModel.Category("Inputs")]
        [PropertyIndex(0)]
        public VariableOrValueDataType ExchangeConnectionString {
            get { return _exchangeConnectionString; }
            set {
                _exchangeConnectionString = value;
                this.IsValid(true);
            }
        }

        private string _resultVariable;
        [System.ComponentModel.Category("Outputs")]
        [VariableType(typeof(ChangeRequest), false, true)]
        [System.ComponentModel.Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ResultVariable {
            get { return _resultVariable; }
            set {
                _resultVariable = value;
                this.IsValid(true);
            }
        }
        #region implement abstract methods

        public override string Run(IData data) {
            string confString = (string)_exchangeConnectionString.GetValue(data);
            // The direct cast throws InvalidCastException if the factory returns an exchange of
            // another type, and GetObjectsWhere is only reachable through this type.
            RelationalMapperExchange connection = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(confString);
            // The TrackingID value is passed as evaluated, with no cast to string, and compared
            // for equality against the tracking_id field.
            WhereCondition whereCondition = new FieldWhereCondition("tracking_id", MessageQueryAttributeQueryType.eq, _trackingID.GetValue(data));
            Array result = connection.GetObjectsWhere(typeof(ChangeRequest), whereCondition);

            // A null array and an empty array both lead to Not Found, and the result variable is
            // then not assigned by this call.
            if (result == null || result.Length <= 0)
                return OBJECT_DOES_NOT_EXISTS_PATH;

            // Only element 0 is kept; for example, a result of length 2 stores index 0, drops the
            // other and returns Found.
            data[this.ResultVariable] = result.GetValue(0);
            return OBJECT_EXISTS_PATH;
        }

        /// <summary>
        /// Returns an empty array on Not Found or when no result name is set.
        /// </summary>
        public DataDefinition[] GetAddedData(string path) {
            if ((path == OBJECT_EXISTS_PATH) && !String.IsNullOrEmpty(this.ResultVariable))
            {
                DataDefinition[] output = new DataDefinition[]
                {
                    new DataDefinition(this.ResultVariable, typeof(ChangeRequest), false)
                };
                return output;
            }

            return new DataDefinition[0];
        }

        /// <summary>
        /// Passes through the base reasons only, treating a null from the base as none; no input of
        /// this class is checked here.
        /// </summary>
        protected override InvalidReason[] RunValidation() {
            InvalidReason[] stdReasons = base.RunValidation();
            List<InvalidReason> reasons = new List<InvalidReason>();
            if (stdReasons != null) reasons.AddRange(stdReasons);
            return reasons.ToArray();
        }
        /// <summary>
        /// Both exits are listed regardless of any setting.
        /// </summary>
        public override string[] GetConnectionPaths() {
            return new string[]
            {
                OBJECT_EXISTS_PATH,
                OBJECT_DOES_NOT_EXISTS_PATH
            };
        }
        #endregion

        #region implement abstract methods
        /// <summary>
        /// Values are fetched by key, so the read order need not match WriteToStream, but each key
        /// string must.
        /// </summary>
        public override void ReadFromStream(ObjectReadStream info) {
            base.ReadFromStream(info);
            this._exchangeConnectionString = info.GetValue<VariableOrValueDataType>("_exchangeConnectionString");
            this._resultVariable = info.GetString("_resultVariable");
            this._trackingID = info.GetValue<VariableOrValueDataType>("_trackingID");
        }

        public override void WriteToStream(ObjectWriteStream info) {
            base.WriteToStream(info);
            info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("_resultVariable", _resultVariable);
            info.AddValue("_trackingID", _trackingID);
        }
        #endregion
    }
}
