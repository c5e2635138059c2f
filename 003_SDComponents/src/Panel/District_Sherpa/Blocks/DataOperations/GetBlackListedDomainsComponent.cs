/*
 * Reads all rows of the ServiceDeskBlackList table through a relational-mapper exchange and
 * exposes them as an array in a workflow variable. Run selects rows whose Domain matches the LIKE
 * pattern "%" using the columns in BlackListSearchResult.Fields, and turns each returned row into
 * a BlackListSearchResult. It takes the "Found" path and sets the output variable only when at
 * least one row exists; otherwise it takes "Not Found" and leaves the variable unset. GetAddedData
 * declares the variable on "Found" only, matching that behaviour, and both configured values are
 * persisted under fixed keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Design;
using System.Linq;
using System.ComponentModel;

using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Framework;
using SD.Components.DB;

namespace SD.Components.ExchangeComponents
{
    [ComponentName("Get Blacklisted Domains")]
    [ComponentCategory("ServiceDesk.Data.Blacklist")]
    [PropertyPageJoin("Inputs", new string[] { "Definition", "Message ID" })]
    [ServiceContext("ServiceDesk")]
    public class GetBlackListedDomains : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        // Path names returned by Run and offered by GetConnectionPaths; GetAddedData also compares
        // against OBJECT_EXISTS_PATH.
        private const string OBJECT_EXISTS_PATH = "Found";
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";
        /// <summary>
        /// the exchange to use
        /// </summary>
        [PropertyIndex(0)]
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [ComponentUsage("The message exchange to send this message to.")]
        public VariableOrValueDataType ExchangeConnectionString
        {
            get
            {
                return this._exchangeConnectionString;
            }
            set
            {
                this._exchangeConnectionString = value;
                // Assigning a new exchange string re-evaluates validity through IsValid(true).
                IsValid(true);
            }
        }
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");

        /// <summary>
        /// the blacklisted domains variable
        /// </summary>
        [Category("Outputs")]
        [VariableType(typeof(BlackListSearchResult), true, true)]
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        public string BlackListedDomainsListVariableName
        {
            get
            {
                return this.blackListedDomainsListVariableName;
            }
            set
            {
                this.blackListedDomainsListVariableName = value;
            }
        }
        // Default output variable name, used when the designer does not change it.
        private string blackListedDomainsListVariableName = "BlackListedDomainsFound";

        /// <summary>
        /// Gets the connection paths
        /// </summary>
        /// <returns></returns>
        public override string[] GetConnectionPaths()
        {
            return new string[] { OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH };
        }

        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            // Both fields are assigned directly, and the keys must match those written in
            // WriteToStream.
            _exchangeConnectionString = stream.GetValue<VariableOrValueDataType>("exchangeConnectionString");
            blackListedDomainsListVariableName = stream.GetValue<string>("blackListedDomainsListVariableName");
        }

        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("exchangeConnectionString", _exchangeConnectionString);
            stream.AddValue("blackListedDomainsListVariableName", blackListedDomainsListVariableName);
        }

        public DataDefinition[] GetAddedData(string path)
        {
            // Only the "Found" path with a non-empty variable name declares the array; on "Not
            // Found" the variable is not declared, because Run never sets it there.
            if (!string.IsNullOrEmpty(path) && path == OBJECT_EXISTS_PATH && !string.IsNullOrEmpty(blackListedDomainsListVariableName))
                return new DataDefinition[] { new DataDefinition(this.blackListedDomainsListVariableName, typeof(BlackListSearchResult), true) };
            else
                return new DataDefinition[0];
        }

        public override string Run(IData data)
        {
            List<BlackListSearchResult> blacklists = new List<BlackListSearchResult>();
            AndWhereSet getWhereSet = new AndWhereSet(
                new LogicBase.Core.Messaging.Implementations.FieldWhereCondition("Domain", LogicBase.Core.Messaging.MessageQueryAttributeQueryType.Like, "%"));
            List<string> columns = new List<string>(BlackListSearchResult.Fields);

            SimpleSelectStatement qStatement = new SimpleSelectStatement("ServiceDeskBlackList", new AbstractWhereSet[] { getWhereSet }, columns);
            try
            {
                RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange((string)_exchangeConnectionString.GetValue(data));
                SimpleSelectStatementQuery q = new SimpleSelectStatementQuery();
                q.Statement = qStatement;

                Message[] result = exchange.Get(q);
                // Assumes the first returned message carries a DataSet with at least one table; if
                // it does not, the exception is rethrown below.
                DataSet set = (DataSet)result[0].PayLoad;
                if (set.Tables[0].Rows.Count > 0)
                {
                    // Rows are converted in the order the DataSet returns them; no sorting or
                    // de-duplication is applied.
                    for (int curResult = 0; curResult < set.Tables[0].Rows.Count; curResult++)
                        blacklists.Add(new BlackListSearchResult(set.Tables[0].Rows[curResult]));

                    // Stored as an array to match the collection flag in GetAddedData; for
                    // example, two rows produce an array of length 2 under the configured name.
                    data[BlackListedDomainsListVariableName] = blacklists.ToArray();
                    return OBJECT_EXISTS_PATH;
                }
                else
                    return OBJECT_DOES_NOT_EXISTS_PATH;
            }
            catch (Exception exc)
            {
                // Any error from resolving the exchange, querying or converting rows propagates to
                // the caller instead of selecting a path.
                throw exc;
            }
        }
    }
}
