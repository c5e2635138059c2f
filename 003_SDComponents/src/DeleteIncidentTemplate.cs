/*
 * Deletes the incident templates whose id equals a configured value, as a workflow component with
 * two exit paths. Run builds a select on the template table filtered by that id. It sends the
 * select through a relational mapper exchange resolved from the connection string, and deletes
 * each returned row's template through the same exchange. It returns "Found" when any rows came
 * back and "Not Found" otherwise. Both inputs are written by WriteToStream and restored by
 * ReadFromStream under matching keys, and neither path adds variables to the process data.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using Brareza.ServiceDesk.Data;
using Brareza.ServiceDesk.DataTypes;
using LogicBase.Core;
using LogicBase.Core.Components;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Exceptions;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework.Xml;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Licensing.New.Attributes;
using SD.Components.DB;

namespace SD.Components.ExchangeComponents
{
	/// <summary>
	/// Both inputs are resolved from the process data on each run, so either can hold a literal
	/// value or refer to a variable.
	/// </summary>
	[LogicBase.Core.PropertySheets.PropertyPageJoin("Inputs", new string[] {"Definition", "Message ID"})]
	[LogicBase.Core.Licensing.New.Attributes.ServiceContext("ServiceDesk")]
	[LogicBase.Core.ComponentCategory("ServiceDesk.Data.Incident")]
	public class DeleteIncidentTemplate : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        /// <summary>
        /// The object found path
        /// </summary>
        private const string OBJECT_EXISTS_PATH = "Found";
        /// <summary>
        /// The object not found path
        /// </summary>
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";

		// Resolved on each run and handed to MessageExchangeFactory. Run casts the resulting
		// exchange to RelationalMapperExchange, so this string must resolve to an exchange of that
		// kind or the cast fails.
		private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), @"lme://server[:port]/queueName");
        // Run casts the resolved value to string before comparing it with the template id column,
        // so a variable holding another type fails at that cast.
        private VariableOrValueDataType templateToDelete = new VariableOrValueDataType(typeof(string), "");

		/// <summary>
		/// Message Exchange connection string.
		/// </summary>
		[Category("Inputs")]
        [ComponentUsage("The message exchange to send this message to.")]
        [VariableType(typeof(string))]
		[PropertyIndexAttribute(0)]
		public VariableOrValueDataType ExchangeConnectionString
		{
			get { return _exchangeConnectionString; }
			// IsValid(true) is called after the assignment so validity is evaluated again with the
			// new connection value.
			set { _exchangeConnectionString = value; IsValid(true); }
		}

        [Category("Inputs")]
        [ComponentUsage("Guid (PrimaryKeyID) of template to remove")]
        [VariableType(typeof(string))]
        [PropertyIndexAttribute(0)]
        public VariableOrValueDataType TemplateToDelete
        {
            get { return templateToDelete; }
            set { templateToDelete = value; }
        }

        /// <summary>
        /// Returns the available connection paths
        /// </summary>
        /// <returns></returns>
        public override string[] GetConnectionPaths()
        {
            // Run returns one of these two names, and the runtime follows the connection with the
            // matching name.
            return new string[2] { OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH };
        }

        /// <summary>
        /// Reads the component from the stream
        /// </summary>
        /// <param name="stream"></param>
        public override void ReadFromStream(LogicBase.Framework.ObjectReadStream stream)
        {
            base.ReadFromStream(stream);

			// Keys must match those written in WriteToStream; renaming a key on only one side
			// breaks loading of saved components.
			_exchangeConnectionString = stream.GetValue<VariableOrValueDataType>("exchangeConnectionString");
            templateToDelete = stream.GetValue<VariableOrValueDataType>("templateToDelete");
		}

        /// <summary>
        /// Writes the component to the stream
        /// </summary>
        /// <param name="stream"></param>
        public override void WriteToStream(LogicBase.Framework.ObjectWriteStream stream)
        {
            base.WriteToStream(stream);

			stream.AddValue("exchangeConnectionString", _exchangeConnectionString);
            stream.AddValue("templateToDelete", templateToDelete);
		}

        public DataDefinition[] GetAddedData(string path)
        {
            // Neither path publishes a variable, because the deleted templates are not copied into
            // the process data.
            return new DataDefinition[0];
        }

        /// <summary>
        /// The run method that looks up the template with the given id and deletes it
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string Run(IData data)
        {
            // Single equality condition on the template id. The id is resolved and cast here,
            // before the try block, so a bad value throws before any exchange is contacted.
            AndWhereSet clause = new AndWhereSet(
                new FieldWhereCondition("ServiceDeskIncidentTemplate_id", MessageQueryAttributeQueryType.Equals, (string)templateToDelete.GetValue(data)));

            // The select list is copied from IncidentTemplateResult.Fields so that each returned
            // row can be read back by the IncidentTemplateResult row constructor.
            List<string> fields = new List<string>(IncidentTemplateResult.Fields);
            SimpleSelectStatement sss = new SimpleSelectStatement("ServiceDeskIncidentTemplate", new AbstractWhereSet[1] { clause }, fields);

            try
            {
                //Get the exchange
                RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange((string)_exchangeConnectionString.GetValue(data));

                SimpleSelectStatementQuery ssQuery = new SimpleSelectStatementQuery();
                ssQuery.Statement = sss;

                //Get the matching templates
                Message[] results = exchange.Get(ssQuery);

                // The payload of the first returned message is read as the query's result set, and
                // its first table holds the matching rows.
                DataSet result_ds = (DataSet)results[0].PayLoad;

                // Any returned row selects Found. Every row is deleted, so several rows with the
                // same id cause several deletions but still a single Found result.
                if (result_ds.Tables[0].Rows.Count > 0)
                {
                    IncidentTemplateResult resultTemplate = new IncidentTemplateResult();
                    for (int i = 0; i < result_ds.Tables[0].Rows.Count; i++)
                    {
                        // Each row is wrapped so that its id column can be read and passed to
                        // DeleteObject together with the IncidentTemplate type.
                        resultTemplate = new IncidentTemplateResult(result_ds.Tables[0].Rows[i]);

                        exchange.DeleteObject(typeof(IncidentTemplate), resultTemplate.ServiceDeskIncidentTemplate_id);

                    }
                    return OBJECT_EXISTS_PATH;
                }
                else
                    return OBJECT_DOES_NOT_EXISTS_PATH;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
    }
}
