/*
 * Finds every incident whose change_ticket_tracking_id equals a resolved change tracking ID and
 * branches on whether any exist. Run selects the columns listed in IncidentSearchResult.Fields
 * from ServiceDeskIncidentManagement, wraps each returned row in an IncidentSearchResult, stores
 * the array in the process data under ResultName and returns "Data Found"; with no rows it returns
 * "Data Not Found" and stores nothing. GetConnectionPaths offers the same two names to the
 * designer and GetAddedData declares the ResultName variable only for the found path, so all three
 * depend on the shared path constants. Settings persist through WriteToStream and ReadFromStream.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services.Protocols;

using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Data.TypeEditors;
using LogicBase.Core.Licensing.New;
using LogicBase.Core.Licensing.New.Attributes;
using LogicBase.Core.Messaging;
using LogicBase.Core.Messaging.SemanticModels.DataModels;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Security;
using LogicBase.Core.SplitApps.Registering;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Framework;
using LogicBase.Framework.Collections;
using LogicBase.Framework.ConfigurationManager;
using LogicBase.Components;
using LogicBase.Components.Default;
using LogicBase.Components.Email;
using LogicBase.Components.ActiveDirectory;

using SD.Data.Incidents;

namespace SD.Components.DB
{
    [ComponentCategory("ServiceDesk.Data.Incidents")]
    [ServiceContext("ServiceDesk")]
    [PropertyPageJoin("Inputs", "Definition", "Message ID")]
    [Serializable]
    public class FindIncidentsRelatedToChange : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        public FindIncidentsRelatedToChange()
        {
        }

        /// <summary>
        /// Template default until configured; resolved on each run and passed to
        /// MessageExchangeFactory.GetExchange.
        /// </summary>
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");
        /// <summary>
        ///     The connection to send this message with.
        /// </summary>
        [PropertyIndex(0)]
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [ComponentUsage("The message exchange to send this message to.")]
        public VariableOrValueDataType ExchangeConnectionString
        {
            get { return this._exchangeConnectionString; }
            set { _exchangeConnectionString = value; IsValid(true); }
        }


        /// <summary>
        /// Starts null and is dereferenced by Run without a check, so it must be configured; its
        /// resolved value is compared for equality with change_ticket_tracking_id.
        /// </summary>
        private VariableOrValueDataType changeProcessTrackingID = null;
        [PropertyIndex(2)]
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [VariableOrValueNotEmptyRule()]
        public VariableOrValueDataType ChangeProcessTrackingID
        {
            get
            {
                return changeProcessTrackingID;
            }
            set
            {
                changeProcessTrackingID = value;
                IsValid(true);
            }
        }


        /// <summary>
        /// Name of the process variable that receives the result array on the found path;
        /// GetAddedData declares the same name, so renaming it here renames the declared output
        /// too.
        /// </summary>
        private string resultName;
        /// <summary>
        ///     The variable name for the found incidents.
        /// </summary>
        [Editor(typeof(VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [VariableType(typeof(IncidentSearchResult),true,true)]
        public string ResultName
        {
            get { return this.resultName; }
            set { this.resultName = value; }
        }

        /// <summary>
        /// Run returns these exact strings and GetConnectionPaths and GetAddedData compare or list
        /// them, so changing the text changes the outcome names everywhere at once.
        /// </summary>
        private static string PATH_FOUND = "Data Found";
        private static string PATH_NONE_FOUND = "Data Not Found";
        public override string Run(IData data)
        {
            List<ExchangeAttributeQuery> queryList = new List<ExchangeAttributeQuery>();
            string connectionString = (string)_exchangeConnectionString.GetValue(data);
            string changeProcessTrackingIDResolved =  (string)changeProcessTrackingID.GetValue(data);

            //Get the exchange that is connected
            RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(connectionString);
            
            // Copied into a new list so the statement gets its own column list rather than
            // IncidentSearchResult.Fields itself.
            List<string> fields = new List<string>(IncidentSearchResult.Fields);

            //where
            SimpleSelectStatement incidentsByChangeQuery = new SimpleSelectStatement("ServiceDeskIncidentManagement",
                new AndWhereSet(new WhereCondition[] 
					{       
                        new FieldWhereCondition("change_ticket_tracking_id",MessageQueryAttributeQueryType.Equal,changeProcessTrackingIDResolved)
					}
                 )
                ,
                fields);
            
            // No Top is set on this statement, so every incident linked to the change is returned.
            DataSet incidentSet = exchange.RunQuery(incidentsByChangeQuery);

            // The && chain short-circuits, so a null DataSet, no tables, a null Rows collection or
            // zero rows each lead to the not-found path without an exception. Example: a change
            // with three linked incidents yields three rows and takes "Data Found"; a change with
            // none takes "Data Not Found".
            if (incidentSet != null && incidentSet.Tables != null && incidentSet.Tables.Count > 0 &&
                incidentSet.Tables[0].Rows != null && incidentSet.Tables[0].Rows.Count > 0)
            {
                List<IncidentSearchResult> results = new List<IncidentSearchResult>();               
                foreach (DataRow row in incidentSet.Tables[0].Rows)
                {
                    results.Add(new IncidentSearchResult(row));
                }
                // Written only on the found path; on the not-found path the variable is left
                // untouched, so any earlier value under that name stays in the process data.
                data[resultName] = results.ToArray();
                return PATH_FOUND;
            }
            else
            {
                return PATH_NONE_FOUND;
            }
        }

        /// <summary>
        /// Order and text of these names must stay aligned with what Run returns.
        /// </summary>
        public override string[] GetConnectionPaths()
        {
            return new string[] { PATH_FOUND, PATH_NONE_FOUND };
        }

        /// <summary>
        /// Compares by string equality against PATH_FOUND; any other path, including "Data Not
        /// Found", declares no added data.
        /// </summary>
        public DataDefinition[] GetAddedData(string path)
        {
            if (PATH_FOUND == path)
            {
                return new DataDefinition[]{
                    new DataDefinition(resultName,typeof(IncidentSearchResult),true)};
            }
            else
                return new DataDefinition[] { };

        }

        /// <summary>
        /// Writes this component to a stream.
        /// </summary>
        public override void WriteToStream(ObjectWriteStream info)
        {
            // Keys must match ReadFromStream; resultName is written as a plain string, not a
            // VariableOrValueDataType.
            base.WriteToStream(info);
            info.AddValue("_exchangeConnectionString", this._exchangeConnectionString);
            info.AddValue("changeProcessTrackingID", changeProcessTrackingID);
            info.AddValue("resultName", resultName);
        }

        /// <summary>
        /// Reads this component from a stream.
        /// </summary>
        public override void ReadFromStream(ObjectReadStream info)
        {
            // Base data first, then the fields in write order; resultName is read with no
            // ContainsValue guard, so streams are expected to carry that key.
            base.ReadFromStream(info);
            _exchangeConnectionString = (VariableOrValueDataType)info.GetValue("_exchangeConnectionString", typeof(VariableOrValueDataType));
            changeProcessTrackingID = (VariableOrValueDataType)info.GetValue("changeProcessTrackingID", typeof(VariableOrValueDataType));
            resultName = info.GetString("resultName");
        }
    }
}
