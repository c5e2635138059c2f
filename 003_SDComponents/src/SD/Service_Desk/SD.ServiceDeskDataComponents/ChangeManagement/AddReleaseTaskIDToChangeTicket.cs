/*
 * Records a release task ID on a change ticket with one update against the
 * ServiceDeskChangeManagement table through a relational mapper message exchange. Run resolves the
 * exchange connection string and both IDs from the process data. It then sets
 * task_idof_implementation_action to the release task ID on each row whose tracking_id equals the
 * change tracking ID. WriteToStream and ReadFromStream persist the three properties under matching
 * keys.
 */
using System.ComponentModel;
using System.Drawing.Design;
using LogicBase.Framework;
using LogicBase.Core;
using LogicBase.Core.Attributes;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Licensing.New.Attributes;

namespace SD.Components.DB
{
    [PropertyPageJoin("Inputs", new string[] { "Definition", "Message ID" })]
    [ComponentCategory("ServiceDesk.Data.Problems")]
    [ServiceContext("ServiceDesk")]
    public class AddReleaseTaskIDToChangeTicket : AbstractSinglePathProcessComponent
    {
        // Both ID fields start as null and are dereferenced in Run, so they must be assigned in
        // the designer or restored by ReadFromStream before the component runs.
        private VariableOrValueDataType changeProcessTrackingID;
        private VariableOrValueDataType releaseTaskID;
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");

        [PropertyIndex(0)]
        [Category("Inputs")]
        [VariableType(typeof(string))]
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

        [VariableType(typeof(string))]
        [PropertyIndex(2)]
        [VariableOrValueNotEmptyRule]
        [Category("Inputs")]
        public VariableOrValueDataType ChangeProcessTrackingID
        {
            get { return changeProcessTrackingID; }
            set { changeProcessTrackingID = value; IsValid(true); }
        }

        [VariableType(typeof(string))]
        [VariableOrValueNotEmptyRule]
        [Category("Inputs")]
        [PropertyIndex(2)]
        public VariableOrValueDataType ReleaseTaskID
        {
            get { return releaseTaskID; }
            set { releaseTaskID = value; IsValid(true); }
        }


        public override void Run(LogicBase.Core.Data.IData data)
        {
            string exchangeConnString = (string)_exchangeConnectionString.GetValue(data); 

            string changeProcessTrackingID_lcl = (string)changeProcessTrackingID.GetValue(data);
            string releaseTaskID_lcl = (string)releaseTaskID.GetValue(data);
                        
            // The exchange returned for this connection string must be a RelationalMapperExchange;
            // any other exchange type makes the cast throw InvalidCastException.
            RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(exchangeConnString);
            FieldSetValue[] fieldsWithValues = new FieldSetValue[]{
                new FieldSetValue( "task_idof_implementation_action" , releaseTaskID_lcl )
            };
            // A single equality condition on tracking_id means zero, one or several rows can
            // match. No result of the update is inspected here.
            AndWhereSet andWhereSet = new AndWhereSet(
                    new FieldWhereCondition("tracking_id", MessageQueryAttributeQueryType.EQUALS, changeProcessTrackingID_lcl));
            exchange.RunUpdateQuery(
                      new UpdateStatement( 
                                "ServiceDeskChangeManagement" ,
                                fieldsWithValues,
                                new AbstractWhereSet[] { andWhereSet } 
                                )
                            );
        }

        #region IStorable Members
        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("changeProcessTrackingID", changeProcessTrackingID);
            info.AddValue("releaseTaskID", releaseTaskID);
        }
        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream info)
        {            
            base.ReadFromStream(info);
            _exchangeConnectionString = (VariableOrValueDataType)info.GetValue("_exchangeConnectionString", typeof(VariableOrValueDataType));
            changeProcessTrackingID = (VariableOrValueDataType)info.GetValue("changeProcessTrackingID", typeof(VariableOrValueDataType));
            // None of the three keys is checked with ContainsValue first, unlike the guarded reads
            // in the search components.
            releaseTaskID = info.GetValue<VariableOrValueDataType>("releaseTaskID");
        }
        #endregion
    }
}
