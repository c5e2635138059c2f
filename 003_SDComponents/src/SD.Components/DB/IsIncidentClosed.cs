/*
 * Decides whether an incident is closed by reading its close_code: a non-empty code sends the
 * process down the "true" path and stores the code in the variable named by
 * ClosedCodeVariableName, while a NULL or empty code, or no matching incident, sends it down
 * "false". A missing incident is also logged as a warning with its tracking ID. Run,
 * GetConnectionPaths and GetAddedData all rely on the same two path strings, and only the "true"
 * path declares the added variable. ReadFromStream accepts streams lacking the output-variable key
 * and then keeps the default name "CloseCode".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services.Protocols;
using Alvovio.Workflow.Core.Activities;
using Alvovio.Workflow.Core.Design;

using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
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

using SD.Data.Users;

namespace SD.Components.DB
{
    [ComponentCategory("ServiceDesk.Data.Incidents")]
    [ServiceContext("ServiceDesk")]
    [PropertyPageJoin("Inputs", "Outputs", "Definition", "Message ID")]
    [Serializable]
    public class IsIncidentClosed : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        /// <summary>
        /// Outcome names returned by Run and listed by GetConnectionPaths; GetAddedData keys its
        /// output declaration on PATH_TRUE.
        /// </summary>
        private static string PATH_TRUE = "true";

        private static string PATH_FALSE = "false";

        public IsIncidentClosed()
        {
        }

        /// <summary>
        /// Template default until configured; resolved on every run before the exchange is looked
        /// up.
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
        /// resolved value is matched against tracking_id.
        /// </summary>
        private VariableOrValueDataType incidentTrackingID = null;
        [PropertyIndex(2)]
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [VariableOrValueNotEmptyRule()]
        public VariableOrValueDataType IncidentTrackingID
        {
            get
            {
                return incidentTrackingID;
            }
            set
            {
                incidentTrackingID = value;
                IsValid(true);
            }
        }


        /// <summary>
        /// Default "CloseCode" also survives ReadFromStream when a saved stream has no
        /// closedCodeVariableName entry.
        /// </summary>
        private String closedCodeVariableName = "CloseCode";
        [Category("Outputs")]
        [VariableType(typeof(string), false, true)]
        public String ClosedCodeVariableName
        {
            get
            {
                return closedCodeVariableName;
            }
            set
            {
                closedCodeVariableName = value;
            }
        }


        public override string Run(IData data)
        {
            List<ExchangeAttributeQuery> queryList = new List<ExchangeAttributeQuery>();
            string connectionString = (string)_exchangeConnectionString.GetValue(data);
            string incidentTrackingIDResolved =  (string)incidentTrackingID.GetValue(data);

            //Get the exchange that is connected
            RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(connectionString);
            
            // Only close_code is selected, which is why Run reads the value positionally as
            // row[0].
            List<string> fields = new List<string>();
            fields.Add("close_code");

            //where       
            SimpleSelectStatement nws = new SimpleSelectStatement("ServiceDeskIncidentManagement",
                new AndWhereSet(new WhereCondition[] 
					{       
                        new FieldWhereCondition("tracking_id",MessageQueryAttributeQueryType.Equal,incidentTrackingIDResolved)
					}
                 )
                ,
                fields);
            
            // If several rows share the tracking_id, only the first returned row decides the path.
            DataSet data1 = exchange.RunQuery(nws);

            if(data1.Tables[0].Rows.Count>0)
            {
                DataRow row = data1.Tables[0].Rows[0];
                string returnCode = String.Empty;
                // The DBNull check keeps a NULL column from reaching the string cast, which would
                // throw; NULL therefore becomes String.Empty and leads to the false path. Example:
                // close_code "Resolved" gives PATH_TRUE with data["CloseCode"] set to "Resolved";
                // NULL or "" gives PATH_FALSE.
                if (row[0] != DBNull.Value) returnCode = (string)row[0];
                if(!string.IsNullOrEmpty(returnCode))
                {
                    // Variable is set only on the true path, matching what GetAddedData declares
                    // for that path.
                    data[closedCodeVariableName] = returnCode;
                    return PATH_TRUE;
                }
                else
                    return PATH_FALSE;
            }
            else
            {
                // The not-found case also returns PATH_FALSE, so downstream steps cannot tell an
                // open incident from a missing one; this warning is the only trace of the
                // difference.
                log.LogWarn(this, "Incident not found when checking to see if incident closed ["
                    + incidentTrackingIDResolved + "]. Returning false path.");
                return PATH_FALSE;
            }
        }

        /// <summary>
        /// Declares a single non-array string output for PATH_TRUE; every other path adds nothing.
        /// </summary>
        public DataDefinition[] GetAddedData(string path)
        {
            if (path == PATH_TRUE)
            {
                return new DataDefinition[]{
                    new DataDefinition(closedCodeVariableName, typeof(String), false)};
            }
            else
            {
                return new DataDefinition[0];
            }
        }

        /// <summary>
        /// Must list exactly the strings Run can return.
        /// </summary>
        public override string[] GetConnectionPaths()
        {
            return new string[] { PATH_TRUE, PATH_FALSE };
        }

        /// <summary>
        /// Writes this component to a stream.
        /// </summary>
        public override void WriteToStream(ObjectWriteStream info)
        {
            // Keys must match ReadFromStream; the output variable name is stored as a plain
            // string.
            base.WriteToStream(info);
            info.AddValue("_exchangeConnectionString", this._exchangeConnectionString);
            info.AddValue("incidentTrackingID", incidentTrackingID);
            info.AddValue("closedCodeVariableName", closedCodeVariableName);
        }

        /// <summary>
        /// Reads this component from a stream.
        /// </summary>
        public override void ReadFromStream(ObjectReadStream info)
        {
            // Base data first, then the two inputs read unconditionally.
            base.ReadFromStream(info);
            _exchangeConnectionString = (VariableOrValueDataType)info.GetValue("_exchangeConnectionString", typeof(VariableOrValueDataType));
            incidentTrackingID = (VariableOrValueDataType)info.GetValue("incidentTrackingID", typeof(VariableOrValueDataType));
            // Guarded read lets older streams without this key load, leaving the field at its
            // "CloseCode" default.
            if (info.ContainsValue("closedCodeVariableName"))
                closedCodeVariableName = info.GetString("closedCodeVariableName");
        }

    }
}
