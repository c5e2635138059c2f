/*
 * Links an incident to a problem by writing the problem's tracking ID into the
 * problem_ticket_tracking_id column of the ServiceDeskIncidentManagement row whose tracking_id
 * matches the incident's. Run resolves the three configured inputs against the current process
 * data, gets a relational-mapper exchange from the resolved connection string, and issues one
 * UPDATE that returns nothing. The component has a single outgoing path, so Run returns no path
 * name and adds no variables to the process data. The three settings are saved and restored by
 * WriteToStream and ReadFromStream under matching keys, with the base class data handled first in
 * both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services.Protocols;

using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.Messaging.SemanticModels.DataModels;
using LogicBase.Core.Licensing.New;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Security;
using LogicBase.Core.SplitApps.Registering;
using LogicBase.Framework;
using LogicBase.Framework.Collections;
using LogicBase.Framework.ConfigurationManager;
using LogicBase.Components;
using LogicBase.Components.ActiveDirectory;
using LogicBase.Components.Default;
using LogicBase.Components.Email;

using SD.Data.Users;

namespace SD.Components.DB
{
    [ComponentCategory("ServiceDesk.Data.Incidents")]
    [ServiceContext("ServiceDesk")]
    [PropertyPageJoin("Inputs", "Definition", "Message ID")]
    [Serializable]
    public class AddProblemIDToIncident : AbstractSinglePathProcessComponent
    {
        public AddProblemIDToIncident()
        {
        }

        /// <summary>
        /// Starts as a template connection string; Run resolves it on each execution and hands the
        /// result to MessageExchangeFactory.GetExchange.
        /// </summary>
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");
        /// <summary>
        ///     The connection to send this message with.
        /// </summary>
        [PropertyIndex(0)]
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [ComponentUsage("The message exchange to send this message to.")]
        public VariableOrValueDataType ExchangeConnectionString
        {
            get { return this._exchangeConnectionString; }
            set { _exchangeConnectionString = value; IsValid(true); }
        }


        /// <summary>
        /// Starts null and Run calls GetValue on it without a null check, so it has to be
        /// configured before the component runs; its resolved value is matched against the
        /// tracking_id column.
        /// </summary>
        private VariableOrValueDataType incidentTrackingID = null;
        [PropertyIndex(2)]
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [VariableOrValueNotEmptyRule()]
        public VariableOrValueDataType IncidentTrackingID
        {
            get
            {
                return incidentTrackingID;
            }
            set
            {
                incidentTrackingID = value;
                IsValid(true);
            }
        }


        /// <summary>
        /// Resolved value becomes the new content of problem_ticket_tracking_id on the matched
        /// incident row; like the incident ID, Run dereferences it without a null check.
        /// </summary>
        private VariableOrValueDataType problemTrackingID = null;
        [PropertyIndex(2)]
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [VariableOrValueNotEmptyRule()]
        public VariableOrValueDataType ProblemTrackingID
        {
            get
            {
                return problemTrackingID;
            }
            set
            {
                problemTrackingID = value;
                IsValid(true);
            }
        }
        
        /// <summary>
        /// Inputs are resolved per run, so one configured component can update different rows for
        /// different process data. The exchange is cast to RelationalMapperExchange, so a
        /// connection string that yields another exchange type fails with InvalidCastException. The
        /// single equality condition means every row whose tracking_id equals the resolved incident
        /// ID is updated; with no matching row nothing changes and this code raises nothing.
        /// </summary>
        public override void Run(IData data)
        {
            List<ExchangeAttributeQuery> queryList = new List<ExchangeAttributeQuery>();
            string connectionString = (string)_exchangeConnectionString.GetValue(data);
            string incidentTrackingIDResolved =  (string)incidentTrackingID.GetValue(data);
            string problemTrackingIDResolved =  (string)problemTrackingID.GetValue(data);

            //Get the exchange that is connected
            RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(connectionString);

            //where       
            SQLStatement nws = new UpdateStatement("ServiceDeskIncidentManagement",
                new FieldSetValue[] { new FieldSetValue("problem_ticket_tracking_id",problemTrackingIDResolved)},
                new AndWhereSet(new WhereCondition[] 
					{       
                        new FieldWhereCondition("tracking_id",MessageQueryAttributeQueryType.Equal,incidentTrackingIDResolved)
					}
                 )
            );
            // RunUpdateQuery takes a NoReturnSqlStatement, so the UpdateStatement held in a
            // SQLStatement variable is cast back before the call.
            exchange.RunUpdateQuery((NoReturnSqlStatement)nws);
            
        }

        /// <summary>
        /// Writes this component to a stream.
        /// </summary>
        public override void WriteToStream(ObjectWriteStream info)
        {
            // Key strings here must match those in ReadFromStream exactly, or saved components no
            // longer restore their settings.
            base.WriteToStream(info);
            info.AddValue("_exchangeConnectionString", this._exchangeConnectionString);
            info.AddValue("incidentTrackingID", incidentTrackingID);
            info.AddValue("problemTrackingID", problemTrackingID);
        }

        /// <summary>
        /// Reads this component from a stream.
        /// </summary>
        public override void ReadFromStream(ObjectReadStream info)
        {
            // Base data is read first, mirroring the write order; all three keys are read without
            // a ContainsValue check, so the stream is expected to hold every key WriteToStream
            // writes.
            base.ReadFromStream(info);
            _exchangeConnectionString = (VariableOrValueDataType)info.GetValue("_exchangeConnectionString", typeof(VariableOrValueDataType));
            incidentTrackingID = (VariableOrValueDataType)info.GetValue("incidentTrackingID", typeof(VariableOrValueDataType));
            problemTrackingID = info.GetValue<VariableOrValueDataType>("problemTrackingID");
        }
    }
}
