/*
 * Reads every row of the ServiceDeskCategoryMapping table through a relational-mapper exchange and
 * publishes the rows as an array of CategoryMappingResult in a workflow variable. Run builds a
 * select over the columns in CategoryMappingResult.Fields, filtered by CategoryName LIKE "%", runs
 * it on the exchange resolved from the connection string, and converts each row. The variable is
 * written only when rows exist, and then Run returns "Found"; an empty table returns "Not Found"
 * without writing anything. GetAddedData mirrors this by declaring the variable only on "Found",
 * and ReadFromStream and WriteToStream persist the two settings under matching keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Design;
using System.Linq;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.PropertySheets;
using System.ComponentModel;
using LogicBase.Core.Messaging;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Framework;
using SD.Components.DB;

namespace SD.Components.ExchangeComponents
{
    /// <summary>
    /// Component for reading all service desk category mappings
    /// </summary>
    [ComponentCategory("ServiceDesk.Data.Routing Rules")]
    [PropertyPageJoin("Inputs", new string[] { "Definition", "Message ID" })]
    [ServiceContext("ServiceDesk")]
    public class GetServiceDeskCategoryMappings : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        // These strings are both the path names in GetConnectionPaths and the values Run returns,
        // so changing one requires changing the other.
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
                // Re-evaluates validity through IsValid(true) whenever a new connection value is
                // set.
                IsValid(true);
            }
        }
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");

        /// <summary>
        /// the category mappings variable
        /// </summary>
        [Category("Outputs")]
        [VariableType(typeof(CategoryMappingResult), true, true)]
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        public string CategoryMappingListVariableName
        {
            get
            {
                return this.categoryMappingListVariableName;
            }
            set
            {
                this.categoryMappingListVariableName = value;
            }
        }
        // Default name of the output variable that holds the mapping array.
        private string categoryMappingListVariableName = "MappingTablesFound";

        /// <summary>
        /// Gets the connection paths
        /// </summary>
        /// <returns></returns>
        public override string[] GetConnectionPaths()
        {
            return new string[] {OBJECT_EXISTS_PATH,OBJECT_DOES_NOT_EXISTS_PATH};
        }

        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
            // The keys must stay identical to those in WriteToStream; the fields are assigned
            // directly, bypassing the setter's validation call.
            _exchangeConnectionString = stream.GetValue<VariableOrValueDataType>("exchangeConnectionString");
            categoryMappingListVariableName = stream.GetValue<string>("categoryMappingListVariableName");
        }

        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
            stream.AddValue("exchangeConnectionString", _exchangeConnectionString);
            stream.AddValue("categoryMappingListVariableName", categoryMappingListVariableName);
        }

        public DataDefinition[] GetAddedData(string path)
        {
            // Declares the array variable only for "Found" with a non-empty name, since Run
            // assigns it only on that path; other paths declare no data.
            if (!string.IsNullOrEmpty(path) && path == OBJECT_EXISTS_PATH && !string.IsNullOrEmpty(categoryMappingListVariableName))
                return new DataDefinition[] { new DataDefinition(this.categoryMappingListVariableName, typeof (CategoryMappingResult), true) };
            else
                return new DataDefinition[0];
        }

        public override string Run(IData data)
        {
            List<CategoryMappingResult> categoryMaps = new List<CategoryMappingResult>();
            AndWhereSet getWhereSet = new AndWhereSet(
                new LogicBase.Core.Messaging.Implementations.FieldWhereCondition("CategoryName", LogicBase.Core.Messaging.MessageQueryAttributeQueryType.Like,"%"));
            List<string> columns = new List<string>(CategoryMappingResult.Fields);

            SimpleSelectStatement qStatement = new SimpleSelectStatement("ServiceDeskCategoryMapping", new AbstractWhereSet[] { getWhereSet }, columns);
            try
            {
                RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange((string)_exchangeConnectionString.GetValue(data));
                SimpleSelectStatementQuery q = new SimpleSelectStatementQuery();
                q.Statement = qStatement;

                Message[] result = exchange.Get(q);
                // Relies on the first message's PayLoad being a DataSet whose first table holds
                // the rows; a different payload causes a cast or index exception.
                DataSet set = (DataSet)result[0].PayLoad;
                if (set.Tables[0].Rows.Count > 0)
                {
                    // Each row becomes one CategoryMappingResult, in the order the DataSet
                    // provides.
                    for (int curResult = 0; curResult < set.Tables[0].Rows.Count; curResult++)
                        categoryMaps.Add(new CategoryMappingResult(set.Tables[0].Rows[curResult]));

                    // For example, four rows give a four-element array under
                    // CategoryMappingListVariableName, and the array type matches the collection
                    // flag declared in GetAddedData.
                    data[CategoryMappingListVariableName] = categoryMaps.ToArray();
                    return OBJECT_EXISTS_PATH;
                }
                else
                    return OBJECT_DOES_NOT_EXISTS_PATH;
            }
            catch (Exception exc)
            {
                // Errors propagate to the caller, so a failed query never reaches either path.
                throw exc;
            }
        }
    }
}
