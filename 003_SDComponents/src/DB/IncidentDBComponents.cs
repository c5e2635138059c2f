/*
 * Finds incidents created within a date range by sending one select query to a relational mapper
 * message exchange and turning each returned row into a search result. The static method combines
 * a greater-or-equal and a less-or-equal condition on date_created in an AND set. It asks for the
 * search result's field list from the incident management table and reads the rows of the data set
 * carried by the first returned message. It returns null, not an empty array, when no row matches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brareza.ServiceDesk;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.Messaging;




namespace SD.Components.DB
{
    #region DB Calls

    public class IncidentDBComponents
    {
        public static IncidentSearchResult[] GetIncidentSubmittedByDateRange(string exchangeQueueName, string firstDate, string lastDate)
        {
            //building up the where clause for our mempage query
            WhereCondition first = new FieldWhereCondition("date_created", MessageQueryAttributeQueryType.GreaterThanEqualTo, firstDate);
            WhereCondition second = new FieldWhereCondition("date_created", MessageQueryAttributeQueryType.LessThanEqualTo, lastDate);
            // Both bounds sit in one AND set, so the range is inclusive at each end.
            AbstractWhereSet set = new AndWhereSet(new WhereCondition[] { first, second });

            //building up our attribute list for our mempage query
            List<String> attributes = new List<String>(IncidentSearchResult.Fields);

            SimpleSelectStatement statement = new SimpleSelectStatement("ServiceDeskIncidentManagement", new AbstractWhereSet[] { set }, attributes);

            //so now let's make the call
            try
            {
                RelationalMapperExchange Exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(exchangeQueueName);
               
                Message[] messages = Exchange.Get(new SimpleSelectStatementQuery(statement));

                // Only the first message's payload is read, and it must be a DataSet.
                DataSet set1 = (DataSet)messages[0].PayLoad;

                DataTableReader reader = set1.CreateDataReader();

                if (!reader.HasRows)
                {
                    // Callers must check for null here rather than for an empty array.
                    return null;
                }

                //copy our resulting data into IncidentSearchResults :)
                List<IncidentSearchResult> results = new List<IncidentSearchResult>();
                while (reader.Read())
                {			
                    IncidentSearchResult incident = IncidentSearchResult.BuildFromDataReader(reader);
                    results.Add(incident);
                }
                return results.ToArray();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
    #endregion
}
