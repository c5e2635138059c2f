/*
 * Searches the ServiceDeskChangeManagement table for changes by title and description text through
 * a relational mapper message exchange, and leaves by one of two paths. Run builds an OR condition
 * from whichever search texts are non-empty and optionally caps the result size. It converts the
 * returned rows into ChangeRequestSearchResult objects, stores them in the variable named by
 * ChangeListVariableName, and returns "Changes Found". With no rows it returns "Changes Not Found"
 * and sets nothing. GetAddedData declares the output only for the found path, in line with Run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Linq;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.PropertySheets;
using LogicBase.Framework;
using LogicBase.Core.Attributes;
using LogicBase.Core.Licensing.New.Attributes;

namespace SD.Components.DB
{
    [ServiceContext("ServiceDesk")]
    [ComponentName("Search Changes By Name And Description")]
    [ComponentCategory("ServiceDesk.Data.Changes")]
    [PropertyPageJoin("Inputs", new string[] { "Definition", "Message ID" })]
    public class SearchChangesByNameAndDescription : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        private VariableOrValueDataType exchangeQueueName = new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");
        private VariableOrValueDataType nameSearchString = new VariableOrValueDataType(typeof(string));
        private VariableOrValueDataType descSearchString = new VariableOrValueDataType(typeof(string));
        // Null until configured or restored from a stream; Run treats a null or unfilled limit as
        // no limit.
        private VariableOrValueDataType resultCountLimit = null;
        private String changeListVariableName = "ChangeSearchResults";
        // These strings are both the path names listed by GetConnectionPaths and the values Run
        // returns. GetAddedData compares against them to decide which path carries the output.
        private const string OBJECT_EXISTS_PATH = "Changes Found";
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Changes Not Found";
        

        [VariableOrValueNotEmptyRule]
        [Category("Inputs")]
        [PropertyIndex(0)]
        [VariableType(typeof(string))]
        [ComponentUsage("The message exchange to send this message to.")]
        public VariableOrValueDataType ExchangeQueueName
        {
            get
            {
                return exchangeQueueName;
            }
            set
            {
                exchangeQueueName = value;
                IsValid(true);
            }
        }

        [VariableType(typeof(string))]
        [PropertyIndex(3)]
        [VariableOrValueNotEmptyRule]
        [Category("Inputs")]
        public VariableOrValueDataType NameSearchText
        {
            get
            {
                return nameSearchString;
            }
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
            get
            {
                return descSearchString;
            }
            set
            {
                descSearchString = value;
            }
        }

        [PropertyIndex(5)]
        [VariableType(typeof(int))]
        [Category("Inputs")]
        public VariableOrValueDataType ResultCountLimit
        {
            get
            {
                return resultCountLimit;
            }
            set
            {
                resultCountLimit = value;
            }
        }
        [Category("Outputs")]
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        [VariableType(typeof(ChangeRequestSearchResult), true, true)]
        public String ChangeListVariableName
        {
            get
            {
                return changeListVariableName;
            }
            set
            {
                changeListVariableName = value;
                IsValid(true);
            }
        }

        #region IMultiPathDataAdded Members

        public DataDefinition[] GetAddedData(string path)
        {
            // A null or empty variable name declares nothing, even on the found path.
            if ((path == OBJECT_EXISTS_PATH) && !String.IsNullOrEmpty(ChangeListVariableName))
            {
                return new DataDefinition[] { new DataDefinition(ChangeListVariableName, typeof(ChangeRequestSearchResult), true) };
            }
            return new DataDefinition[0];
        }

        #endregion

        #region IStorable Members

        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream info)
        {
            base.WriteToStream(info);
            info.AddValue("nameSearchString", nameSearchString);
            info.AddValue("descSearchString", descSearchString);
            info.AddValue("changeListVariableName", changeListVariableName);
            info.AddValue("exchangeQueueName", exchangeQueueName);
            info.AddValue("resultCountLimit", resultCountLimit);
        }
        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream info)
        {
            base.ReadFromStream(info);

            descSearchString = (VariableOrValueDataType)info.GetValue("descSearchString", typeof(VariableOrValueDataType));
            nameSearchString = (VariableOrValueDataType)info.GetValue("nameSearchString", typeof(VariableOrValueDataType));
            changeListVariableName = (String)info.GetValue("changeListVariableName", typeof(String));
            exchangeQueueName = (VariableOrValueDataType)info.GetValue("exchangeQueueName", typeof(VariableOrValueDataType));
            // Only resultCountLimit is optional in the stream; when its key is missing the field
            // stays null and searches run without a limit.
            if (info.ContainsValue("resultCountLimit"))
            {
                resultCountLimit = info.GetValue<VariableOrValueDataType>("resultCountLimit");
            }
        }

        #endregion

        public override string Run(LogicBase.Core.Data.IData data)
        {
            string nameSearchString_lcl = (string)nameSearchString.GetValue(data);
            string descSearchString_lcl = (string)descSearchString.GetValue(data);
            // -1 marks no limit, and a configured value of -1 is treated the same way. Any other
            // resolved value is passed on as MaxResultSetSize; for example, a limit of 25 sets
            // MaxResultSetSize to 25.
            int resultCountLimit_lcl = -1;
            if (resultCountLimit != null && resultCountLimit.IsFilledIn())
            {
                resultCountLimit_lcl = (int)resultCountLimit.GetValue(data);
            }

            RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange((string)exchangeQueueName.GetValue(data));
            List<ChangeRequestSearchResult> list = new List<ChangeRequestSearchResult>();
            
            // The selected columns come from ChangeRequestSearchResult.Fields, so the columns
            // requested are the ones the same class reads back in BuildFromDataReader.
            List<string> fields = new List<string>(ChangeRequestSearchResult.Fields);


            // The title matches anywhere (CONTAINS), while the description matches only as a
            // prefix (BEGINS_WITH), and a row qualifies if either condition holds. Example: name
            // "VPN" with an empty description adds only the title condition.
            OrWhereSet orWhereSet = new OrWhereSet();
            if (!string.IsNullOrEmpty(nameSearchString_lcl))
            {
                WhereCondition whereCond = new FieldWhereCondition("change_title", MessageQueryAttributeQueryType.CONTAINS, nameSearchString_lcl);
                orWhereSet.WhereConditions.Add(whereCond);
            }
            if (!string.IsNullOrEmpty(descSearchString_lcl))
            {
                WhereCondition whereCond = new FieldWhereCondition("change_description", MessageQueryAttributeQueryType.BEGINS_WITH, descSearchString_lcl);
                orWhereSet.WhereConditions.Add(whereCond);
            }

            SimpleSelectStatement restructionSelectStatement = new SimpleSelectStatement(
                       "ServiceDeskChangeManagement",
                       new AbstractWhereSet[] { orWhereSet },
                       fields);
            if (resultCountLimit_lcl != -1)
            {
                restructionSelectStatement.MaxResultSetSize = resultCountLimit_lcl;
            }
            SimpleSelectStatementQuery fetchQuery = new SimpleSelectStatementQuery(
               restructionSelectStatement);
            // Only the first message's payload is used; it is cast to a DataSet, and the row count
            // of that DataSet's first table decides the path.
            Message[] messages = exchange.Get(fetchQuery);
            
            DataSet dataSet1 = (DataSet)messages[0].PayLoad;
            if (dataSet1.Tables[0].Rows.Count > 0)
            {
                // DataTableReader.Read advances within the current table only, and NextResult is
                // never called, so only rows of the first table are converted.
                DataTableReader reader = dataSet1.CreateDataReader();
                while (reader.Read())
                {
                    list.Add(ChangeRequestSearchResult.BuildFromDataReader(reader));
                }
                // The array is stored only on the found path; on the not-found path any earlier
                // value of the variable stays as it was.
                data[changeListVariableName] = list.ToArray();
                return OBJECT_EXISTS_PATH;
            }
            return OBJECT_DOES_NOT_EXISTS_PATH;
        }

        public override string[] GetConnectionPaths()
        {
            return new string[] { OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH };
        }
    }
}
