/*
 * Deletes routing rules by reading rows from the ServiceDeskRoutingRules table through a
 * relational mapper exchange, then deleting each row as a RoutingRulesORM object by its id. The
 * exchange connection string is a design-time property that is saved with the component and
 * resolved against the run's data when Run executes. Run selects the columns listed by
 * GetRoutingRulesResult and wraps each row in that type to read its id. It returns "Found" after
 * the deletes when the query returned rows, and "Not Found" when it returned none. Neither path
 * adds any variables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using LogicBase.Core;
using LogicBase.Framework;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Data.DataTypes;
using DataTypes = LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.Messaging;
using SD.DataTypesCore.Attributes;
using System.Data;
using SD.Components.DB;

namespace SD.Components.ExchangeComponents
{
    /// <summary>
    /// Component to delete all Routing Rules from LME.
    /// </summary>
    [ServiceContext("ServiceDesk")]
    [ComponentCategory("ServiceDesk.Data.Routing Rules")]
    [PropertyPageJoin("Inputs", "Definition", "Message ID")]
    public class DeleteRoutingRules : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        /// <summary>
        /// Run returns one of these two strings and GetConnectionPaths lists the same pair, so the
        /// two must stay in step.
        /// </summary>
        private const string OBJECT_EXISTS_PATH = "Found";
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";

        #region Properties
        /// <summary>
        /// Holds either a fixed string or a variable reference; Run resolves it against the run's
        /// data and casts the result to string.
        /// </summary>
        private DataTypes.VariableOrValueDataType _exchangeConnectionString = new DataTypes.VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");
        /// <summary>
        /// The message exchange to send this message to.
        /// </summary>
        [ComponentUsage("The message exchange to send this message to.")]
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [PropertyIndex(0)]
        public DataTypes.VariableOrValueDataType ExchangeConnectionString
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
        #endregion

        /// <summary>
        /// Get Connection Paths.
        /// </summary>
        /// <returns>A String array of the paths.</returns>
        public override string[] GetConnectionPaths()
        {
            return new string[] { OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH };
        }

        /// <summary>
        /// ReadFromStream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            // Base state is read first, in the same order WriteToStream writes it, and the key
            // must match the one written there or saved components lose this value.
            _exchangeConnectionString = stream.GetValue<DataTypes.VariableOrValueDataType>("exchangeConnectionString");
        }

        /// <summary>
        /// WriteToStream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("exchangeConnectionString", _exchangeConnectionString);
        }

        /// <summary>
        /// GetAddedData.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <returns>DataDefinition[].</returns>
        public DataDefinition[] GetAddedData(string path)
        {
            // Both paths return an empty array, because Run only deletes and sets no variables.
            return new DataDefinition[] { };
        }

        /// <summary>
        /// Run.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <returns>Path.</returns>
        public override string Run(IData data)
        {
            List<GetRoutingRulesResult> results = new List<GetRoutingRulesResult>();

            //create custom query
            AndWhereSet whereCriteria = new AndWhereSet(new FieldWhereCondition("CategoryName", MessageQueryAttributeQueryType.Like, "%"));
            // The selected columns come from GetRoutingRulesResult.Fields, so each returned row
            // carries the columns the GetRoutingRulesResult(DataRow) constructor reads.
            List<string> selectFields = new List<string>(GetRoutingRulesResult.Fields);
            SimpleSelectStatement statement = new SimpleSelectStatement("ServiceDeskRoutingRules", new AbstractWhereSet[] { whereCriteria }, selectFields);
            DataSet returnValues = null;

            try
            {
                // The connection string must resolve to a RelationalMapperExchange; any other
                // exchange type fails this cast and the exception propagates out of Run.
                RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(
                    (string)ExchangeConnectionString.GetValue(data));
                SimpleSelectStatementQuery query = new SimpleSelectStatementQuery();
                query.Statement = statement;
                // Only the first returned message is used, and its payload must be a DataSet whose
                // first table holds the selected rows.
                Message[] messages = exchange.Get(query);
                returnValues = (DataSet)messages[0].PayLoad;

                if (returnValues.Tables[0].Rows.Count > 0)
                {
                    GetRoutingRulesResult objRouting = new GetRoutingRulesResult();
                    for (int i = 0; i < returnValues.Tables[0].Rows.Count; i++)
                    {
                        // Each row is wrapped only to read ServiceDeskRoutingRulesId, and each
                        // delete is a separate call, so an exception partway through leaves
                        // earlier rows already deleted.
                        objRouting = new GetRoutingRulesResult(returnValues.Tables[0].Rows[i]);
                        exchange.DeleteObject(typeof(SD.DataTypesCore.Data.RoutingRules.RoutingRulesORM), objRouting.ServiceDeskRoutingRulesId);
                    }
                    // For example, three returned rows lead to three DeleteObject calls and then
                    // "Found".
                    return OBJECT_EXISTS_PATH;
                }
                else
                    return OBJECT_DOES_NOT_EXISTS_PATH;

            }
            catch (Exception ex)
            {
                // Every failure, including casts, the query and the deletes, leaves Run by
                // exception, so no path is returned.
                throw ex;
            }
        }
    }
}
