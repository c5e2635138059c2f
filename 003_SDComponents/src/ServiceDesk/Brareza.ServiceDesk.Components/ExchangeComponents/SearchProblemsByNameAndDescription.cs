/*
 * Searches the ServiceDeskProblemManagement table through a relational mapper exchange and sends
 * the workflow to "Problems Found" or "Problems Not Found". The name text, the description text
 * and the include-satisfied flag are combined into a where tree: the text conditions are ORed
 * together, then ANDed with an optional filter on the resolved column. The row count comes from
 * the configured limit, or 50 if none is set. Matching rows become ProblemSearchResult objects,
 * and the array is stored in the output variable on the found path. GetAddedData declares that
 * variable for the designer, and the stream methods persist the configuration.
 */
using System;
using System.Collections.Generic;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Framework;
using System.ComponentModel;
using LogicBase.Core.PropertySheets;
using Alvovio.Workflow.Components;
using LogicBase.Core.Licensing.New.Attributes;
using SD.Components.DB;
using System.Data;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.Messaging;

namespace SD.Components.ExchangeComponents
{
    [ComponentNameAttribute("Search Problems By Name And Description")]
    [PropertyPageJoinAttribute("Inputs", new string[] { "Definition", "Message ID" })]
    [ComponentCategoryAttribute("ServiceDesk.Data.Problems")]
    [ServiceContext("ServiceDesk")]
    public class SearchProblemsByNameAndDescription : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        // Run returns these strings, GetConnectionPaths lists them and GetAddedData matches
        // against the first, so they must stay identical in all three places.
        private const string OBJECT_EXISTS_PATH = "Problems Found";
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Problems Not Found";

        // The initial value is the literal pattern text. Unless it is replaced, Run passes that
        // text to MessageExchangeFactory.
        VariableOrValueDataType exchangeQueueName = new VariableOrValueDataType(typeof(string),"lme://server[:port]/queueName");//defaults
        VariableOrValueDataType nameSearchString = new VariableOrValueDataType(typeof(string));//defaults
        VariableOrValueDataType descSearchString = new VariableOrValueDataType(typeof(string));//defaults
        // When this is not filled in, Run treats it as false and restricts the search to rows
        // whose resolved column equals "False".
        VariableOrValueDataType includeSatisfied = new VariableOrValueDataType(typeof(bool));//defaults
        string problemListVariableName = "ProblemSearchResults";
        // This starts as null. Run then falls back to a row limit of 50.
        VariableOrValueDataType resultCountLimit = null;

        [PropertyIndex(0)]
        [Category("Inputs")]
        [VariableOrValueNotEmptyRule()]
        [ComponentUsage("The message exchange to send this message to.")]
        [VariableType(typeof(string))]
        public VariableOrValueDataType ExchangeQueueName
        {
            get { return exchangeQueueName; }
            set { exchangeQueueName = value; IsValid(true); }
        }



        [VariableType(typeof(string))]
        [PropertyIndex(3)]
        [Category("Inputs")]
        public VariableOrValueDataType NameSearchText
        {
            get { return nameSearchString; }
            set
            {
                nameSearchString = value;
            }
        }

        [VariableType(typeof(string))]
        [Category("Inputs")]
        [PropertyIndex(4)]
        public VariableOrValueDataType DescriptionSearchText
        {
            get { return descSearchString; }
            set
            {
                descSearchString = value;
            }
        }

        [VariableType(typeof(int))]
        [PropertyIndex(5)]
        [Category("Inputs")]
        public VariableOrValueDataType ResultCountLimit
        {
            get { return resultCountLimit; }
            set
            {
                resultCountLimit = value;
            }
        }

        [PropertyIndex(5)]
        [VariableType(typeof(bool))]
        [Category("Inputs")]
        public VariableOrValueDataType IncludeSatisfied
        {
            get { return includeSatisfied; }
            set
            {
                includeSatisfied = value;
            }
        }



        [VariableType(typeof(ProblemSearchResult), true, true)]
        [Category("Outputs")]
        [Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
        public string ProblemListVariableName
        {
            get { return problemListVariableName; }
            set
            {
                problemListVariableName = value;
                IsValid(true);
            }
        }

        #region IMultiPathDataAdded Members
        // Declares the output variable only for the found path and only when a variable name is
        // set. Run stores an array of ProblemSearchResult under that same name.
        public DataDefinition[] GetAddedData(string path)
        {
            if (path == OBJECT_EXISTS_PATH && !string.IsNullOrEmpty(ProblemListVariableName))
            {
                return new DataDefinition[] { new DataDefinition(ProblemListVariableName, typeof(ProblemSearchResult), true) };
            }
            else
            {
                return new DataDefinition[] { };
            }
        }
        #endregion

        #region AbstractComponent Members
        // Writes six keys. ReadFromStream reads four of them unconditionally and the last two only
        // if they are present.
        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("nameSearchString", nameSearchString);
            info.AddValue("descSearchString", descSearchString);

            info.AddValue("problemListVariableName", problemListVariableName);
            info.AddValue("exchangeQueueName", exchangeQueueName);

            info.AddValue("includeSatisfied", includeSatisfied);
            info.AddValue("resultCountLimit", resultCountLimit);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);
            descSearchString = (VariableOrValueDataType)info.GetValue("descSearchString", typeof(VariableOrValueDataType));
            nameSearchString = (VariableOrValueDataType)info.GetValue("nameSearchString", typeof(VariableOrValueDataType));
            problemListVariableName = (string)info.GetValue("problemListVariableName", typeof(string));
            exchangeQueueName = (VariableOrValueDataType)info.GetValue("exchangeQueueName", typeof(VariableOrValueDataType));

            // These checks let a stream without these keys still load. includeSatisfied then keeps
            // its freshly constructed instance and resultCountLimit stays null, so Run falls back
            // to false and 50.
            if (info.ContainsValue("includeSatisfied"))
                includeSatisfied = (VariableOrValueDataType)info.GetValue("includeSatisfied", typeof(VariableOrValueDataType));
            if (info.ContainsValue("resultCountLimit"))
                resultCountLimit = info.GetValue<VariableOrValueDataType>("resultCountLimit");
        }

        // Builds a SimpleSelectStatement over ProblemSearchResult.Fields and runs it through the
        // exchange. It reads the DataSet payload of the first returned message and turns each row
        // into a ProblemSearchResult.
        public override string Run(LogicBase.Core.Data.IData data)
        {
            string nameSearchStringval = (string)nameSearchString.GetValue(data);
            string descSearchStringval = (string)descSearchString.GetValue(data);
            // Defaults to false, which means resolved problems are excluded unless the input is
            // filled in with true.
            bool includesatisfiedval = false;
            if (includeSatisfied != null && includeSatisfied.IsFilledIn())
                includesatisfiedval = (bool)includeSatisfied.GetValue(data);
            // The cast requires the connection string to resolve to a RelationalMapperExchange.
            // Any other exchange type throws InvalidCastException here.
            RelationalMapperExchange rme = (RelationalMapperExchange)MessageExchangeFactory.GetExchange((string)exchangeQueueName.GetValue(data));
            List<ProblemSearchResult> problemssearchresultList = new List<ProblemSearchResult>();
            // The selected columns are copied into a new list, so the statement does not hold
            // ProblemSearchResult.Fields itself.
            List<string> fields = new List<string>(ProblemSearchResult.Fields);

            // onlyUnsatisfied is the outer AND set. bothsearchstrings gathers the text conditions,
            // which are alternatives to each other.
            AndWhereSet onlyUnsatisfied = new AndWhereSet();
            OrWhereSet bothsearchstrings = new OrWhereSet();
            if (!string.IsNullOrEmpty(nameSearchStringval))
            {
                // The title uses Like and the description below uses LikeNoCase, so the two texts
                // are not matched with the same case handling.
                WhereCondition namecondition = new FieldWhereCondition("title", MessageQueryAttributeQueryType.Like, nameSearchStringval);
                bothsearchstrings.WhereConditions.Add(namecondition);
            }

            if (!string.IsNullOrEmpty(descSearchStringval))
            {
                WhereCondition descriptioncondition = new FieldWhereCondition("description", MessageQueryAttributeQueryType.LikeNoCase, descSearchStringval);
                bothsearchstrings.WhereConditions.Add(descriptioncondition);
            }

            if (!includesatisfiedval)
            {
                // The resolved column is compared with the string "False", not a boolean value.
                WhereCondition unsatisfiedcondition = new FieldWhereCondition("resolved", MessageQueryAttributeQueryType.Equals, "False");
                onlyUnsatisfied.WhereConditions.Add(unsatisfiedcondition);
            }
            
            //only add if they asked to filter
            SimpleSelectStatement selectStatement = null;
            // Example: name "printer", no description, includeSatisfied not filled. The where tree
            // becomes resolved = "False" AND (title Like "printer"). With both texts set, the
            // inner set holds two conditions, and a row matching either one passes.
            if (bothsearchstrings.WhereConditions != null && bothsearchstrings.WhereConditions.Count > 0)
            {
                onlyUnsatisfied.WhereConditions.Add(bothsearchstrings);
                selectStatement = new SimpleSelectStatement("ServiceDeskProblemManagement", new AbstractWhereSet[] { onlyUnsatisfied }, fields);
            }
            else
            {
                // With no search text, the where set is used only if it holds the resolved filter.
                // If includeSatisfied is true as well, null is passed and every row is eligible up
                // to Top.
                selectStatement = new SimpleSelectStatement("ServiceDeskProblemManagement", onlyUnsatisfied.WhereConditions.Count > 0 ? new AbstractWhereSet[] { onlyUnsatisfied } : null, fields);
            }
            // The row cap is 50 unless a limit is filled in. For example, a limit of 10 sets Top
            // to 10.
            int top = 50;
            if (resultCountLimit != null && resultCountLimit.IsFilledIn())
                top = (int)resultCountLimit.GetValue(data);
            selectStatement.Top = top;
            SimpleSelectStatementQuery query = new SimpleSelectStatementQuery(selectStatement);
            Message[] results = rme.Get(query);
            // This assumes at least one message comes back and that its payload is a DataSet with
            // at least one table. Otherwise the indexing or the cast throws.
            DataSet tableData = (DataSet)results[0].PayLoad;
            if (tableData.Tables[0].Rows.Count > 0)
            {
                // The reader walks the DataSet's rows and builds one ProblemSearchResult per row
                // through BuildFromDataReader.
                DataTableReader reader = tableData.CreateDataReader();
                while (reader.Read())
                    problemssearchresultList.Add(ProblemSearchResult.BuildFromDataReader(reader));                
                // The output variable is written only here. On the not-found path it is left as it
                // was.
                data[problemListVariableName] = problemssearchresultList.ToArray();
                return OBJECT_EXISTS_PATH;
            }
            else
            {
                return OBJECT_DOES_NOT_EXISTS_PATH;
            }
        }

        public override string[] GetConnectionPaths()
        {
            return new string[] { OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH };
        }
        #endregion
    }
}
