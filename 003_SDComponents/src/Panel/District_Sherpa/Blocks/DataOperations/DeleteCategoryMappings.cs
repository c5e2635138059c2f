/*
 * Deletes every row of the ServiceDeskCategoryMapping table through a relational-mapper exchange
 * and reports by path whether any rows existed. Run selects rows whose CategoryName matches the
 * LIKE pattern "%", wraps each row in a CategoryMappingResult to read its id, and deletes the
 * matching CategoryMappingORM object one at a time. The exchange connection string is the only
 * configured value persisted by ReadFromStream and WriteToStream, and neither path adds workflow
 * variables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Design;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using System.ComponentModel;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Framework;
using SD.Components.DB;
using SD.DataTypesCore.Data.RoutingRules;

namespace SD.Components.ExchangeComponents
{
    /// <summary>
    /// Component for deleting all service desk category mappings
    /// </summary>
    [ComponentCategory("ServiceDesk.Data.Routing Rules")]
    [PropertyPageJoin("Inputs", new string[] { "Definition", "Message ID" })]
    [ServiceContext("ServiceDesk")]
    public class DeleteCategoryMappings : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        // Path names returned by Run; they must match the strings listed in GetConnectionPaths, or
        // the workflow cannot follow the returned path.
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
                // Validation is re-evaluated through IsValid(true) each time a new value is
                // assigned.
                IsValid(true);
            }
        }
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");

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
            // Assigns the backing field directly, so loading does not trigger the setter's IsValid
            // call.
            _exchangeConnectionString = stream.GetValue<VariableOrValueDataType>("exchangeConnectionString");
        }

        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("exchangeConnectionString", _exchangeConnectionString);
        }

        // Both paths add nothing; the outcome is conveyed only by which path Run returns.
        public DataDefinition[] GetAddedData(string path)
        {
            return new DataDefinition[0];
        }

        public override string Run(IData data)
        {
            List<CategoryMappingResult> categoryMaps = new List<CategoryMappingResult>();
            // Under SQL LIKE, "%" matches every non-null CategoryName, so rows whose CategoryName
            // is NULL are neither selected nor deleted.
            AndWhereSet getWhereSet = new AndWhereSet(
                new LogicBase.Core.Messaging.Implementations.FieldWhereCondition("CategoryName", LogicBase.Core.Messaging.MessageQueryAttributeQueryType.Like, "%"));
            // The columns come from CategoryMappingResult.Fields so that the row constructor finds
            // the fields it reads, including the id used for deletion.
            List<string> columns = new List<string>(CategoryMappingResult.Fields);

            SimpleSelectStatement qStatement = new SimpleSelectStatement("ServiceDeskCategoryMapping", new AbstractWhereSet[] { getWhereSet }, columns);
            try
            {
                RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange((string)_exchangeConnectionString.GetValue(data));
                SimpleSelectStatementQuery q = new SimpleSelectStatementQuery();
                q.Statement = qStatement;

                Message[] result = exchange.Get(q);
                // Assumes the exchange returns at least one message whose PayLoad is a DataSet
                // with a first table; otherwise an index or cast exception reaches the catch.
                DataSet set = (DataSet)result[0].PayLoad;
                if (set.Tables[0].Rows.Count > 0)
                {
                    CategoryMappingResult mappingResult = new CategoryMappingResult();
                    // Rows are deleted one by one, so an exception partway leaves earlier rows
                    // deleted and later ones in place.
                    for (int curResult = 0; curResult < set.Tables[0].Rows.Count; curResult++)
                    {
                        mappingResult = new CategoryMappingResult(set.Tables[0].Rows[curResult]);                        
                        exchange.DeleteObject(typeof(CategoryMappingORM), mappingResult.ServiceDeskCategoryMapping_id);
                    }
                    // For example, three selected rows lead to three DeleteObject calls and then
                    // "Found"; zero rows skip deletion and return "Not Found".
                    return OBJECT_EXISTS_PATH;
                }
                else
                    return OBJECT_DOES_NOT_EXISTS_PATH;
            }
            catch (Exception exc)
            {
                // Any failure, from resolving the exchange to a delete, propagates to the caller
                // instead of selecting a path.
                throw exc;
            }
        }
    }
}
