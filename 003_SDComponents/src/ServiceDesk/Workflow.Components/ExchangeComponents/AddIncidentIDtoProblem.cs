/*
 * Links an incident to a problem by writing the problem's tracking ID onto the incident record,
 * not onto the problem record. Run reads the connection string, the problem tracking ID and the
 * incident tracking ID from the workflow data. It then updates ServiceDeskIncidentManagement,
 * setting problem_ticket_tracking_id on the rows whose tracking_id equals the incident ID. The
 * component has a single path and adds no workflow data, and the stream methods persist the three
 * inputs under matching keys.
 */
using System;
using System.Collections.Generic;
using LogicBase.Core;
using LogicBase.Core.PropertySheets;
using System.ComponentModel;
using LogicBase.Core.Messaging;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;
using Alvovio.Workflow.Components;
using LogicBase.Core.Licensing.New.Attributes;

namespace SD.Components.ExchangeComponents
{
    [PropertyPageJoinAttribute("Inputs", new string[] { "Definition", "Message ID" })]
    [ComponentCategoryAttribute("ServiceDesk.Data.Problems")]
    [ServiceContext("ServiceDesk")]
    public class AddIncidentIDtoProblem : AbstractSinglePathProcessComponent
    {
        VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string),"lme://server[:port]/queueName");


        // These two inputs have no initializers and stay null until assigned. Run calls GetValue
        // on both without a check.
        VariableOrValueDataType problemTrackingID;
        VariableOrValueDataType incidentTrackingID;

        [ComponentUsage("The message exchange to send this message to.")]
        [Category("Inputs")]
        [PropertyIndex(0)]
        [VariableType(typeof(string))]
        public VariableOrValueDataType ExchangeConnectionString
        {
            get { return _exchangeConnectionString; }
            set { _exchangeConnectionString = value; IsValid(true); }
        }

        [VariableOrValueNotEmptyRule()]
        [VariableType(typeof(string))]
        [PropertyIndex(2)]
        [Category("Inputs")]
        public VariableOrValueDataType ProblemTrackingID
        {
            get { return problemTrackingID; }
            set { problemTrackingID = value; IsValid(true); }
        }

        [VariableOrValueNotEmptyRule()]
        [Category("Inputs")]
        [PropertyIndex(2)]
        [VariableType(typeof(string))]
        public VariableOrValueDataType IncidentTrackingID
        {
            get { return incidentTrackingID; }
            set { incidentTrackingID = value; IsValid(true); }
        }

        
        #region AbstractComponent Members

        

        // The problem ID is only the value written; the incident ID selects the rows. For example,
        // problem "P-1" and incident "I-7" set problem_ticket_tracking_id to "P-1" on rows where
        // tracking_id is "I-7".
        public override void Run(LogicBase.Core.Data.IData data)
        {
            string exchgconnstring = (string)_exchangeConnectionString.GetValue(data);
            string problemID = (string)problemTrackingID.GetValue(data);
            string incidentID = (string)incidentTrackingID.GetValue(data);
            
            // The exchange must be a RelationalMapperExchange for RunUpdateQuery to be reachable.
            // Any other type resolved from the connection string makes this cast throw.
            RelationalMapperExchange exchg = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(exchgconnstring);


            // Only the problem_ticket_tracking_id column is assigned. Any value already in that
            // column on the matching rows is overwritten.
            FieldSetValue[] setfields = new FieldSetValue[] {new FieldSetValue("problem_ticket_tracking_id",problemID) };
            // A single equality condition on the incident's tracking_id limits the update to
            // incidents with that exact ID.
            AndWhereSet byTrackingID = new AndWhereSet(new FieldWhereCondition("tracking_id",MessageQueryAttributeQueryType.Equals,incidentID));
            exchg.RunUpdateQuery(new UpdateStatement("ServiceDeskIncidentManagement", setfields, byTrackingID));
        }

        // The keys written here must equal the keys ReadFromStream requests, otherwise a reloaded
        // component leaves that input unread.
        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("problemTrackingID", problemTrackingID);
            info.AddValue("incidentTrackingID", incidentTrackingID);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            _exchangeConnectionString = (VariableOrValueDataType)info.GetValue("_exchangeConnectionString", typeof(VariableOrValueDataType));
            problemTrackingID = (VariableOrValueDataType)info.GetValue("problemTrackingID", typeof(VariableOrValueDataType)); ;
            incidentTrackingID = info.GetValue<VariableOrValueDataType>("incidentTrackingID"); ;
        }
        #endregion
    }
}
