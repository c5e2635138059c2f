/*
 * Looks up a ServiceDeskIncident whose tracking_id equals an evaluated tracking ID and routes the
 * flow on the outcome. Run resolves the connection string to a RelationalMapperExchange and
 * queries it for matching objects. On a hit, Run stores the first object in the data under
 * ResultVariable and returns the "Found" path; otherwise it returns "Not Found".
 * GetConnectionPaths advertises both paths, and GetAddedData tells the designer that
 * ResultVariable gains a value only on "Found". The four settings round-trip through WriteToStream
 * and ReadFromStream under matching keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Brareza.ServiceDesk.Data;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.PropertySheets;
using LogicBase.Framework;

namespace SD.Components.DB
{
    /// <summary>
    /// Queries the ServiceDeskDatabase and verifies if a message exists with the given filter.
    /// </summary>
    [ComponentCategory("ServiceDesk.Data.Incidents"), ServiceContext("ServiceDesk")]
    public class GetIncidentByTrackingID : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        /// <summary>
        /// Run returns these two strings, GetConnectionPaths lists them, and GetAddedData compares
        /// against the first, so all three stay consistent only by sharing these constants.
        /// </summary>
        private const string OBJECT_EXISTS_PATH = "Found";
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";

        [VariableType(typeof(string))]
        [Category("Inputs")]
        public VariableOrValueDataType TrackingID
        {
            get { return _trackingID; }
            set
            {
                _trackingID = value;
                IsValid();
            }
        }

        [Category("Search")]
        public MessageQueryType QueryType
        {
            get { return _queryType; }
            set
            {
                _queryType = value;
                IsValid();
            }
        }

        [VariableType(typeof(string))]
        [Category("Inputs")]
        [ComponentUsage("The message exchange to send this message to.")]
        [PropertyIndex(0)]
        public VariableOrValueDataType ExchangeConnectionString
        {
            get
            {
                return _exchangeConnectionString;
            }
            set
            {
                _exchangeConnectionString = value;
                IsValid();
            }
        }

        /// <summary>
        /// Starts typed as string with no value, so Run filters on whatever this evaluates to until
        /// it is configured.
        /// </summary>
        private VariableOrValueDataType _trackingID = new VariableOrValueDataType(typeof (string));
        private MessageQueryType _queryType = MessageQueryType.Equal;
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");
        private string _resultVariable;

        [Category("Outputs")]
        [VariableType(typeof(ServiceDeskIncident), false, true)]
        [Editor(typeof (LogicBase.Core.Data.TypeEditors.VariableTypeEditor),
            typeof (System.Drawing.Design.UITypeEditor))]
        public string ResultVariable
        {
            get { return _resultVariable; }
            set
            {
                _resultVariable = value;
                IsValid();
            }
        }

        public override string Run(IData data)
        {
            // evaluate variable or value types
            string connectionString = (string) _exchangeConnectionString.GetValue(data);

            RelationalMapperExchange exchange = (RelationalMapperExchange) MessageExchangeFactory.GetExchange(connectionString);

            // The evaluated tracking ID is passed through uncast, so a non-string variable still
            // reaches the query as-is.
            WhereCondition whereCondition = new FieldWhereCondition("tracking_id", MessageQueryAttributeQueryType.Equal,
                                                                    _trackingID.GetValue(data));

            Array results = exchange.GetObjectsWhere(typeof (ServiceDeskIncident), whereCondition);

            // A null or empty result takes the "Not Found" path and leaves ResultVariable
            // unassigned. With several matches, only element 0 is kept: three matching incidents
            // store just the first one returned.
            if (results != null && results.Length > 0)
            {
                data[_resultVariable] = results.GetValue(0);
                return OBJECT_EXISTS_PATH;
            }

            return OBJECT_DOES_NOT_EXISTS_PATH;
        }

        public DataDefinition[] GetAddedData(string path)
        {
            // For example, path "Found" with ResultVariable "inc" yields one definition of "inc"
            // as a ServiceDeskIncident. Any other path, or an empty variable name, yields an empty
            // array rather than null.
            if(path == OBJECT_EXISTS_PATH && string.IsNullOrEmpty(ResultVariable) == false)
            {
                return new DataDefinition[]{
                    new DataDefinition(ResultVariable, typeof(ServiceDeskIncident), false)
                };
            }
            return new DataDefinition[]{};
        }

        protected override InvalidReason[] RunValidation()
        {
            // The base reasons are copied into a new array, and a null from the base becomes an
            // empty array, so callers always receive an array.
            InvalidReason[] reasons = base.RunValidation();
            List<InvalidReason> reasonsList = new List<InvalidReason>();

            if (reasons != null)
                reasonsList.AddRange(reasons);

            return reasonsList.ToArray();
        }

        public override string[] GetConnectionPaths()
        {
            // The order here is the order in which the paths are offered to the designer.
            return new string[]{OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH};    
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);

            // The keys must match those in WriteToStream. The enum is read back through the
            // generic overload.
            _exchangeConnectionString = info.GetValue<VariableOrValueDataType>("_exchangeConnectionString");
            _resultVariable = info.GetString("_resultVariable");
            _queryType = info.GetValue<MessageQueryType>("_queryType");
            _trackingID = info.GetValue<VariableOrValueDataType>("_trackingID");
        }

        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("_resultVariable", _resultVariable);
            info.AddValue("_queryType", _queryType);
            info.AddValue("_trackingID", _trackingID);
        }
    }
}
