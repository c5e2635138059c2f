/*
 * Links a problem to a change by updating the ServiceDeskProblemManagement table through a
 * relational mapper exchange. Run reads three inputs from the workflow data: the connection
 * string, the problem's task ID and the change tracking ID. It then sets change_ticket_tracking_id
 * on the problem rows whose task_id equals that task ID. The component has a single outgoing path
 * and adds no workflow data. WriteToStream and ReadFromStream persist the three inputs under
 * matching keys.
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
    public class AddChangeIDtoProblem : AbstractSinglePathProcessComponent
    {
        VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string),"lme://server[:port]/queueName");
        // This field and changeTrackingID have no initializers. They stay null until set through
        // their properties or ReadFromStream, and Run calls GetValue on both.
        LogicBase.Core.Data.DataTypes.VariableOrValueDataType problemTaskID;
        LogicBase.Core.Data.DataTypes.VariableOrValueDataType changeTrackingID;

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
        [PropertyIndex(2)]
        [VariableType(typeof(string))]
        [Category("Inputs")]
        public VariableOrValueDataType ProblemTaskID
        {
            get { return problemTaskID; }
            set { problemTaskID = value; IsValid(true); }
        }

        [VariableOrValueNotEmptyRule()]
        [VariableType(typeof(string))]
        [PropertyIndex(2)]
        [Category("Inputs")]
        public VariableOrValueDataType ChangeTrackingID
        {
            get { return changeTrackingID; }
            set { changeTrackingID = value; IsValid(true); }
        }

        #region AbstractComponent Members

        

        // The problem is identified by its task_id column, not by a tracking ID. Every row whose
        // task_id equals the resolved value gets the new change tracking ID.
        public override void Run(LogicBase.Core.Data.IData data)
        {
            string exchgconnstring = (string)_exchangeConnectionString.GetValue(data);
            string problemID = (string)problemTaskID.GetValue(data);
            string changeID = (string)changeTrackingID.GetValue(data);
            
            // The cast requires a RelationalMapperExchange. A connection string that resolves to
            // another exchange type throws InvalidCastException before any update is built.
            RelationalMapperExchange exchg = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(exchgconnstring);


            // Only the change_ticket_tracking_id column is assigned. Other columns of the matching
            // rows are not part of the update.
            FieldSetValue[] setfields = new FieldSetValue[] {new FieldSetValue("change_ticket_tracking_id",changeID) };
            // The AND set holds one equality condition, so the update is restricted to rows with
            // this exact task_id.
            AndWhereSet byTaskID = new AndWhereSet(new FieldWhereCondition("task_id",MessageQueryAttributeQueryType.Equals,problemID));
            exchg.RunUpdateQuery(new UpdateStatement("ServiceDeskProblemManagement",setfields,byTaskID));
        }

        // Key names must match those in ReadFromStream. A renamed key on one side would leave that
        // field unread when a saved component loads.
        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("problemTaskID", problemTaskID);
            info.AddValue("changeTrackingID", changeTrackingID);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            _exchangeConnectionString = (VariableOrValueDataType)info.GetValue("_exchangeConnectionString", typeof(VariableOrValueDataType));
            problemTaskID = (VariableOrValueDataType)info.GetValue("problemTaskID", typeof(VariableOrValueDataType));
            // The generic GetValue overload returns the same VariableOrValueDataType that the cast
            // form on the lines above returns.
            changeTrackingID = info.GetValue<VariableOrValueDataType>("changeTrackingID");
        }
        #endregion
    }
}
