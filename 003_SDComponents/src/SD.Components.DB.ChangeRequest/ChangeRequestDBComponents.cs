/*
 * Static data-access helpers for the ServiceDeskChangeManagement table, called by the
 * change-request workflow components. Each read method builds a SimpleSelectStatement that selects
 * ChangeRequestSearchResult.Fields with one AND-ed where set. It then looks up the exchange by
 * queue name, casts it to RelationalMapperExchange, runs the query and reads the DataSet carried
 * in the first returned message. An empty result yields null rather than an empty array, and that
 * is what lets callers branch to their NoResult exit. The one write method issues an
 * UpdateStatement through the same exchange lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LogicBase.Core.Messaging.Implementations;
using SD.DataTypesCore.Change;
using Brareza.ServiceDesk.Data;

namespace SD.Components.DB
{
    public class ChangeRequestDBComponents
    {
        /// <summary>
        /// Matches ServiceDeskChangeManagement_id exactly and returns the first row as a
        /// ChangeRequestSearchResult, or null when nothing matches. Any further rows are ignored.
        /// </summary>
        public static ChangeRequestSearchResult GetChangeRequestById(string exchangeQueueName,
            string changeRequestId)
        {
            #region Query

            var where = new AndWhereSet(
                new FieldWhereCondition("ServiceDeskChangeManagement_id",
                    LogicBase.Core.Messaging.MessageQueryAttributeQueryType.EqualTo,
                    changeRequestId)
                        );

            // Builds a new list from the field names, so the statement gets its own list instance.
            var selection = new List<string>(ChangeRequestSearchResult.Fields);

            var query = new SimpleSelectStatement("ServiceDeskChangeManagement", new AbstractWhereSet[] { where }, selection);

            #endregion

            try
            {
                // The explicit cast throws InvalidCastException if the exchange found under this
                // name is not a RelationalMapperExchange.
                var exchange = (RelationalMapperExchange)(LogicBase.Core.Messaging.MessageExchangeFactory.GetExchange(exchangeQueueName));

                var resultMsgs = exchange.Get(
                    new SimpleSelectStatementQuery(query));

                // Only the first message's payload is used, and the cast requires it to be a
                // DataSet.
                var dataEntities = (System.Data.DataSet)resultMsgs[0].PayLoad;

                var reader = dataEntities.CreateDataReader();

                // If the reader has no rows, nothing matched. Returning null here is the signal
                // the components turn into NoResult or an error.
                if (!reader.HasRows)
                    return null;

                // Moves the reader onto the first row, so BuildFromDataReader reads that row's
                // columns.
                reader.Read();

                return ChangeRequestSearchResult.BuildFromDataReader(reader);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Sets task_idof_implementation_action to changeTaskId on the rows whose tracking_id
        /// equals changeRequestWorkflowId. Every row with that tracking id is updated, and nothing
        /// changes when none matches.
        /// </summary>
        public static void AddChangeTaskIdToChange(string exchangeQueueName, string changeTaskId, string changeRequestWorkflowId)
        {
            #region Query

            try
            {
                // The statement is built as a one-element array, and only element 0 is passed to
                // RunUpdateQuery below.
                var query = new NoReturnSqlStatement[] {
                    new UpdateStatement("ServiceDeskChangeManagement",
                        new FieldSetValue[] { new FieldSetValue("task_idof_implementation_action", changeTaskId) }
                        ,
                        new WhereCondition[] {
                            new AndWhereSet(
                                new WhereCondition[]{
                                    new FieldWhereCondition("tracking_id",
                                    LogicBase.Core.Messaging.MessageQueryAttributeQueryType.EqualTo,
                                    changeRequestWorkflowId)
                                }
                            )
                        }
                    )
                };
                #endregion

                var exchange = (RelationalMapperExchange)(LogicBase.Core.Messaging.MessageExchangeFactory.GetExchange(exchangeQueueName));
                exchange.RunUpdateQuery(query[0]);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Selects the rows whose change_done field equals bool.FalseString, the text "False", and
        /// returns all of them.
        /// </summary>
        public static ChangeRequestSearchResult[] GetChangeRequestsNotCompleted(string exchangeQueueName)
        {
            #region Query

            var where = new AndWhereSet(
                new FieldWhereCondition("change_done",
                    LogicBase.Core.Messaging.MessageQueryAttributeQueryType.EqualTo,
                    bool.FalseString));

            var selection = new List<string>(ChangeRequestSearchResult.Fields);

            var query = new SimpleSelectStatement("ServiceDeskChangeManagement", new AbstractWhereSet[] { where }, selection);

            #endregion

            try
            {
                var exchange = (RelationalMapperExchange)(LogicBase.Core.Messaging.MessageExchangeFactory.GetExchange(exchangeQueueName));

                var resultMsgs = exchange.Get(
                    new SimpleSelectStatementQuery(query));

                var dataEntities = (System.Data.DataSet)resultMsgs[0].PayLoad;

                var reader = dataEntities.CreateDataReader();

                if (!reader.HasRows)
                    return null;

                List<ChangeRequestSearchResult> changes = new List<ChangeRequestSearchResult>();

                // Each row becomes one element. The array is never empty, because the no-rows case
                // already returned null above.
                while (reader.Read())
                {
                    ChangeRequestSearchResult result = ChangeRequestSearchResult.BuildFromDataReader(reader);

                    changes.Add(result);
                }

                return changes.ToArray();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Inclusive range: it keeps rows whose implementation_end_date is at or after firstDate
        /// and at or before lastDate. Both bounds are passed on as the strings received, so their
        /// format must be one the exchange can compare with that column. If firstDate is later than
        /// lastDate, no row can satisfy both conditions and null is returned.
        /// </summary>
        public static ChangeRequestSearchResult[] GetChangeRequestsByDateCompleted(string exchangeQueueName, string firstDate, string lastDate)
        {
            #region Query

            var where = new AndWhereSet(
                new FieldWhereCondition("implementation_end_date",
                    LogicBase.Core.Messaging.MessageQueryAttributeQueryType.GreaterThanorEqualTo,
                    firstDate),
                new FieldWhereCondition("implementation_end_date",
                    LogicBase.Core.Messaging.MessageQueryAttributeQueryType.LessThanorEqualTo,
                    lastDate));

            var selection = new List<string>(ChangeRequestSearchResult.Fields);

            var query = new SimpleSelectStatement("ServiceDeskChangeManagement", new AbstractWhereSet[] { where }, selection);

            #endregion

            try
            {
                var exchange = (RelationalMapperExchange)(LogicBase.Core.Messaging.MessageExchangeFactory.GetExchange(exchangeQueueName));

                var resultMsgs = exchange.Get(
                    new SimpleSelectStatementQuery(query));

                var dataEntities = (System.Data.DataSet)resultMsgs[0].PayLoad;

                var reader = dataEntities.CreateDataReader();

                if (!reader.HasRows)
                    return null;

                List<ChangeRequestSearchResult> changes = new List<ChangeRequestSearchResult>();

                while (reader.Read())
                {
                    ChangeRequestSearchResult result = ChangeRequestSearchResult.BuildFromDataReader(reader);

                    changes.Add(result);
                }

                return changes.ToArray();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Works like the completed-date search, but filters on scheduled_date: rows at or after
        /// firstDate and at or before lastDate, with both bounds passed as strings. No match
        /// returns null.
        /// </summary>
        public static ChangeRequestSearchResult[] GetChangeRequestsByDateScheduled(string exchangeQueueName, string firstDate, string lastDate)
        {
            #region Query

            var where = new AndWhereSet(
                new FieldWhereCondition("scheduled_date",
                    LogicBase.Core.Messaging.MessageQueryAttributeQueryType.GreaterThanorEqualTo,
                    firstDate),
                new FieldWhereCondition("scheduled_date",
                    LogicBase.Core.Messaging.MessageQueryAttributeQueryType.LessThanorEqualTo,
                    lastDate));

            var selection = new List<string>(ChangeRequestSearchResult.Fields);

            var query = new SimpleSelectStatement("ServiceDeskChangeManagement", new AbstractWhereSet[] { where }, selection);

            #endregion

            try
            {
                var exchange = (RelationalMapperExchange)(LogicBase.Core.Messaging.MessageExchangeFactory.GetExchange(exchangeQueueName));

                var resultMsgs = exchange.Get(
                    new SimpleSelectStatementQuery(query));

                var dataEntities = (System.Data.DataSet)resultMsgs[0].PayLoad;

                var reader = dataEntities.CreateDataReader();

                if (!reader.HasRows)
                    return null;

                List<ChangeRequestSearchResult> changes = new List<ChangeRequestSearchResult>();

                while (reader.Read())
                {
                    ChangeRequestSearchResult result = ChangeRequestSearchResult.BuildFromDataReader(reader);

                    changes.Add(result);
                }

                return changes.ToArray();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Matches process_id exactly against ticketId and returns the first matching row, or null.
        /// Later rows are ignored.
        /// </summary>
        public static ChangeRequestSearchResult GetChangeRequestByTicketId(string exchangeQueueName, string ticketId)
        {
            #region Query

            var where = new AndWhereSet(
                new FieldWhereCondition("process_id",
                    LogicBase.Core.Messaging.MessageQueryAttributeQueryType.EqualTo,
                    ticketId)
                        );

            var selection = new List<string>(ChangeRequestSearchResult.Fields);

            var query = new SimpleSelectStatement("ServiceDeskChangeManagement", new AbstractWhereSet[] { where }, selection);

            #endregion

            try
            {
                var exchange = (RelationalMapperExchange)(LogicBase.Core.Messaging.MessageExchangeFactory.GetExchange(exchangeQueueName));

                var resultMsgs = exchange.Get(
                    new SimpleSelectStatementQuery(query));

                var dataEntities = (System.Data.DataSet)resultMsgs[0].PayLoad;

                var reader = dataEntities.CreateDataReader();

                if (!reader.HasRows)
                    return null;

                reader.Read();

                return ChangeRequestSearchResult.BuildFromDataReader(reader);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

    }
}
