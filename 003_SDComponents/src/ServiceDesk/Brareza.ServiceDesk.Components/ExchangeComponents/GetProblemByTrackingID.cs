/*
 * Looks up a single problem ticket on a message exchange by its tracking ID and sends the workflow
 * down the "Found" or "Not Found" path. Run reads the connection string and tracking ID from the
 * workflow data and asks the exchange for ProblemTicket messages whose tracking_id attribute
 * equals that ID. On a match it stores the first message's payload in the configured output
 * variable. GetAddedData tells the designer that this variable exists only on the "Found" path,
 * and WriteToStream and ReadFromStream save and restore the four configured fields under matching
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.PropertySheets;
using System.ComponentModel;
using LogicBase.Framework;
using LogicBase.Core.Messaging;
using Alvovio.Workflow.Components;
using LogicBase.Core.Licensing.New.Attributes;
using Brareza.ServiceDesk.Data;

namespace SD.Components.ExchangeComponents
{
    [PropertyPageJoinAttribute("Inputs", new string[] { "Definition", "Message ID" })]
    [ComponentCategoryAttribute("ServiceDesk.Data.Problems")]
    [ServiceContext("ServiceDesk")]
    public class GetProblemByTrackingID : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        // Run returns these path names and GetConnectionPaths lists them. GetAddedData compares
        // against the first one, so all three places must use the same strings.
        private const string OBJECT_EXISTS_PATH = "Found";
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";

        // The initial value is the literal pattern text, so an unedited component hands that text
        // to MessageExchangeFactory at run time.
        VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string),"lme://server[:port]/queueName");

        // This type is what GetAddedData declares for the output variable. It is saved and
        // reloaded with the other fields, so after loading it comes from the stream.
        Type _dataType = typeof(ProblemTicket);

        // This field has no initializer. It stays null until the property setter or ReadFromStream
        // assigns it, and Run calls GetValue on it.
        VariableOrValueDataType problemProcessTrackingID;


        [ComponentUsage("The message exchange to send this message to.")]
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [PropertyIndex(0)]
        public VariableOrValueDataType ExchangeConnectionString
        {
            get { return _exchangeConnectionString; }
            set { _exchangeConnectionString = value; IsValid(true); }
        }
        

        [PropertyIndex(2)]
        [VariableType(typeof(string))]
        [VariableOrValueNotEmptyRule()]
        [Category("Inputs")]
        public VariableOrValueDataType ProblemProcessTrackingID
        {
            get { return problemProcessTrackingID; }
            set { problemProcessTrackingID = value; IsValid(true); }
        }

        string _resultObjectVariable;

        [VariableType(typeof(ProblemTicket), false, true)]
        [Category("Outputs")]
        [Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ResultObjectVariable
        {
            get { return _resultObjectVariable; }
            set { _resultObjectVariable = value; IsValid(true); }
        }
        

        // Builds one equality query on the tracking_id attribute and runs it against the exchange
        // for ProblemTicket messages. Only the first returned message is examined: if two tickets
        // match, the payload of result[0] is stored and the second is ignored.
        public override string Run(LogicBase.Core.Data.IData data)
        {
            List<ExchangeAttributeQuery> queries = new List<ExchangeAttributeQuery>();
            string exchgconnstring = (string)_exchangeConnectionString.GetValue(data);
            IMessageExchange exchg = MessageExchangeFactory.GetExchange(exchgconnstring);

            string problemprocesstrackingid = (string)problemProcessTrackingID.GetValue(data);
             
            ExchangeAttributeQuery qry = new ExchangeAttributeQuery();
            qry.Attribute = new ExchangeAttribute("tracking_id", problemprocesstrackingid);
            qry.QueryType = MessageQueryAttributeQueryType.Equals;
            queries.Add(qry);
            Message[] result = exchg.Get(typeof(Brareza.ServiceDesk.Data.ProblemTicket), queries.ToArray(), MessageQueryType.Like);
            
            if (result != null && result.Length > 0)
            {
                // A null payload on the first match throws an exception and does not fall through
                // to the Not Found path.
                if (result[0].PayLoad == null)
                    throw new Exception("Result Message PayLoad is Null");
                else if(result[0].PayLoad.GetType().Equals(typeof(Brareza.ServiceDesk.Data.ProblemTicket)))
                {
                    data[ResultObjectVariable] = result[0].PayLoad;
                    return OBJECT_EXISTS_PATH;
                }
            }
            
            log.LogDebug(this, "No Problems Found with this tracking ID");
            return OBJECT_DOES_NOT_EXISTS_PATH;
        }

        public override string[] GetConnectionPaths()
        {
            return new string[] { OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH };
        }

        // These key strings must match the ones ReadFromStream asks for. Renaming one on only one
        // side stops saved components from loading that field.
        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("_dataType", _dataType);
            info.AddValue("problemProcessTrackingID", problemProcessTrackingID);
            info.AddValue("_resultObjectVariable", _resultObjectVariable);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            // The reads happen in a different order from the writes. Values are looked up by key,
            // so only the key names have to agree.
            _dataType = (Type)info.GetValue("_dataType", typeof(Type));
            _exchangeConnectionString = (VariableOrValueDataType)info.GetValue("_exchangeConnectionString", typeof(VariableOrValueDataType));
            problemProcessTrackingID = (VariableOrValueDataType)info.GetValue("problemProcessTrackingID", typeof(VariableOrValueDataType));
            _resultObjectVariable = info.GetString("_resultObjectVariable");
        }

        // Declares the output variable only for the Found path, and only when a variable name has
        // been set and _dataType is not null. The Not Found path and every other case add no data.
        public DataDefinition[] GetAddedData(string path)
        {
            if (path == OBJECT_EXISTS_PATH && !string.IsNullOrEmpty(ResultObjectVariable) && _dataType != null)
            {
                return new DataDefinition[] { new DataDefinition(ResultObjectVariable, _dataType, false) };
            }
            else
                return new DataDefinition[] { };
        }
    }
}
