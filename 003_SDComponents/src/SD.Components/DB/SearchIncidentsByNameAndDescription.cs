/*
 * Searches incidents not yet linked to a problem (problem_ticket_tracking_id IS NULL) whose name
 * or description matches the given search texts, capped at a row limit that defaults to 50. Run
 * builds the where clause as the IS NULL condition AND an OR group, adding a LikeRight condition
 * to the group only for each search text that resolves non-empty. Matching rows become
 * IncidentSearchResult objects stored as an array under ResultName with the "Data Found" path;
 * otherwise "Data Not Found" is returned and nothing is stored. GetConnectionPaths and
 * GetAddedData share the path constants with Run, and ReadFromStream tolerates streams that lack
 * the limit or result-name keys.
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
    public class SearchIncidentsByNameAndDescription : AbstractMultiPathProcessComponent, IMultiPathDataAdded
    {
        public SearchIncidentsByNameAndDescription()
        {
        }


        /// <summary>
        /// Template default until configured; resolved on every run and passed to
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
        /// Starts null and Run calls GetValue on it without a check, so it must be configured even
        /// though an empty resolved value simply drops the description condition.
        /// </summary>
        private VariableOrValueDataType descriptionSearchText = null;
        [PropertyIndex(2)]
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [VariableOrValueNotEmptyRule()]
        public VariableOrValueDataType DescriptionSearchText
        {
            get
            {
                return descriptionSearchText;
            }
            set
            {
                descriptionSearchText = value;
                IsValid(true);
            }
        }


        /// <summary>
        /// Same handling as the description text: must be configured, but an empty resolved value
        /// drops the name condition from the OR group.
        /// </summary>
        private VariableOrValueDataType nameSearchText = null;
        [PropertyIndex(2)]
        [Category("Inputs")]
        [VariableType(typeof(string))]
        [VariableOrValueNotEmptyRule()]
        public VariableOrValueDataType NameSearchText
        {
            get
            {
                return nameSearchText;
            }
            set
            {
                nameSearchText = value;
                IsValid(true);
            }
        }


        /// <summary>
        /// Name of the process variable that receives the result array; GetAddedData declares the
        /// same name for the found path.
        /// </summary>
        private string resultName;
        /// <summary>
        /// Optional row cap; when null or not filled in, Run falls back to 50.
        /// </summary>
        private VariableOrValueDataType resultCountLimit = null;
        [PropertyIndex(5)]
        [Category("Inputs")]
        [VariableType(typeof(int))]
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

        private static string PATH_FOUND = "Data Found";
        private static string PATH_NONE_FOUND = "Data Not Found";
        public override string Run(IData data)
        {
            List<ExchangeAttributeQuery> queryList = new List<ExchangeAttributeQuery>();
            string connectionString = (string)_exchangeConnectionString.GetValue(data);
            string descriptionSearchTextResolved =  (string)descriptionSearchText.GetValue(data);
            string nameSearchTextResolved =  (string)nameSearchText.GetValue(data);

            //Get the exchange that is connected
            RelationalMapperExchange exchange = (RelationalMapperExchange)MessageExchangeFactory.GetExchange(connectionString);
            
            // Copied into a new list so the statement owns its column list rather than sharing
            // IncidentSearchResult.Fields.
            List<string> fields = new List<string>(IncidentSearchResult.Fields); 

            //where
            AndWhereSet itemsWhere = new AndWhereSet(new WhereCondition[] 
					{       
                        new FieldWhereCondition("problem_ticket_tracking_id",MessageQueryAttributeQueryType.IsNull,null)
					}
                );
            // Collects the name and description conditions so a row matching either text
            // qualifies.
            OrWhereSet searchSet = new OrWhereSet();
            // Texts are tested after resolution, so a variable that resolves to null or ""
            // contributes no condition. If both are empty, the OR group is still added below with
            // no conditions in it.
            if (!string.IsNullOrEmpty(nameSearchTextResolved))
            {
                FieldWhereCondition condition = new FieldWhereCondition("incident_name",MessageQueryAttributeQueryType.LikeRight,nameSearchTextResolved);
                searchSet.WhereConditions.Add(condition);                    
            }
            if (!string.IsNullOrEmpty(descriptionSearchTextResolved))
            {
                FieldWhereCondition condition = new FieldWhereCondition("incident_description",MessageQueryAttributeQueryType.LikeRight,descriptionSearchTextResolved);
                searchSet.WhereConditions.Add(condition);                   
            }
            // Nesting the OR group inside the AND set means every match must also satisfy
            // problem_ticket_tracking_id IS NULL. Example: name "printer" and description "toner"
            // select unlinked rows whose incident_name or incident_description matches either text
            // by LikeRight.
            itemsWhere.WhereConditions.Add(searchSet);
            SimpleSelectStatement nws = new SimpleSelectStatement("ServiceDeskIncidentManagement",itemsWhere,fields);
            // Default cap used whenever no limit is configured.
            int resultLimit = 50;
            if (resultCountLimit!=null && resultCountLimit.IsFilledIn())
            {
                // The resolved value is cast straight to int. Example: a filled-in limit of 10
                // sets Top to 10; an unset limit leaves Top at 50.
                resultLimit =  (int)resultCountLimit.GetValue(data);
            }
            nws.Top = resultLimit;
            DataSet unlinkedIncidentSet = exchange.RunQuery(nws);

            // The && chain short-circuits, so a null DataSet, no tables, a null Rows collection or
            // zero rows each lead to "Data Not Found" without an exception.
            if (unlinkedIncidentSet != null && unlinkedIncidentSet.Tables != null && unlinkedIncidentSet.Tables.Count > 0 &&
                unlinkedIncidentSet.Tables[0].Rows != null && unlinkedIncidentSet.Tables[0].Rows.Count > 0)
            {
                List<IncidentSearchResult> results = new List<IncidentSearchResult>();               
                foreach (DataRow row in unlinkedIncidentSet.Tables[0].Rows)
                {
                    results.Add(new IncidentSearchResult(row));
                }
                // Written only on the found path; on the other path any earlier value under this
                // name is left as it was.
                data[resultName] = results.ToArray();
                return PATH_FOUND;
            }
            else
            {
                return PATH_NONE_FOUND;
            }
        }

        /// <summary>
        /// Must list exactly the strings Run can return.
        /// </summary>
        public override string[] GetConnectionPaths()
        {
            return new string[] { PATH_FOUND, PATH_NONE_FOUND };
        }

        /// <summary>
        /// Only PATH_FOUND declares the result variable; every other path declares nothing.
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
            // Keys must match ReadFromStream; resultCountLimit is written even when it is null.
            base.WriteToStream(info);
            info.AddValue("_exchangeConnectionString", this._exchangeConnectionString);
            info.AddValue("descriptionSearchText", descriptionSearchText);
            info.AddValue("nameSearchText", nameSearchText);
            info.AddValue("resultName", resultName);
            info.AddValue("resultCountLimit",resultCountLimit);
        }

        /// <summary>
        /// Reads this component from a stream.
        /// </summary>
        public override void ReadFromStream(ObjectReadStream info)
        {
            // Base data first, then the two search inputs, which are read unconditionally.
            base.ReadFromStream(info);
            _exchangeConnectionString = (VariableOrValueDataType)info.GetValue("_exchangeConnectionString", typeof(VariableOrValueDataType));
            descriptionSearchText = (VariableOrValueDataType)info.GetValue("descriptionSearchText", typeof(VariableOrValueDataType));
            nameSearchText = (VariableOrValueDataType)info.GetValue("nameSearchText", typeof(VariableOrValueDataType));

            // Guarded so streams written without a limit still load, leaving the field null and
            // Run using the 50-row default.
            if (info.ContainsValue("resultCountLimit"))
            {
                resultCountLimit = info.GetValue<VariableOrValueDataType>("resultCountLimit");
            }

            // Guarded read lets streams without this key load, leaving resultName unset.
            if (info.ContainsValue("resultName")) resultName = info.GetString("resultName");
        }
    }
}
