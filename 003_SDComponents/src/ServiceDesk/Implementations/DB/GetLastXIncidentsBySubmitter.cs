/*
 * Looks up the IDs of incidents whose IncidentContact row has the given email address and the
 * contact type "Submitter", keeps the N IDs that sort last, and stores them in a process variable.
 * Run reads the connection string, submitter and count from the process data, runs a join query
 * through a RelationalMapperExchange, and returns "Found" or "Not Found". GetConnectionPaths and
 * GetAddedData expose those same two path names, so the designer can wire both branches and see
 * the result variable on the "Found" branch. WriteToStream and ReadFromStream persist the settings
 * under fixed keys that must stay in step with each other.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using Brareza.ServiceDesk.Data;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.PropertySheets;
using LogicBase.Framework;

namespace SD.Components.DB 
{
    /// <summary>
    /// Queries the ServiceDeskDatabase for the IDs of the incidents submitted by the given email address.
    /// </summary>
    [ComponentCategory("ServiceDesk.Data.Incidents"), ServiceContext("ServiceDesk")]
    public class GetLastXIncidentsBySubmitter : AbstractMultiPathProcessComponent, IMultiPathDataAdded {

        /// <summary>
        /// These path strings are compared in GetAddedData and listed by GetConnectionPaths, so
        /// renaming one changes every branch wired to it.
        /// </summary>
        private const string OBJECT_EXISTS_PATH = "Found";
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";

        /// <summary>
        /// Starts out holding "ServiceDeskDatabase"; Run resolves it against the process data and
        /// passes the result to MessageExchangeFactory.
        /// </summary>
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), "ServiceDeskDatabase");

        /// <summary>
        /// These have no default and stay null until set through the properties or read back by
        /// ReadFromStream.
        /// </summary>
        private VariableOrValueDataType submitter;
        private VariableOrValueDataType numberOfIncidentsToFind;

        private string _resultVariable;

        [VariableType(typeof (string))]
        public VariableOrValueDataType SubmitterToFind
        {
            get { return submitter; }
            set { submitter = value; }
        }

        [VariableType(typeof (int))]
        public VariableOrValueDataType NumberOfIncidentsToFind
        {
            get { return numberOfIncidentsToFind; }
            set { numberOfIncidentsToFind = value; }
        }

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
                // Rerunning validation on every assignment keeps the component's valid state
                // current with the new connection setting.
                IsValid();
            }
        }

        [VariableType(typeof(string),true,true)]
        [Category("Outputs")]
        [Editor(typeof(VariableTypeEditor),typeof(UITypeEditor))]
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
            string exchangeConnectionString = (string) _exchangeConnectionString.GetValue(data);
            string submitterString = (string) submitter.GetValue(data);
            // The direct cast throws InvalidCastException if the named exchange is not a
            // RelationalMapperExchange.
            RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(exchangeConnectionString);

            JoinSelectStatement joinSelectStatement = new JoinSelectStatement(new JoinSelectStatement.TableDefinition("incident_contact_join", "icjoin"));

            AndWhereSet set = new AndWhereSet();
            // This is the inner-join condition: it links each incident_contact_join row to its
            // IncidentContact row.
            WhereCondition condition = new FieldToFieldWhereCondition("icjoin.contact_id", "ic.IncidentContact_id", MessageQueryAttributeQueryType.Equal);
            set.WhereConditions.Add(condition);

            joinSelectStatement.JoinList.Add(
                new JoinSelectStatement.JoinDefinition(JoinSelectStatement.JoinType.Inner, new JoinSelectStatement.TableDefinition("IncidentContact","ic"),
                                                       set)
                );

            // Both filters go into the statement's top-level where set, so a row must match the
            // email and also be a "Submitter" contact.
            WhereCondition email = new FieldWhereCondition("ic.emailaddress", MessageQueryAttributeQueryType.Equal, submitterString);
            WhereCondition contactType = new FieldWhereCondition("ic.contact_type", MessageQueryAttributeQueryType.Equal, "Submitter");

            joinSelectStatement.WhereConditions.WhereConditions.Add(email);
            joinSelectStatement.WhereConditions.WhereConditions.Add(contactType);

            DataSet dataSet = exchange.RunQuery(joinSelectStatement);
            DataTableReader reader = dataSet.CreateDataReader();
            List<string> incidents = new List<string>();
            while(reader.Read())
            {
                // The column value is cast straight to string, so incident_id must come back as a
                // string.
                incidents.Add((string)reader["incident_id"]);
            }
            int numberToFind = (int) numberOfIncidentsToFind.GetValue(data);
            // The sort uses string comparison, so "10" sorts before "9". With 5 IDs and a count of
            // 3, RemoveRange(0, 2) drops the first two and keeps the last three. A count of 0
            // removes every ID, which leads to "Not Found".
            incidents.Sort();
            if (incidents.Count > numberToFind)
            {
                incidents.RemoveRange(0, incidents.Count - numberToFind);
            }

            if (incidents.Count > 0)
            {
                // The variable receives a string array, and only on the "Found" branch.
                data[ResultVariable] = incidents.ToArray();
                return OBJECT_EXISTS_PATH;
            }

            return OBJECT_DOES_NOT_EXISTS_PATH;
        }

        public DataDefinition[] GetAddedData(string path)
        {
            // The result variable is declared only for the "Found" path and only once a variable
            // name has been chosen.
            if(path == OBJECT_EXISTS_PATH && string.IsNullOrEmpty(ResultVariable) == false)
            {
                return new DataDefinition[]{
                    new DataDefinition(ResultVariable, typeof(string),true)
                };
            }
            return new DataDefinition[] { };
        }

        protected override InvalidReason[] RunValidation()
        {
            // The base reasons are copied without adding any new check, and a null base result
            // becomes an empty array.
            InvalidReason[] reasons = base.RunValidation();
            List<InvalidReason> reasonsList = new List<InvalidReason>();

            if (reasons != null)
                reasonsList.AddRange(reasons);

            return reasonsList.ToArray();
        }

        public override string[] GetConnectionPaths()
        {
            return new[] { OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH };
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            _exchangeConnectionString = info.GetValue<VariableOrValueDataType>("_exchangeConnectionString");
            _resultVariable = info.GetString("_resultVariable");
            // The stored keys differ from the field names. They must match the keys used in
            // WriteToStream, or the submitter and count come back null.
            submitter = info.GetValue<VariableOrValueDataType>("_userToSearchFor");
            numberOfIncidentsToFind = info.GetValue<VariableOrValueDataType>("_numberOfIncidents");
        }

        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("_resultVariable", _resultVariable);
            info.AddValue("_numberOfIncidents", numberOfIncidentsToFind);
            info.AddValue("_userToSearchFor", submitter);
        }
    }
}
