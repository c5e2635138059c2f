/*
 * Updates the task_id column in the ServiceDeskIncidentManagement table for rows whose tracking_id
 * equals an evaluated incident tracking ID. Run evaluates the connection string, tracking ID and
 * task ID against the current data. It resolves the connection string to a
 * RelationalMapperExchange and issues one update statement built from those three values. The
 * three inputs are persisted and restored under matching keys by WriteToStream and ReadFromStream.
 */
using System.ComponentModel;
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
    /// Sets the task ID of the incident with the given tracking ID in the ServiceDeskDatabase.
    /// </summary>
    [ComponentCategory("ServiceDesk.Data.Incidents"), ServiceContext("ServiceDesk")]
    [PropertyPageJoin("Inputs", new[] { "Definition", "Message ID" })]
    public class AddIncidentTaskIDToIncident : AbstractSinglePathProcessComponent {

        // Starts as a literal string. Run casts the evaluated value to string and requires the
        // factory to return a RelationalMapperExchange, since the cast in Run throws otherwise.
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");

        [VariableType(typeof (string))]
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
                // Reassigning any input reruns IsValid so the component's validity follows the
                // change immediately.
                IsValid();
            }
        }

        // Stays null until assigned by the setter or ReadFromStream, so it must be set before Run
        // dereferences it.
        private VariableOrValueDataType incidentTrackingID;
        [Category("Inputs")]
        [PropertyIndex(2)]
        [VariableOrValueNotEmptyRule]
        [VariableType(typeof (string))]
        public VariableOrValueDataType IncidentTrackingID
        {
            get { return incidentTrackingID; }
            set
            {
                incidentTrackingID = value;
                IsValid();
            }
        }

        private VariableOrValueDataType incidentTaskID;
        [Category("Inputs")]
        [PropertyIndex(2)]
        [VariableOrValueNotEmptyRule]
        [VariableType(typeof (string))]
        public VariableOrValueDataType IncidentTaskID
        {
            get { return incidentTaskID; }
            set
            {
                incidentTaskID = value;
                IsValid();
            }
        }

        public override void Run(IData data)
        {
            // evaluate variable or value types
            string connectionString = (string) _exchangeConnectionString.GetValue(data);
            // Both IDs are cast directly to string, so a bound variable of another type throws
            // InvalidCastException here.
            string incidentTrackingIDString = (string) incidentTrackingID.GetValue(data);
            string incidentTaskIDString = (string) incidentTaskID.GetValue(data);

            RelationalMapperExchange exchange = (RelationalMapperExchange) MessageExchangeFactory.GetExchange(connectionString);

            // task_id is the only column written, and the evaluated string is stored as given.
            FieldSetValue[] fieldSetValues = new FieldSetValue[]
            {
                new FieldSetValue("task_id", incidentTaskIDString)
            };
            
            // The single equality condition on tracking_id is the only thing limiting which rows
            // the update touches; an unknown tracking ID changes nothing.
            AndWhereSet andWhere = new AndWhereSet(
                    new WhereCondition[]
                    {
                        new FieldWhereCondition("tracking_id", MessageQueryAttributeQueryType.Equal,
                                                incidentTrackingIDString)
                    });

            exchange.RunUpdateQuery(new UpdateStatement("ServiceDeskIncidentManagement",
                                                        fieldSetValues, andWhere));
        }

        public override void WriteToStream(ObjectWriteStream info)
        {
            // The base state is written first, then the three inputs under keys that
            // ReadFromStream must use verbatim.
            base.WriteToStream(info);
            info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("incidentTrackingID", incidentTrackingID);
            info.AddValue("incidentTaskID", incidentTaskID);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);

            // The cast-based and generic GetValue calls both restore VariableOrValueDataType
            // instances.
            _exchangeConnectionString = (VariableOrValueDataType)info.GetValue("_exchangeConnectionString", typeof(VariableOrValueDataType));
            incidentTrackingID = (VariableOrValueDataType)info.GetValue("incidentTrackingID", typeof (VariableOrValueDataType));
            incidentTaskID = info.GetValue<VariableOrValueDataType>("incidentTaskID");
        }
    }
}
