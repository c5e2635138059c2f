/*
 * Sets the task ID on a Service Desk problem record. At run time it resolves the exchange
 * connection string, the problem tracking ID and the task ID against the workflow data. It then
 * issues a single update against the ServiceDeskProblemManagement table through a relational
 * mapper exchange. Its three inputs are persisted through the WriteToStream and ReadFromStream
 * pair, which must use the same keys.
 */
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Logging;
using LogicBase.Core.Licensing;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Framework;
using LogicBase.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SD.Components.ExchangeComponents
{
    [PropertyPageJoin("Inputs", new string[] { "Definition", "Message ID" })]
	[global::LogicBase.Core.ComponentCategory("ServiceDesk.Data.Problems")]
    [ServiceContext("ServiceDesk")]
    public class AddProblemTaskIDToProblem : AbstractSinglePathProcessComponent
    {
        // Run resolves this value and passes it to MessageExchangeFactory.GetExchange, then casts
        // the result to RelationalMapperExchange, so a connection naming any other exchange type
        // makes Run throw InvalidCastException.
        [Category("Inputs")]
		[VariableType(typeof(string))]
        [PropertyIndex(0)]
        [ComponentUsage("The message exchange to send this message to.")]
        public VariableOrValueDataType ExchangeConnectionString
        {
            get
            {
                return _exchangeConnectionString;
            }
            set
            {
                _exchangeConnectionString = value; 
				IsValid(true);
            }
        }

        private VariableOrValueDataType _exchangeConnectionString =
			new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");

        private VariableOrValueDataType problemTrackingID;

        // Picks the rows to update: Run compares it for equality against the tracking_id column.
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [VariableOrValueNotEmptyRule]
        [PropertyIndex(2)]
        public VariableOrValueDataType ProblemTrackingID
        {
            get { return problemTrackingID; }
            set 
            {
                problemTrackingID = value;
                IsValid(true);
            }
        }
        private VariableOrValueDataType problemTaskID;

        // The value Run writes into the task_id column of every row the tracking ID matches.
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [VariableOrValueNotEmptyRule]
        [PropertyIndex(2)]
        public VariableOrValueDataType ProblemTaskID
        {
            get { return problemTaskID; }
            set 
            {
                problemTaskID = value;
                IsValid(true);
            }
        }

        public override void Run(IData data)
        {
            List<ExchangeAttributeQuery> query = new List<ExchangeAttributeQuery>();

            // Each input is resolved against the current data and cast to string, so an input
            // whose value is not a string throws InvalidCastException here, before any query runs.
            string connectionString = (string)_exchangeConnectionString.GetValue(data);
            string problem_tracking_id = (string)ProblemTrackingID.GetValue(data);
            string problem_task_id = (string)ProblemTaskID.GetValue(data);
            RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(connectionString);

            //set the task_id = @problem_task
            FieldSetValue[] updateFields = new FieldSetValue[] {
                new FieldSetValue("task_id", problem_task_id)     
            };

            // The where set holds only this one equality test, so the update reaches exactly the
            // rows whose tracking_id equals the resolved ID.
            AndWhereSet where = new AndWhereSet(
                new FieldWhereCondition("tracking_id", MessageQueryAttributeQueryType.Equals, problem_tracking_id)
            );

            exchange.RunUpdateQuery(new UpdateStatement("ServiceDeskProblemManagement", updateFields, where));

        }

        // The keys written here are the keys ReadFromStream looks up; renaming one on only one
        // side loses that value when the component is loaded.
        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);

            info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("problemTrackingID", problemTrackingID);
            info.AddValue("problemTaskID", problemTaskID);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);

            // Replaces the field initializer's default with the stored value, so a loaded
            // component keeps its saved connection string.
            _exchangeConnectionString =
                (VariableOrValueDataType)info.GetValue(
                "_exchangeConnectionString",
                typeof(VariableOrValueDataType));
            problemTrackingID = (VariableOrValueDataType)info.GetValue(
                "problemTrackingID",
                typeof(VariableOrValueDataType));
            problemTaskID = info.GetValue<VariableOrValueDataType>("problemTaskID");
        }
    }
}
