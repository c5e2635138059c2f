using System;
using System.Collections.Generic;
using System.Data;
using Brareza.ServiceDesk;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.Messaging;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core;
using LogicBase.Framework;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Data;
using System.ComponentModel;
using LogicBase.Core.Data.TypeEditors;
using System.Drawing.Design;
using LogicBase.Components.Default;
using Brareza.ServiceDesk.Data;
using LogicBase.Core.Data.Builders.SimpleBuilders;
using LogicBase.Core.Messaging.Delivery;
using LogicBase.Core.Licensing.New.Attributes;

namespace SD.Components.DB
{
    /// <summary>
    /// Looks up the incidents linked to a problem tracking id and routes the workflow down Found or
    /// Not Found. Run builds a single equality condition on problem_ticket_tracking_id and selects
    /// the search result's field list from the incident management table through a relational
    /// mapper exchange. It turns each row of the first returned table into a search result. The
    /// array is stored under the output variable name only on the Found path, which is also the
    /// only path for which GetAddedData declares that variable to the designer. The three settings
    /// are saved and loaded under matching stream keys.
    /// </summary>
    [ServiceContext("ServiceDesk")]
    [ComponentCategory("ServiceDesk.Data.Incidents")]
    [PropertyPageJoin("Inputs", new String[] { "Definition", "Message ID" })]
    public class FindIncidentsByProblem : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");
        // Has no default value; Run passes whatever it resolves to straight into the query
        // condition.
        private VariableOrValueDataType problemTicketTrackingId = new VariableOrValueDataType(typeof(string));
        // Default name of the output variable that receives the incident array on the Found path.
        private string incidentListVariableName = "IncidentsFound";
        // These two names are both the connection paths offered to the designer and the values Run
        // returns, so they must stay identical.
        private const string OBJECT_EXISTS_PATH = "Found";
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";

        #region properties

        [Category("Inputs")]
        [ComponentUsage("The message exchange to send this message to.")]
        [VariableType(typeof(string))]
        [PropertyIndex(0)]
        public VariableOrValueDataType ExchangeConnectionString
        {
            get { return _exchangeConnectionString; }
            set { _exchangeConnectionString = value; IsValid(true); }
        }

       
        [Category("Inputs")]
        [DisplayName("Problem ID")]
        [VariableType(typeof(string))]
        [PropertyIndex(1)]
        public VariableOrValueDataType ProblemTicketTrackingId
        {
            get { return problemTicketTrackingId; }
            // Unlike the exchange setter, this one does not rerun validation.
            set { problemTicketTrackingId = value; }
        }

        [Category("Outputs")]
        [VariableType(typeof(IncidentSearchResult), true, true)] //what kind of data type is this variable
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))] //set up so the user can bind a variable to the property
        public string IncidentListVariableName
        {
            get { return incidentListVariableName; }
            set { incidentListVariableName = value; }
        }
        #endregion

        /// <summary>
        /// Gets the connection paths for this process.
        /// </summary>
        /// <returns>Connection path names for the paths out of this process.</returns>
        public override string[] GetConnectionPaths()
        {
            return new string[] { OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH };
        }

        #region IStorable Members

        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            _exchangeConnectionString = stream.GetValue<VariableOrValueDataType>("exchangeConnectionString");
            problemTicketTrackingId = stream.GetValue<VariableOrValueDataType>("problemTicketTrackingId");
            // Keys must match the ones written in WriteToStream.
            incidentListVariableName = stream.GetValue<string>("incidentListVariableName");
        }
        
        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("exchangeConnectionString", _exchangeConnectionString);
            stream.AddValue("problemTicketTrackingId", problemTicketTrackingId);
            stream.AddValue("incidentListVariableName", incidentListVariableName);
        }
        #endregion

        public DataDefinition[] GetAddedData(string path)
        {
            // With an empty output name nothing is declared, so later steps cannot bind to the
            // results even when Found is taken.
            if (path == OBJECT_EXISTS_PATH && !string.IsNullOrEmpty(IncidentListVariableName))
            {
                return new DataDefinition[] { new DataDefinition(IncidentListVariableName, typeof(IncidentSearchResult), true) };
            }
            return new DataDefinition[0];
        }

        /// <summary>
        /// Process
        /// </summary>
        /// <param name="data">data to base run off</param>
        /// <returns>Found if incidents were found Not Found if they were not</returns>
        public override string Run(IData data)
        {
            List<IncidentSearchResult> results = new List<IncidentSearchResult>();
            List<string> attributes = new List<String>(IncidentSearchResult.Fields);

            // The resolved value is passed as an object without a cast, so the exchange receives
            // it as it is.
            AbstractWhereSet where = new AndWhereSet(new FieldWhereCondition("problem_ticket_tracking_id", MessageQueryAttributeQueryType.Equals, problemTicketTrackingId.GetValue(data)));

            SimpleSelectStatement statement = new SimpleSelectStatement("ServiceDeskIncidentManagement", new AbstractWhereSet[] { where }, attributes);

            try
            {
                // The exchange must be a RelationalMapperExchange; any other kind fails the cast
                // with InvalidCastException before a query is sent.
                RelationalMapperExchange Exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange((string)_exchangeConnectionString.GetValue(data));
                SimpleSelectStatementQuery statementQuery = new SimpleSelectStatementQuery();
                statementQuery.Statement = statement;
                Message[] messages = Exchange.Get(statementQuery);


                // Only the first table of the first returned message is examined.
                DataSet set1 = (DataSet)messages[0].PayLoad;

                // With zero rows the output variable is left unset and Not Found is returned.
                if (set1.Tables[0].Rows.Count > 0)
                {
                    for (int x = 0; x < set1.Tables[0].Rows.Count; x++)
                    {
                        results.Add(new IncidentSearchResult(set1.Tables[0].Rows[x]));
                    }
                    // For example, three matching rows produce a three-element array stored under
                    // incidentListVariableName.
                    data[incidentListVariableName] = results.ToArray();
                    return OBJECT_EXISTS_PATH;
                }
                else
                {
                    return OBJECT_DOES_NOT_EXISTS_PATH;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
