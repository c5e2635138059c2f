/*
 * Searches a message exchange for ServiceDesk incidents and sends the workflow down a "Found" or a
 * "Not Found" path. Properties edited in the designer turn each search criterion on and hold its
 * value, which may be a literal or a variable resolved from the run's data. RunValidation checks
 * that every enabled criterion has a value and that at least one criterion is chosen. Run turns
 * the enabled criteria into attribute queries, sends them through the exchange named by the
 * connection string, keeps ServiceDeskIncident payloads, can drop closed incidents, and stores any
 * matches in the result variable. GetConnectionPaths and GetAddedData advertise those paths and
 * that variable, and ReadFromStream and WriteToStream persist the settings under fixed keys.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;

using Brareza.ServiceDesk.Data;

using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Messaging;
using LogicBase.Core.PropertySheets;
using LogicBase.Core.Utilities.PropertySheets;
using LogicBase.Core.Licensing.New.Attributes;

using LogicBase.Framework;

using SD.DataTypesCore.Data.Incident;

#endregion

namespace SD.Components.DB
{
	/// <summary>
	/// Summary description for the SearchIncident Class
	/// </summary>
	[ServiceContext("ServiceDesk")]
	[PropertyPageOrder("Search Criteria", "Inputs", "Outputs", "Settings")]
	[PropertyPageJoin("Search Criteria", "Search Type", "Add Criteria", "Name", "Description", "Create Date", "Priority", "Problem Ticket Tracking Id", "Process ID", "Source", "Follow The Sun", "Status")]
	[ComponentCategory("ServiceDesk.Data.Incidents")]
	public class SearchIncident : AbstractMultiPathProcessComponent, IMultiPathDataAdded
	{
        /// <summary>
        /// Run returns these path names and GetConnectionPaths lists them. GetAddedData compares
        /// against OBJECT_EXISTS_PATH, so the strings must stay identical in all three places.
        /// </summary>
        private const string OBJECT_EXISTS_PATH = "Found";
        private const string OBJECT_DOES_NOT_EXISTS_PATH = "Not Found";

        /// <summary>
        /// Each criterion has an on/off flag and a value, and some also have a comparison type.
        /// Only enabled criteria become queries in Run or are checked in RunValidation.
        /// </summary>
        private bool _searchByName = false;
        private bool _searchByDescription = false;
        private MessageQueryAttributeQueryType _nameQueryType = MessageQueryAttributeQueryType.Equals;
        /// <summary>
        /// Holds either a literal or a variable reference. Run resolves it with GetValue against
        /// the current run's data, so the same setting can give a different value on each run.
        /// </summary>
        private VariableOrValueDataType _IncidentNameValue = new VariableOrValueDataType(typeof(string));

        private MessageQueryAttributeQueryType _descriptionQueryType = MessageQueryAttributeQueryType.Equals;
        private VariableOrValueDataType _IncidentDescriptionValue = new VariableOrValueDataType(typeof(string));

        private bool _searchByProblemTicketTrackingID = false;
        private VariableOrValueDataType _ProblemTicketTrackingIDValue = new VariableOrValueDataType(typeof(string));

        /// <summary>
        /// This is the only criterion enabled by default. A newly placed component therefore
        /// already meets the at-least-one rule, but RunValidation reports an error while
        /// ProcessIDValue is not filled in.
        /// </summary>
        private bool _searchByProcessId = true;
        private VariableOrValueDataType _processIDValue = new VariableOrValueDataType(typeof(string));

        private bool _searchBySource = false;
        private MessageQueryAttributeQueryType _SourceQueryType = MessageQueryAttributeQueryType.Equals;
        private VariableOrValueDataType _SourceValue = new VariableOrValueDataType(typeof(string));

        private bool _searchByCreateDate = false;
        private MessageQueryAttributeQueryType _CreateDateQueryType = MessageQueryAttributeQueryType.Equals;
        /// <summary>
        /// This value is typed as DateTime, not string, which matches the VariableType attribute on
        /// CreateDateValue.
        /// </summary>
        private VariableOrValueDataType _CreateDateValue = new VariableOrValueDataType(typeof(System.DateTime));

        /// <summary>
        /// Run passes this once, alongside the whole criteria array, in the exchange call. It
        /// governs how the criteria combine and is not a per-criterion comparison.
        /// </summary>
        private MessageQueryType _queryType = MessageQueryType.MatchAny;

        /// <summary>
        /// When set, Run adds a follow_the_sun criterion with the constant value true. No value
        /// property exists for it.
        /// </summary>
        private  bool _searchByFTS  = false;

        /// <summary>
        /// Name of the data variable that receives the array of matches. Run writes it only when it
        /// returns the Found path.
        /// </summary>
        string _resultVariable;

        /// <summary>
        /// This flag is never sent as a query. Run applies it after retrieval and keeps only
        /// incidents whose CloseCode is null or empty.
        /// </summary>
        private bool _searchOpenIncidents = false;

        /// <summary>
        /// Resolved at run time to the connection string handed to
        /// MessageExchangeFactory.GetExchange.
        /// </summary>
        private VariableOrValueDataType _exchangeConnectionString = new VariableOrValueDataType(typeof(string), "lme://server[:port]/queueName");

        #region Properties

        /// <summary>
        /// Each setter stores the value first and then calls IsValid(true), so any check that call
        /// triggers sees the new setting. Every property below follows the same pattern.
        /// </summary>
        [PropertyIndex(0)]
        [Category("Add Criteria")]
        [DisplayName("Where name contains value")]
        public bool SearchByName
        {
            get { return _searchByName; }
            set
            {
                _searchByName = value;
                IsValid(true);
            }
        }

        [PropertyIndex(1)]
        [DisplayName("Where description contains value")]
        [Category("Add Criteria")]
        public bool SearchByDescription
        {
            get { return _searchByDescription; }
            set
            {
                _searchByDescription = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Run copies this comparison onto the name query. The process ID and problem ticket
        /// tracking ID criteria, by contrast, always use Equals.
        /// </summary>
        [PropertyIndex(0)]
        [BoolConditionalHide("SearchByName", BoolConditionalHideType.True)]
        [Category("Name")]
        public MessageQueryAttributeQueryType NameQueryType
        {
            get { return _nameQueryType; }
            set
            {
                _nameQueryType = value;
                IsValid(true);
            }
        }

        [PropertyIndex(2)]
        [BoolConditionalHide("SearchByName", BoolConditionalHideType.True)]
        [DisplayName("Name Search String")]
        [VariableType(typeof(string))]
        [Category("Name")]
        public VariableOrValueDataType IncidentNameValue
        {
            get { return _IncidentNameValue; }
            set
            {
                _IncidentNameValue = value;
                IsValid(true);
            }
        }

        [PropertyIndex(0)]
        [BoolConditionalHide("SearchByDescription", BoolConditionalHideType.True)]
        [Category("Description")]
        public MessageQueryAttributeQueryType DescriptionQueryType
        {
            get { return _descriptionQueryType; }
            set
            {
                _descriptionQueryType = value;
                IsValid(true);
            }
        }

        [PropertyIndex(2)]
        [BoolConditionalHide("SearchByDescription", BoolConditionalHideType.True)]
        [DisplayName("Description Search String")]
        [Category("Description")]
        [VariableType(typeof(string))]
        public VariableOrValueDataType IncidentDescriptionValue
        {
            get { return _IncidentDescriptionValue; }
            set
            {
                _IncidentDescriptionValue = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// This criterion has no query type property; Run always compares its value with Equals.
        /// </summary>
        [PropertyIndex(3)]
        [DisplayName("Where problem ticket tracking id equals value")]
        [Category("Add Criteria")]
        public bool SearchByProblemTicketTrackingID
        {
            get { return _searchByProblemTicketTrackingID; }
            set
            {
                _searchByProblemTicketTrackingID = value;
                IsValid(true);
            }
        }

        [PropertyIndex(2)]
        [BoolConditionalHide("SearchByProblemTicketTrackingID", BoolConditionalHideType.True)]
        [Category("Problem Ticket Tracking ID")]
        [VariableType(typeof(string))]
        public VariableOrValueDataType ProblemTicketTrackingIDValue
        {
            get { return _ProblemTicketTrackingIDValue; }
            set
            {
                _ProblemTicketTrackingIDValue = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Defaults to true, unlike every other flag, so the process ID criterion is active until
        /// it is turned off.
        /// </summary>
        [PropertyIndex(4)]
        [Category("Add Criteria")]
        [DisplayName("Where process id equals value")]
        public bool SearchByProcessID
        {
            get { return _searchByProcessId; }
            set
            {
                _searchByProcessId = value;
                IsValid(true);
            }
        }

        [PropertyIndex(2)]
        [BoolConditionalHide("SearchByProcessID", BoolConditionalHideType.True)]
        [Category("Process ID")]
        [VariableType(typeof(string))]
        public VariableOrValueDataType ProcessIDValue
        {
            get { return _processIDValue; }
            set
            {
                _processIDValue = value;
                IsValid(true);
            }
        }

        [PropertyIndex(5)]
        [DisplayName("Where source meets condition")]
        [Category("Add Criteria")]
        public bool SearchBySource
        {
            get { return _searchBySource; }
            set
            {
                _searchBySource = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Run copies this comparison onto the Source query in the same way as the name and
        /// description comparisons.
        /// </summary>
        [PropertyIndex(1)]
        [BoolConditionalHide("SearchBySource", BoolConditionalHideType.True)]
        [Category("Source")]
        public MessageQueryAttributeQueryType SourceQueryType
        {
            get { return _SourceQueryType; }
            set
            {
                _SourceQueryType = value;
                IsValid(true);
            }
        }

        [PropertyIndex(2)]
        [BoolConditionalHide("SearchBySource", BoolConditionalHideType.True)]
        [Category("Source")]
        [VariableType(typeof(string))]
        public VariableOrValueDataType SourceValue
        {
            get { return _SourceValue; }
            set
            {
                _SourceValue = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Its PropertyIndex of 1 is shared with SearchByDescription within the Add Criteria
        /// category.
        /// </summary>
        [PropertyIndex(1)]
        [DisplayName("Where date meets condition")]
        [Category("Add Criteria")]
        public bool SearchByCreateDate
        {
            get { return _searchByCreateDate; }
            set
            {
                _searchByCreateDate = value;
                IsValid(true);
            }
        }

        [PropertyIndex(1)]
        [BoolConditionalHide("SearchByCreateDate", BoolConditionalHideType.True)]
        [Category("Create Date")]
        public MessageQueryAttributeQueryType CreateDateQueryType
        {
            get { return _CreateDateQueryType; }

            set
            {
                _CreateDateQueryType = value;
                IsValid(true);
            }
        }

        [PropertyIndex(2)]
        [BoolConditionalHide("SearchByCreateDate", BoolConditionalHideType.True)]
        [Category("Create Date")]
        [VariableType(typeof(System.DateTime))]
        public VariableOrValueDataType CreateDateValue
        {
            get { return _CreateDateValue; }
            set
            {
                _CreateDateValue = value;
                IsValid(true);
            }
        }

        /// <summary>
        /// Has no PropertyIndex; the class-level PropertyPageJoin lists its Search Type category
        /// first among the joined pages.
        /// </summary>
        [Category("Search Type")]
        public MessageQueryType QueryType
        {
            get { return _queryType; }
            set
            {
                _queryType = value;
                IsValid(true);
            }
        }

        [PropertyIndex(6)]
        [DisplayName("Where the incident follows the sun")]
        [Category("Add Criteria")]
        public bool SearchByFTS
        {
            get{return _searchByFTS;}
            set{_searchByFTS = value;
            IsValid(true);}        
        }

        /// <summary>
        /// Validation counts this flag as a criterion even though it adds no query. With only this
        /// flag set, Run sends an empty criteria array and then filters whatever comes back.
        /// </summary>
        [PropertyIndex(7)]
        [Category("Add Criteria")]
        [DisplayName("Where the incident is open")]
        public bool SearchOpenIncidents
        {
            get { return _searchOpenIncidents; }
            set { _searchOpenIncidents = value; IsValid(true); }
        }

        [PropertyIndex(0)]
        [VariableType(typeof(string))]
        [Category("Inputs")]
        [ComponentUsage("The message exchange to send this message to.")]
        public VariableOrValueDataType ExchangeConnectionString
        {
            get { return _exchangeConnectionString; }
            set { _exchangeConnectionString = value; IsValid(true); }
        }

        /// <summary>
        /// Run stores an array of ServiceDeskIncident under this name, and GetAddedData declares
        /// the variable only for the Found path.
        /// </summary>
        [VariableType(typeof(ServiceDeskIncident), true, true)]
        [System.ComponentModel.Editor(typeof(LogicBase.Core.Data.TypeEditors.VariableTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("Outputs")]
        public string ResultVariable
        {
            get { return _resultVariable; }
            set
            {
                _resultVariable = value;
                IsValid(true);
            }
        }

        #endregion

        #region IMultiPathProcessComponent Members
        /// <summary>
        /// Builds one query per enabled criterion in a fixed order and resolves each value from
        /// data at this point, then queries the exchange, filters the results and picks the path.
        /// Example: process ID is on with value P1 and SearchOpenIncidents is on, and the exchange
        /// returns three incidents, two with an empty CloseCode. The result variable then gets a
        /// two-element array and Found is returned. If all three were closed, nothing would be
        /// written and Not Found would be returned.
        /// </summary>
        public override string Run(IData data)
        {
            List<ExchangeAttributeQuery> queries = new List<ExchangeAttributeQuery>();

// where problem ticket tracking id equals
            if (SearchByProblemTicketTrackingID)
            {
                ExchangeAttributeQuery query = new ExchangeAttributeQuery();
                // The attribute name string is what the exchange compares against, so changing it
                // changes which field the criterion tests.
                query.Attribute = new ExchangeAttribute("problem_ticket_tracking_id", ProblemTicketTrackingIDValue.GetValue(data));
                query.QueryType = MessageQueryAttributeQueryType.Equals;

                queries.Add(query);
            }

// where process id is equal to
            if (SearchByProcessID)
            {
                ExchangeAttributeQuery query = new ExchangeAttributeQuery();
                query.Attribute = new ExchangeAttribute("process_id", ProcessIDValue.GetValue(data));
                query.QueryType = MessageQueryAttributeQueryType.Equals;

                queries.Add(query);
            }

            // where name contains querystring

            if (SearchByName)
            {
                ExchangeAttributeQuery query = new ExchangeAttributeQuery();
                query.Attribute = new ExchangeAttribute("incident_name", IncidentNameValue.GetValue(data));
                // The designer-chosen comparison is applied here, unlike the two fixed-Equals
                // criteria above.
                query.QueryType = NameQueryType;

                queries.Add(query);
            }

            if (SearchByDescription)
            {
                ExchangeAttributeQuery query = new ExchangeAttributeQuery();
                query.Attribute = new ExchangeAttribute("incident_description", IncidentDescriptionValue.GetValue(data));
                query.QueryType = DescriptionQueryType;

                queries.Add(query);
            }

            if (SearchBySource)
            {
                ExchangeAttributeQuery query = new ExchangeAttributeQuery();
                // The attribute name is written with a capital S, unlike the other lower-case
                // names, and is passed exactly as written.
                query.Attribute = new ExchangeAttribute("Source", SourceValue.GetValue(data));
                query.QueryType = SourceQueryType;

                queries.Add(query);
            }

            if (SearchByCreateDate)
            {
                ExchangeAttributeQuery query = new ExchangeAttributeQuery();
                // The value resolves through a DateTime-typed setting and is compared using
                // CreateDateQueryType.
                query.Attribute = new ExchangeAttribute("date_created", CreateDateValue.GetValue(data));
                query.QueryType = CreateDateQueryType;

                queries.Add(query);
            }

            

            if (SearchByFTS)
            {
                ExchangeAttributeQuery query2 = new ExchangeAttributeQuery();
                // This query uses a constant true instead of a resolved value, and its QueryType
                // is left as the constructor set it.
                query2.Attribute = new ExchangeAttribute("follow_the_sun", true);

                queries.Add(query2);
            }



            // The resolved value is cast to string. A null passes through the cast, but a value of
            // any other type throws InvalidCastException here, before any query is sent.
            string exchangeConnectionString = (string)_exchangeConnectionString.GetValue(data);
            IMessageExchange exchange = MessageExchangeFactory.GetExchange(exchangeConnectionString);
            // A single call passes the incident type, the criteria in the order they were added,
            // and QueryType.
            Message[] results = exchange.Get(typeof(ServiceDeskIncident), queries.ToArray(), QueryType);


            List<ServiceDeskIncident> tempDataObjects = new List<ServiceDeskIncident>();

            // A null payload aborts the whole run with an exception, while a payload of any other
            // type is skipped. Because the type comparison is exact, subclasses of
            // ServiceDeskIncident are skipped too.
            foreach (Message message in results)
            {
                object payload = message.PayLoad;
                if (payload == null)
                    throw new Exception("Result Message PayLoad is Null");

                if (payload.GetType().Equals(typeof(ServiceDeskIncident)))
                    tempDataObjects.Add((ServiceDeskIncident)payload);
            }

            // Without the open-only filter, the unfiltered list is used as it is.
            List<ServiceDeskIncident> foundIncidents = tempDataObjects;
 
            if (SearchOpenIncidents)
            {
                foundIncidents = new List<ServiceDeskIncident>();

                foreach (ServiceDeskIncident incident in tempDataObjects)
                {
                    // An incident counts as open when CloseCode is null or empty. Any other code,
                    // even whitespace, counts as closed and is dropped.
                    if (String.IsNullOrEmpty(incident.CloseCode))
                    {
                        foundIncidents.Add(incident);
                    }
                }
            }

            // On Not Found the result variable is not assigned, so it keeps any value it held
            // before this run.
            if (foundIncidents.Count > 0)
            {
                data[ResultVariable] = foundIncidents.ToArray();

                return OBJECT_EXISTS_PATH;
            }
            else
                return OBJECT_DOES_NOT_EXISTS_PATH;
        }
        #endregion

         #region IMultiPathDataAdded Members

		/// <summary>
		/// Declares the result variable only for the Found path and only when a name is set. Any
		/// other path, or an unset name, yields an empty array rather than null.
		/// </summary>
		public DataDefinition[] GetAddedData(string path)
		{
            if (path == OBJECT_EXISTS_PATH && !string.IsNullOrEmpty(ResultVariable))
			    return new DataDefinition[]{new DataDefinition(ResultVariable, typeof(ServiceDeskIncident), true)};
            else
                return new DataDefinition[0];
		}
		#endregion

                       /// <summary>
                       /// Lists Found, then Not Found; Run must return one of these two strings.
                       /// </summary>
                       public override string[] GetConnectionPaths()
        {
            return new string[] { OBJECT_EXISTS_PATH, OBJECT_DOES_NOT_EXISTS_PATH };
        }

    #region IValidWithNofication Members
        /// <summary>
        /// Starts from the base class reasons, allowing for null, and appends this component's own.
        /// Example: with every flag off, the result holds only the at-least-one reason. With
        /// SearchByName on and its value blank, it holds the name reason and no at-least-one
        /// reason.
        /// </summary>
        protected override InvalidReason[] RunValidation()
        {
            InvalidReason[] reasons = base.RunValidation();
            List<InvalidReason> results = new List<InvalidReason>();
            if (reasons != null)
                results.AddRange(reasons);

            bool atleast1SearchTypeWasSelected = false;

            if (SearchByName)
            {
                atleast1SearchTypeWasSelected = true;
                if (!IncidentNameValue.IsFilledIn())
                    results.Add(new InvalidReason(this, "Name Search Value must be filled in", "IncidentNameValue"));
            }

            if (SearchByDescription)
            {
                atleast1SearchTypeWasSelected = true;
                if (!IncidentDescriptionValue.IsFilledIn())
                    results.Add(new InvalidReason(this, "Description Search Value must be filled in", "IncidentDescriptionValue"));
            }

            if (SearchByProcessID)
            {
                atleast1SearchTypeWasSelected = true;
                if (!ProcessIDValue.IsFilledIn())
                    results.Add(new InvalidReason(this, "Process ID must be filled in", "ProcessIDValue"));
            }


// Where problem ticket tracking id is
            if (SearchByProblemTicketTrackingID)
            {
                atleast1SearchTypeWasSelected = true;
                if (!ProblemTicketTrackingIDValue.IsFilledIn())
                    results.Add(new InvalidReason(this, "Problem Ticket Tracking ID must be filled in", "ProblemTicketTrackingIDValue"));
            }

            if (SearchBySource)
            {
                atleast1SearchTypeWasSelected = true;
                if (!SourceValue.IsFilledIn())
                    results.Add(new InvalidReason(this, "Source Value must be filled in", "SourceValue"));
            }

            if (SearchByCreateDate)
            {
                atleast1SearchTypeWasSelected = true;
                if (!CreateDateValue.IsFilledIn())
                    results.Add(new InvalidReason(this, "CreateDate Value must be filled in", "CreateDateValue"));
            }

            // Follow the sun and open-only take no value, so they only record that a criterion was
            // chosen.
            if (SearchByFTS)
            {atleast1SearchTypeWasSelected = true;}

            if (SearchOpenIncidents)
            {
                atleast1SearchTypeWasSelected = true;
            }

            if (!atleast1SearchTypeWasSelected)
                results.Add(new InvalidReason(this, "At least one field must be used in the search"));

            return results.ToArray();
        }
          #endregion

         #region ISerializableExtended Members

        /// <summary>
        /// Values are looked up by key, so the order here need not match WriteToStream. Keys
        /// guarded by ContainsValue are optional: when a key is absent, the field keeps its
        /// initializer, such as false for a flag or Equals for a comparison. All other keys are
        /// read without a check.
        /// </summary>
        public override void ReadFromStream(ObjectReadStream info)
        {
            base.ReadFromStream(info);

            _exchangeConnectionString = info.GetValue<VariableOrValueDataType>("_exchangeConnectionString");
            _resultVariable = info.GetString("_resultVariable");
            _queryType = info.GetValue<MessageQueryType>("_queryType");

            if (info.ContainsValue("_searchByName"))
            {
                _searchByName = info.GetBoolean("_searchByName");
            }
            if (info.ContainsValue("_nameQueryType"))
            {
                _nameQueryType = info.GetValue<MessageQueryAttributeQueryType>("_nameQueryType");
            }
            _IncidentNameValue = info.GetValue<VariableOrValueDataType>("_IncidentNameValue");

            if (info.ContainsValue("_searchByName"))
            {
                _searchByName = info.GetBoolean("_searchByName");
            }
            if (info.ContainsValue("_searchByDescription"))
            {
                _searchByDescription = info.GetBoolean("_searchByDescription");
            }
            if (info.ContainsValue("_descriptionQueryType"))
            {
                _descriptionQueryType = info.GetValue<MessageQueryAttributeQueryType>("_descriptionQueryType");
            }
            _IncidentDescriptionValue = info.GetValue<VariableOrValueDataType>("_IncidentDescriptionValue");

            _searchBySource = info.GetBoolean("_searchBySource");
            _SourceQueryType = info.GetValue<MessageQueryAttributeQueryType>("_SourceQueryType");
            _SourceValue = info.GetValue<VariableOrValueDataType>("_SourceValue");

            // The process ID settings use the keys _searchPID and _pidValue rather than the field
            // names. WriteToStream writes the same keys, so both sides must change together.
            _searchByProcessId = info.GetBoolean("_searchPID");
            _processIDValue = info.GetValue<VariableOrValueDataType>("_pidValue");

            _searchByCreateDate = info.GetBoolean("_searchByCreateDate");
            _CreateDateQueryType = info.GetValue<MessageQueryAttributeQueryType>("_CreateDateQueryType");
            _CreateDateValue = info.GetValue<VariableOrValueDataType>("_CreateDateValue");

            if (info.ContainsValue("_searchByFTS"))
            {
                _searchByFTS = info.GetBoolean("_searchByFTS");
            }
            if (info.ContainsValue("_searchOpenIncidents"))
            {
                _searchOpenIncidents = info.GetBoolean("_searchOpenIncidents");
            }
            if (info.ContainsValue("_searchByProblemTicketTrackingID"))
            {
                _searchByProblemTicketTrackingID = info.GetBoolean("_searchByProblemTicketTrackingID");
            }
            // This key starts with a lower-case p, unlike the field name, and WriteToStream uses
            // the same spelling.
            if (info.ContainsValue("_problemTicketTrackingIDValue"))
            {
                _ProblemTicketTrackingIDValue = info.GetValue<VariableOrValueDataType>("_problemTicketTrackingIDValue");
            }
        }

        /// <summary>
        /// Writes every key that ReadFromStream reads, including those it reads only conditionally,
        /// so a stream produced here carries all of them.
        /// </summary>
        public override void WriteToStream(ObjectWriteStream info)
        {
            base.WriteToStream(info);

            info.AddValue("_exchangeConnectionString", _exchangeConnectionString);
            info.AddValue("_resultVariable", _resultVariable);
            info.AddValue("_queryType", _queryType);

            info.AddValue("_searchByName", _searchByName);
            info.AddValue("_nameQueryType", _nameQueryType);
            info.AddValue("_IncidentNameValue", _IncidentNameValue);

            info.AddValue("_searchByDescription", _searchByDescription);
            info.AddValue("_descriptionQueryType", _descriptionQueryType);
            info.AddValue("_IncidentDescriptionValue", _IncidentDescriptionValue);

            info.AddValue("_searchBySource", _searchBySource);
            info.AddValue("_SourceQueryType", _SourceQueryType);
            info.AddValue("_SourceValue", _SourceValue);

            info.AddValue("_searchPID", _searchByProcessId);
            info.AddValue("_pidValue", _processIDValue);

            info.AddValue("_searchByCreateDate", _searchByCreateDate);
            info.AddValue("_CreateDateQueryType", _CreateDateQueryType);
            info.AddValue("_CreateDateValue", _CreateDateValue);

            info.AddValue("_searchByProblemTicketTrackingID", _searchByProblemTicketTrackingID);
            info.AddValue("_problemTicketTrackingIDValue", _ProblemTicketTrackingIDValue);

            info.AddValue("_searchByFTS", _searchByFTS);
            info.AddValue("_searchOpenIncidents", _searchOpenIncidents);
        }
        #endregion
	}
}
