/*
 * Finds the Service Desk problems linked to a change ticket and routes the workflow by whether any
 * exist. Run selects the ProblemSearchResult columns from ServiceDeskProblemManagement where
 * change_ticket_tracking_id equals the resolved change ID. It wraps each returned row in a
 * ProblemSearchResult and stores the array under ResultName, then returns the "Data Found" path,
 * or returns "Data Not Found" without writing anything. GetConnectionPaths and GetAddedData
 * declare those same two paths, and only the found path adds the result variable to the data.
 */
using LogicBase.Core;
using SD.Components.DB;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Logging;
using LogicBase.Core.Licensing;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Framework;
using LogicBase.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;

namespace SD.Components.ExchangeComponents
{
    [PropertyPageJoin("Inputs", new string[] { "Definition", "Message ID" })]
	[global::LogicBase.Core.ComponentCategory("ServiceDesk.Data.Problems")]
    [ServiceContext("ServiceDesk")]
    public class FindProblemsRelatedToChange : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        // The resolved string goes to MessageExchangeFactory.GetExchange, and Run casts the result
        // to RelationalMapperExchange, so a connection naming any other exchange type throws
        // InvalidCastException.
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [PropertyIndex(0)]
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

        private VariableOrValueDataType _exchangeConnectionString =
			new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");

        private VariableOrValueDataType changeProcessTrackingID;

        // Run matches this value for equality against the change_ticket_tracking_id column.
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [VariableOrValueNotEmptyRule]
        [PropertyIndex(2)]
        public VariableOrValueDataType ChangeProcessTrackingID
        {
            get { return changeProcessTrackingID; }
            set 
            {
                changeProcessTrackingID = value;
                IsValid(true);
            }
        }

        private string resultName;

        // Run uses this as the data key for the result array, and GetAddedData declares a variable
        // under the same name for the found path.
        [Editor(typeof(VariableTypeEditor), typeof(UITypeEditor))]
        [VariableType(typeof(ProblemSearchResult), true, true)]
        public string ResultName
        {
            get { return resultName; }
            set { resultName = value; }
        }

        // Run returns these strings, and GetConnectionPaths and GetAddedData compare against them,
        // so all three stay in step only while they share these fields.
        private static string PATH_FOUND = "Data Found";

        private static string PATH_NONE_FOUND = "Data Not Found";

        public override string Run(IData data)
        {

            List<ExchangeAttributeQuery> query = new List<ExchangeAttributeQuery>();
            
            string connectionString = (string)_exchangeConnectionString.GetValue(data);
            string changeTrackingID = (string)ChangeProcessTrackingID.GetValue(data);
            RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(connectionString);

            // The projection takes its columns from ProblemSearchResult.Fields, so each returned
            // row carries the columns passed to the ProblemSearchResult row constructor below.
            List<string> projectFields = new List<string>(ProblemSearchResult.Fields);

            AndWhereSet where = new AndWhereSet(
                new FieldWhereCondition("change_ticket_tracking_id", MessageQueryAttributeQueryType.Equals, changeTrackingID)
            );

            DataSet dataFound = exchange.RunQuery(new SimpleSelectStatement("ServiceDeskProblemManagement", new AbstractWhereSet[] { where }, projectFields));
            // A null DataSet, no tables, null rows or zero rows in the first table all fall
            // through to the not-found path; only the first table is ever read.
            if (dataFound != null && dataFound.Tables != null && dataFound.Tables.Count > 0
                && dataFound.Tables[0].Rows != null && dataFound.Tables[0].Rows.Count > 0)
            {
                List<ProblemSearchResult> problems = new List<ProblemSearchResult>();
                // For example, if three problems share the change ID, three rows come back,
                // ResultName receives an array of three ProblemSearchResult objects, and Run
                // returns "Data Found".
                foreach (DataRow a in dataFound.Tables[0].Rows)
                {
                    problems.Add(new ProblemSearchResult(a));
                }
                data[resultName] = problems.ToArray();
                return PATH_FOUND;
            }
            // On this path data[resultName] is never assigned, so any value already stored under
            // that name stays as it was.
            return PATH_NONE_FOUND;
        }

        public override string[] GetConnectionPaths()
        {
            return new string[] { PATH_FOUND, PATH_NONE_FOUND };
        }

        // Declares the added data per path: the found path exposes ResultName as
        // ProblemSearchResult data, and any other path adds nothing.
        public DataDefinition[] GetAddedData(string path)
        {
            if (PATH_FOUND == path)
            {
                return new DataDefinition[] { new DataDefinition(resultName, typeof(ProblemSearchResult), true)};
            }
            else
            {
                return new DataDefinition[0];
            }
        }

        // These keys must match the ones ReadFromStream reads; resultName is stored as a plain
        // string, unlike the two data-type inputs.
        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);

            info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("changeProcessTrackingID", changeProcessTrackingID);
            info.AddValue("resultName", resultName);
        }

        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);

            _exchangeConnectionString =
                (VariableOrValueDataType)info.GetValue(
                "_exchangeConnectionString",
                typeof(VariableOrValueDataType));
            changeProcessTrackingID = (VariableOrValueDataType)info.GetValue(
                "changeProcessTrackingID",
                typeof(VariableOrValueDataType));
            resultName = info.GetString("resultName");
        }
    }
}
